using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the value UIDataManager holds under its key (the moves left, the gold, ...) on its object's Text or UILabel.
/// </summary>
public class UIDataLabel : MonoBehaviour
{
	[SerializeField] private string key;

	private void OnEnable()
	{
		UIDataManager.Instance.OnValueChanged += OnValueChanged;
		Show(UIDataManager.Instance.GetValue(key));
	}

	private void OnDisable()
	{
		UIDataManager.Instance.OnValueChanged -= OnValueChanged;
	}

	private void OnValueChanged(string changedKey, string value)
	{
		if (changedKey == key)
		{
			Show(value);
		}
	}

	private void Show(string value)
	{
		Text text = GetComponent<Text>();
		UILabel label = GetComponent<UILabel>();
		if (text != null) text.text = value;
		if (label != null) label.text = value;
	}
}
