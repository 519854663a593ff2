using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class DCTextCtrl : MonoBehaviour
{
	[SerializeField]
	protected Text label;
	[SerializeField]
	private float width = 400f;

	private bool isDisplayed;

	public bool IsDisplayed
	{
		get { return isDisplayed; }
	}

	public float Width
	{
		get { return width; }
		set { width = value; }
	}

	public string Text
	{
		get { return Label.text; }
		set { Label.text = value; }
	}

	protected Text Label
	{
		get
		{
			if (label == null)
			{
				label = GetComponentInChildren<Text>(true);
			}
			return label;
		}
	}

	public void SetLocalizedText(string textKey)
	{
		Text = textKey;
		ActualFitToWidth();
	}

	public virtual void ActualFitToWidth()
	{
		FitToWidth(Width);
	}

	public void FitToWidth(float fitWidth)
	{
		float charWidth = Label.fontSize * 0.5f;
		int maxChars = Mathf.Max(1, Mathf.FloorToInt(fitWidth / charWidth));

		StringBuilder wrapped = new StringBuilder();
		string[] lines = Text.Split('\n');
		for (int l = 0; l < lines.Length; l++)
		{
			if (l > 0)
			{
				wrapped.Append('\n');
			}

			int lineLength = 0;
			string[] words = lines[l].Split(' ');
			for (int w = 0; w < words.Length; w++)
			{
				if (lineLength > 0 && lineLength + 1 + words[w].Length > maxChars)
				{
					wrapped.Append('\n');
					lineLength = 0;
				}
				else if (w > 0)
				{
					wrapped.Append(' ');
					lineLength++;
				}
				wrapped.Append(words[w]);
				lineLength += words[w].Length;
			}
		}
		Text = wrapped.ToString();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		isDisplayed = true;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		isDisplayed = false;
	}
}
