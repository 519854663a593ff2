namespace NorneRel.Account.Module
{
	// The account last used on this device, kept in the shared local storage
	public class AccountData : IUserData
	{
		public string DeviceAccountId;
		public LoginType LogStatus;
		public string AccountId;
		public string UserItemId;
		public string SocialId;
		public string SocialUserName;
		public string AccessToken;

		public void GenerateDefaultData()
		{
			DeviceAccountId = "device_" + UnityEngine.SystemInfo.deviceUniqueIdentifier;
			LogStatus = LoginType.NotLoggedIn;
			AccountId = DeviceAccountId;
			UserItemId = null;
			SocialId = null;
			SocialUserName = null;
			AccessToken = null;
		}
	}
}
