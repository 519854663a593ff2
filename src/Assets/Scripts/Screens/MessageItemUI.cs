using UnityEngine;
using UnityEngine.UI;

public class MessageItemUI : MonoBehaviour
{
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private RawImage profilePic;
	[SerializeField]
	private Toggle selectToggle;

	private MessageItemData cachedItemData;

	public MessageItemData CachedItemData
	{
		get { return cachedItemData; }
	}

	public void SetData(MessageItemData data)
	{
		cachedItemData = data;

		nameText.text = data.name;
		messageText.text = GetMessageText(data.request);
		selectToggle.isOn = data.isSelected;
		UpdateProfilePic();
	}

	public void ToggleTheToggle(bool isSelected)
	{
		selectToggle.isOn = isSelected;
		cachedItemData.isSelected = isSelected;
	}

	public void OnToggleChanged()
	{
		cachedItemData.isSelected = selectToggle.isOn;

		uMapMessages messages = GetComponentInParent<uMapMessages>();
		if (messages != null)
		{
			messages.UpdateCheckAllToggle();
		}
	}

	public void UpdateProfilePic()
	{
		profilePic.gameObject.SetActive(cachedItemData.profilePic != null);
		profilePic.texture = cachedItemData.profilePic;
	}

	private static string GetMessageText(Request request)
	{
		string item = request.itemType == Request.ItemType.Heart ? "a heart" : "a map piece";
		if (request.actionType == Request.RequestActionType.Asked)
		{
			return "asks you for " + item + ".";
		}

		return "sent you " + item + ".";
	}
}
