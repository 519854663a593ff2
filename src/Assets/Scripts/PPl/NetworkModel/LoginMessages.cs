namespace NorneRel.Account.UI
{
	// What the account tells the player (and the log) about a login attempt
	public static class LoginMessages
	{
		public const string Cancelled = "Facebook login was cancelled or failed";
		public const string Online = "Logged in";
		public const string Offline = "Could not reach the server, playing with the data on this device";
		public const string LoggedOut = "Logged out, playing with the data on this device";
		public const string NoSession = "There is no login to renew";
	}
}
