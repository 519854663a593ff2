/// <summary>
/// a friend's request in the player's messages: an item sent to the player or asked from the player
/// </summary>
public class Request
{
	public enum ItemType
	{
		Heart,
		MapPiece
	}

	public enum RequestActionType
	{
		Send,
		Asked
	}

	public string requestId;
	public string fromSocialId;
	public ItemType itemType;
	public RequestActionType actionType;
	public int levelId;
}
