// Stand-in for the Facebook SDK (FB): a plain stand-in; the log in signs in the user the FACEBOOK_USER setting names (nobody
// without it) and keeps the session on the device for the next run; payments answer cancelled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

// Callbacks are answered at once, inside the call. Graph requests and app requests need someone signed in and are
// answered from the signed-in user and the friends the sign-in gave.
public static class FB
{
	static bool isInitialized;
	static string userId = "", userName = "", accessToken = "";
	static readonly Dictionary<string, string> friends = new Dictionary<string, string>(); // id -> name
	static int nextId = 1000;

	public static bool IsInitialized { get { return isInitialized; } }
	public static bool IsLoggedIn { get { return userId != ""; } }
	public static string UserId { get { return userId; } }
	public static string AccessToken { get { return accessToken; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Debug.Log("[Facebook] Init");
		isInitialized = true;
		if (File.Exists(SessionFile))
		{
			string[] session = File.ReadAllLines(SessionFile);
			SignIn(session[1], session[0]);
		}
		if (onInitComplete != null) onInitComplete();
	}

	// The player signs in through the dialog as the user the FACEBOOK_USER setting names, "ID:NAME;FRIEND_ID:FRIEND_NAME;..."
	// (the user, then the friends); without the setting the player closes the dialog.
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Debug.Log("[Facebook] Login scope=" + scope);
		if (!isInitialized) { Answer(callback, Failure(1, "FB.Login() called before FB.Init()")); return; }
		string setting = Environment.GetEnvironmentVariable("FACEBOOK_USER");
		if (!IsLoggedIn && !string.IsNullOrEmpty(setting)) SignIn(setting, Guid.NewGuid().ToString("N"));
		Dictionary<string, object> login = new Dictionary<string, object> { { "is_logged_in", IsLoggedIn }, { "user_id", userId }, { "access_token", accessToken } };
		if (!IsLoggedIn) login["cancelled"] = true;
		Answer(callback, new FBResult(Json.Serialize(login)));
	}

	public static void Logout()
	{
		Debug.Log("[Facebook] Logout");
		SignOut();
		File.Delete(SessionFile);
	}

