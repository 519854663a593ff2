using System.Collections.Generic;

public class GateProgressData
{
    public int GateId;
    public int BoughtMapPieces;
    public List<string> FriendList = new List<string>();
}
