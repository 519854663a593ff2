/*
 * Keeps a static search countdown. SearchForHelp sets it to WAIT_TIME, and IsCurrentlySearching
 * reports whether it is still above zero.
 */
using UnityEngine;

public class DCLocalMapPieceTransactionSimulator 
{
	private const float WAIT_TIME = 1000f;
	private static float timeRemainingForSearch = 0;

	public static void AskFriendsForMapPiece()
	{
	}

	private static void BeginSearch()
	{
		timeRemainingForSearch = WAIT_TIME;
	}

	public static void SearchForHelp()
	{
		BeginSearch();
	}

	public static void UnlockWithGold()
	{

	}

	public static bool IsCurrentlySearching()
	{
		return (timeRemainingForSearch > 0);
	}
}
