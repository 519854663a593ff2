public class FriendData
{
    public string SocialId;
    public string Name;
}
