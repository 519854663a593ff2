public class InvitableFriendData
{
    public string InvitationId;
    public string Name;
    public string ProfilePictureUrl;
}
