using System;

namespace NorneRel.Account
{
	public interface IAccountManager
	{
		event Action InitComplete;
		event Action LoginComplete;
		event Action LoginFailed;
		event Action LogoutComplete;

		LoginType LogStatus { get; }
		string AccountId { get; }
		string UserItemId { get; }
		string SocialId { get; }
		string SocialUserName { get; }
		string AccessToken { get; }

		void Init(string gameId, string gameToken, string gameVersion, bool isWebPlayer);
		void Login();
		void Relogin();
		void Logout();
	}
}
