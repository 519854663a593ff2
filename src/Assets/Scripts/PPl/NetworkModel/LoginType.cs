namespace NorneRel.Account
{
	public enum LoginType
	{
		// Device account, data kept on this device only
		NotLoggedIn,
		// Signed in to the social network and to the server, data synced
		OnlineSocial
	}
}
