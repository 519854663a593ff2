using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uMapHearts : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> heartSlots;
	[SerializeField]
	private List<GameObject> fullHearts;
	[SerializeField]
	private Text heartCountText;

	public void Initialize()
	{
		int slotCount = UserItemHandler.GetInstance().Controller.GetHeartSlotCount();
		for (int i = 0; i < heartSlots.Count; i++)
		{
			heartSlots[i].SetActive(i < slotCount);
		}

		RefreshHearts();
	}

	public void RefreshHearts()
	{
		UserItemController controller = UserItemHandler.GetInstance().Controller;
		controller.UpdateHeart();

		int hearts = controller.Hearts;
		for (int i = 0; i < fullHearts.Count; i++)
		{
			fullHearts[i].SetActive(i < hearts);
		}

		heartCountText.text = hearts.ToString();
	}
}