	// The session as the SDK keeps it on the device: the access token, then who signed in.
	static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "facebook-session"); } }

	static void SignIn(string people, string token)
	{
		string[][] named = people.Split(';').Select(p => p.Split(new[] { ':' }, 2)).ToArray();
		userId = named[0][0];
		userName = named[0].Length > 1 ? named[0][1] : "";
		foreach (string[] friend in named.Skip(1)) friends[friend[0]] = friend.Length > 1 ? friend[1] : "";
		accessToken = token;
		File.WriteAllLines(SessionFile, new[] { token, people });
		Debug.Log("[Facebook] signed in: " + userId + " (" + userName + ") with " + friends.Count + " friends");
	}

	static void SignOut()
	{
		userId = userName = accessToken = "";
		friends.Clear();
	}

	public static void ActivateApp() { Debug.Log("[Facebook] ActivateApp"); }

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Debug.Log("[Facebook] API " + method + " " + query + (formData == null ? "" : " " + Json.Serialize(formData)));
		Answer(callback, IsLoggedIn ? TestGraph.Answer(query, method, formData) : NotSignedIn());
	}

	public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Request(message, actionType, objectId, to, null, data, title, callback);
	}

	public static void AppRequest(string message, OGActionType actionType, string objectId, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Request(message, actionType, objectId, null, excludeIds, data, title, callback);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Request(message, null, null, to, excludeIds, data, title, callback);
	}

	// Recipients are the given ones, else the friends the player ticks in the dialog: all of them; none: cancelled.
	static void Request(string message, OGActionType? actionType, string objectId, string[] to, string[] excludeIds, string data, string title, FacebookDelegate callback)
	{
		Debug.Log("[Facebook] AppRequest " + actionType + " " + objectId + " to=" + (to == null ? "(dialog)" : string.Join(",", to)) + " message=" + message);
		if (!IsLoggedIn) { Answer(callback, NotSignedIn()); return; }
		string[] recipients = to != null && to.Length > 0 ? to : friends.Keys.ToArray();
		if (excludeIds != null) recipients = recipients.Except(excludeIds).ToArray();
		if (recipients.Length == 0)
		{
			Answer(callback, new FBResult(Json.Serialize(new Dictionary<string, object> { { "cancelled", true } })));
			return;
		}
		Dictionary<string, object> answer = new Dictionary<string, object> { { "request", NextId() }, { "to", recipients.Cast<object>().ToList() } };
		Dictionary<string, object> sent = new Dictionary<string, object>(answer);
		sent["message"] = message;
		sent["action_type"] = actionType.HasValue ? actionType.Value.ToString() : null;
		sent["object_id"] = objectId;
		sent["data"] = data;
		sent["title"] = title;
		TestGraph.SentRequests.Add(sent);
		Answer(callback, new FBResult(Json.Serialize(answer)));
	}

	static string NextId() { return (nextId++).ToString(); }

	static void Answer(FacebookDelegate callback, FBResult result) { if (callback != null) callback(result); }

	static FBResult Failure(int code, string message)
	{
		Dictionary<string, object> error = new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", code } };
		return new FBResult(Json.Serialize(new Dictionary<string, object> { { "error", error } }), message);
	}

	static FBResult NotSignedIn() { return Failure(2500, "An active access token must be used to query information about the current user."); }

	// Test-only: a new run of the program (not initialized, nobody signed in until the session is read, an empty graph).
	public static void ResetForTest()
	{
		isInitialized = false;
		SignOut();
		TestGraph.Clear();
	}

	// What the graph holds for the signed-in user besides the sign-in's user and friends.
	public static class TestGraph
	{
		static readonly string[] defaultPermissions = { "public_profile", "email", "user_friends" };
		public static readonly Dictionary<string, string> InvitableFriends = new Dictionary<string, string>(); // invitation token -> name
		public static readonly List<string> GrantedPermissions = new List<string>(defaultPermissions);
		// Each app request sent: request, to, message, action_type, object_id, data, title.
		public static readonly List<Dictionary<string, object>> SentRequests = new List<Dictionary<string, object>>();

		internal static void Clear()
		{
			InvitableFriends.Clear();
			GrantedPermissions.Clear();
			GrantedPermissions.AddRange(defaultPermissions);
			SentRequests.Clear();
		}

		internal static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> formData)
		{
			string path = Regex.Replace(query.Split('?')[0].Trim('/'), @"^v\d+\.\d+(/|$)", "").TrimEnd('/');
			string[] parts = path.Split('/');
			string node = parts[0] == "me" ? userId : parts[0];
			string edge = parts.Length > 1 ? parts[1] : "";
			bool known = node == userId || friends.ContainsKey(node);

			if (method == HttpMethod.DELETE && parts.Length == 1)
			{
				SentRequests.RemoveAll(r => (string)r["request"] == path);
				return Ok(new Dictionary<string, object> { { "success", true } });
			}
			if (method == HttpMethod.POST && node == userId && edge != "")
			{
				if (!GrantedPermissions.Contains("publish_actions")) return Failure(200, "(#200) Requires extended permission: publish_actions");
				return Ok(new Dictionary<string, object> { { "id", NextId() } });
			}
			if (method == HttpMethod.GET && known && edge == "picture")
			{
				int width, height;
				if (formData == null || !formData.ContainsKey("width") || !int.TryParse(formData["width"], out width)) width = 100;
				if (formData == null || !formData.ContainsKey("height") || !int.TryParse(formData["height"], out height)) height = width;
				FBResult picture = new FBResult("");
				picture.Texture = new Texture2D(width, height) { name = node };
				return picture;
			}
			if (method == HttpMethod.GET && node == userId)
			{
				switch (edge)
				{
					case "":
						return Ok(new Dictionary<string, object> { { "id", userId }, { "name", userName } });
					case "friends":
						return Data(friends.Select(f => new Dictionary<string, object> { { "id", f.Key }, { "name", f.Value } }));
					case "invitable_friends":
						return Data(InvitableFriends.Select(f => new Dictionary<string, object>
						{
							{ "id", f.Key }, { "name", f.Value },
							{ "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "https://graph.facebook.com/" + f.Key + "/picture" } } } } }
						}));
					case "permissions":
						return Data(GrantedPermissions.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }));
				}
			}
			return Failure(2500, "Unknown path components: /" + path);
		}

		static FBResult Ok(object answer) { return new FBResult(Json.Serialize(answer)); }

		static FBResult Data(IEnumerable<Dictionary<string, object>> items)
		{
			return Ok(new Dictionary<string, object> { { "data", items.Cast<object>().ToList() } });
		}
	}

	public static class AppEvents
	{
		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("[Facebook] AppEvents.LogEvent " + logEvent + " valueToSum=" + valueToSum + " parameters=" + Json.Serialize(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("[Facebook] AppEvents.LogPurchase " + logPurchase + " " + currency + " parameters=" + Json.Serialize(parameters));
		}
	}

	public static class Canvas
	{
		// The player closes the pay dialog: Facebook's answer for a cancelled order.
		public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
			string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null)
		{
			Debug.Log("[Facebook] Canvas.Pay " + product + " " + action + " x" + quantity + " request=" + requestId + ": cancelled");
			Dictionary<string, object> cancelled = new Dictionary<string, object> { { "error_code", 1383010 }, { "error_message", "User canceled the order." } };
			Answer(callback, new FBResult(Json.Serialize(cancelled)));
		}
	}

	public static class RemoteFacebookLoader
	{
		public delegate void LoadedDllCallback(IFacebook fb);
	}
}
