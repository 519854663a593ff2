using UnityEngine;

public class MessageItemData
{
	public string id;
	public string name;
	public Request request;
	public Texture profilePic;
	public bool isSelected;
}
