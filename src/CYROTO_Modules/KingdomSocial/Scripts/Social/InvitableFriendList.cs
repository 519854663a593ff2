using System.Collections.Generic;

public class InvitableFriendList : List<InvitableFriendData>
{
}
