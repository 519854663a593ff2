using UnityEngine;

public class MapHud : DCUIComponent
{
	[SerializeField]
	private UILabel goldLabel;

	public static void SetLayerRecursively(GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	public override void Show()
	{
		base.Show();
		UpdateGoldCount();
	}

	public void UpdateGoldCount()
	{
		goldLabel.text = PlayerProfile.GetInstance().GetGold().ToString();
	}
}
