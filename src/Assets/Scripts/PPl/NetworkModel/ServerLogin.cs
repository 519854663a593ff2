using System;
using JsonFx.Json;

namespace NorneRel.Account.Module
{
	// Exchanges the social network session for the game server's account (BackendURL.Login)
	public class ServerLogin
	{
		public class LoginRequest : IJsonSerializable
		{
			public string socialId;
			public string socialAccessToken;
			public string deviceId;
			public string platform = "facebook";

			public string ToJson()
			{
				return JsonWriter.Serialize(this);
			}
		}

		public class LoginResponse
		{
			public string userId;
			public string userItemId;
			public string accessToken;
		}

		private readonly IBackendHandler backendHandler;

		public ServerLogin(IBackendHandler backendHandler)
		{
			this.backendHandler = backendHandler;
		}

		public void Login(string socialId, string socialAccessToken, Action<LoginResponse> callback)
		{
			LoginRequest request = new LoginRequest();
			request.socialId = socialId;
			request.socialAccessToken = socialAccessToken;
			request.deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;

			backendHandler.MakeBackendRequest(BackendURL.Login, delegate(BackendResult result) {
				LoginResponse response = null;
				if (result.Success)
				{
					try
					{
						response = JsonReader.Deserialize<LoginResponse>(result.Body);
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogError("ServerLogin | bad login response: " + e.Message);
					}
				}

				if (response != null && (string.IsNullOrEmpty(response.userId) || string.IsNullOrEmpty(response.accessToken)))
				{
					response = null;
				}
				callback(response);
			}, request, IWWW2_HttpMethod.POST);
		}
	}
}
