using UnityEngine;

public class uMenuGridGroup : MonoBehaviour
{
	[SerializeField]
	private Vector2 cellSize = new Vector2(100f, 100f);
	[SerializeField]
	private Vector2 spacing = Vector2.zero;
	[SerializeField]
	private int columns = 1;

	private RectTransform rectTransform;

	public float GridWidth
	{
		get { return RectTrans.sizeDelta.x; }
	}

	public float GridHeight
	{
		get { return RectTrans.sizeDelta.y; }
	}

	private RectTransform RectTrans
	{
		get
		{
			if (rectTransform == null)
			{
				rectTransform = GetComponent<RectTransform>();
			}
			return rectTransform;
		}
	}

	public void UpdateSize()
	{
		int activeCount = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				activeCount++;
			}
		}

		int cols = Mathf.Max(1, Mathf.Min(columns, activeCount));
		int rows = (activeCount + columns - 1) / Mathf.Max(1, columns);

		float width = activeCount == 0 ? 0f : cols * cellSize.x + (cols - 1) * spacing.x;
		float height = rows == 0 ? 0f : rows * cellSize.y + (rows - 1) * spacing.y;

		OverrideSize(width, height);
	}

	public void OverrideSize(float width, float height)
	{
		RectTrans.sizeDelta = new Vector2(width, height);
	}
}
