using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the UIDataManager value of its key on the Text beside it, and each new value as it changes.
/// </summary>
[RequireComponent(typeof(Text))]
public class UIDataText : MonoBehaviour
{
	[SerializeField]
	private string dataKey;

	void OnEnable()
	{
		UIDataManager.Instance.ValueChanged += OnValueChanged;
		OnValueChanged(dataKey, UIDataManager.Instance.GetValue(dataKey));
	}

	void OnDisable()
	{
		UIDataManager.Instance.ValueChanged -= OnValueChanged;
	}

	private void OnValueChanged(string key, string value)
	{
		if (key == dataKey)
		{
			GetComponent<Text>().text = value;
		}
	}
}
