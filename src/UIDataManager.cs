using System;
using System.Collections.Generic;

public class UIDataManager
{
	private static UIDataManager instance;

	private Dictionary<string, string> values = new Dictionary<string, string>();

	public event Action<string, string> ValueChanged;

	public static UIDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UIDataManager();
			}
			return instance;
		}
	}

	public void ChangeValue(string key, string value)
	{
		values[key] = value;
		if (ValueChanged != null)
		{
			ValueChanged(key, value);
		}
	}

	public string GetValue(string key)
	{
		string value;
		if (values.TryGetValue(key, out value))
		{
			return value;
		}
		return string.Empty;
	}
}
