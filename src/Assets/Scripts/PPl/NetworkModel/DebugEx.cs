using UnityEngine;

public static class DebugEx
{
	public static void Print(Channel channel, string message)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("[" + channel + "] " + message);
		}
	}
}
