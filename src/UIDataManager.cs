using System.Collections.Generic;

public class UIDataManager
{
	private static UIDataManager instance;

	private Dictionary<string, string> values = new Dictionary<string, string>();

	public event System.Action<string, string> OnValueChanged;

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
		if (OnValueChanged != null)
		{
			OnValueChanged(key, value);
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
