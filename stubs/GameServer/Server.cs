// Stand-in for the game's backend server: the HTTP listener on 127.0.0.1, routing, access tokens and the request log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public partial class Server : IDisposable
	{
		readonly int requestedPort;
		HttpListener listener;
		Thread thread;
		int nextAccount = 100000, nextUserItem = 200000, nextOrder = 300000;
		readonly Dictionary<string, User> logins = new Dictionary<string, User>();
		readonly Dictionary<string, User> tokens = new Dictionary<string, User>();

		// Users by account id. Requests are served one at a time under lock (server); lock it too when reading during a run.
		public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
		// The SDK's user data by path ("api/users/100001/data").
		public readonly Dictionary<string, Module> Modules = new Dictionary<string, Module>();
		public readonly List<Order> Orders = new List<Order>();
		public readonly List<Request> Requests = new List<Request>();
		// Called with one line per request served ("POST api/login -> 200").
		public Action<string> Log;

		public Server(int port = 0)
		{
			requestedPort = port;
			LoadGameData(FindStreamingAssets());
		}

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
		public bool TokensIssued { get { return tokens.Count > 0; } }

		public void Start()
		{
			if (listener != null) return;
			bool withLocalhost = true;
			for (int attempt = 0; listener == null; attempt++)
			{
				int port = requestedPort != 0 ? requestedPort : FreePort();
				HttpListener candidate = new HttpListener();
				candidate.Prefixes.Add("http://127.0.0.1:" + port + "/");
				if (withLocalhost) candidate.Prefixes.Add("http://localhost:" + port + "/");
				try
				{
					candidate.Start();
					listener = candidate;
					Port = port;
				}
				catch (HttpListenerException)
				{
					candidate.Close();
					if (attempt >= 20 || (requestedPort != 0 && !withLocalhost)) throw;
					withLocalhost = false;
				}
			}
			thread = new Thread(Listen) { IsBackground = true, Name = "GameServer " + Port };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			thread.Join(2000);
			listener = null;
		}

		public void Dispose() { Stop(); }

		public User GetUser(string accountId)
		{
			lock (this)
			{
				User user;
				return accountId != null && Users.TryGetValue(accountId, out user) ? user : null;
			}
		}

		public User FindUserItem(string userItemId)
		{
			lock (this) return Users.Values.FirstOrDefault(u => u.UserItemId == userItemId);
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			try
			{
				HttpListenerRequest http = context.Request;
				Request request = new Request { Method = http.HttpMethod.ToUpperInvariant(), Path = Uri.UnescapeDataString(http.Url.AbsolutePath).Trim('/'), Query = http.Url.Query };
				foreach (string name in http.Headers.AllKeys) request.Headers[name] = http.Headers[name];
				using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8)) request.Body = reader.ReadToEnd();
				string overridden;
				if (request.Method == "POST" && request.Headers.TryGetValue("X-HTTP-Method-Override", out overridden) && overridden.Trim().Length > 0)
					request.Method = overridden.Trim().ToUpperInvariant();

				Reply reply;
				lock (this)
				{
					try { reply = Route(request); }
					catch (JsonException e) { reply = Error(400, "invalid JSON: " + e.Message); }
					catch (InvalidOperationException e) { reply = Error(400, "unexpected JSON: " + e.Message); }
					request.Status = reply.Status;
					request.Response = reply.Text;
					Requests.Add(request);
					if (Requests.Count > 10000) Requests.RemoveRange(0, 1000);
				}
				if (Log != null) Log(request.Method + " " + request.Path + " -> " + reply.Status);

				byte[] bytes = Encoding.UTF8.GetBytes(reply.Text);
				HttpListenerResponse response = context.Response;
				response.StatusCode = reply.Status;
				response.ContentType = "application/json; charset=utf-8";
				if (reply.ErrorCode != 0) response.Headers["X-Error-Code"] = reply.ErrorCode.ToString();
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
				response.Close();
			}
			catch (Exception e)
			{
				if (Log != null) Log("request failed: " + e.Message);
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}

		Reply Route(Request r)
		{
			string[] s = r.Path.Split('/');
			if (s[0] != "api") return NotFound(r);
			if (r.Path == "api/login") return Allow(r, "POST") ?? Login(r);

			Reply denied = CheckToken(r);
			if (denied != null) return denied;
			if (r.Path == "api/orders/identify") return Allow(r, "POST") ?? IdentifyOrder(r);
			if (r.Path == "api/purchases/verify") return Allow(r, "POST", "PUT") ?? VerifyPurchase(r);
			if (r.Path == "api/purchases/product") return Allow(r, "GET") ?? Product(r);

			int at = s.Length > 1 && Regex.IsMatch(s[1], "^v[0-9]+$") ? 2 : 1;
			bool isAccount = s.Length > at && s[at] == "users";
			bool isUserItem = s.Length > at && (s[at] == "useritems" || s[at] == "user_items");
			if (!isAccount && !isUserItem) return NotFound(r);
			if (s.Length <= at + 1 || s[at + 1].Length == 0) return Error(404, "no user id in " + r.Path);

			string id = s[at + 1];
			User user = isAccount ? GetUser(id) : FindUserItem(id);
			if (user == null) user = isAccount ? AddUser(id, null) : AddUser(null, id);
			denied = CheckOwner(r, user);
			if (denied != null) return denied;

			string rest = string.Join("/", s.Skip(at + 2));
			if (isAccount && rest == "data") return ModuleAt(r);
			if (isAccount && rest == "progress") return Allow(r, "GET", "POST", "PUT") ?? Progress(r, user);
			if (isAccount && rest == "devicetokens") return Allow(r, "GET", "POST") ?? DeviceTokens(r, user);
			if (isAccount && rest == "requests") return Allow(r, "GET", "POST") ?? Messages(r, user);
			if (isAccount && rest == "requests/accept") return Allow(r, "POST") ?? AcceptRequests(r, user);
			if (isAccount && rest == "friends/progress") return Allow(r, "POST") ?? FriendsProgress(r);
			if (isUserItem && rest == "") return Allow(r, "GET") ?? UserItems(user);
			if (isUserItem && rest == "gold/spend") return Allow(r, "POST") ?? SpendGold(r, user);
			if (isUserItem && rest == "gold/remove") return Allow(r, "POST") ?? RemoveGold(r, user);
			if (isUserItem && rest == "gifts") return Allow(r, "GET", "POST") ?? Gifts(r, user);
			if (isUserItem && rest == "gachapon") return Allow(r, "GET", "POST") ?? Gachapon(r, user);
			if (isUserItem && rest == "rewards") return Allow(r, "GET") ?? Rewards(user);
			if (isUserItem && rest == "rewards/redeem") return Allow(r, "POST") ?? RedeemRewards(r, user);
			if (isUserItem && rest == "advertisingtoken") return Allow(r, "GET", "POST") ?? AdvertisingToken(r, user);
			return NotFound(r);
		}

		static Reply NotFound(Request r) { return Error(404, "no such path: " + r.Path); }

		// A user first seen by one of its ids (no login) gets the other one fresh.
		User AddUser(string accountId, string userItemId)
		{
			while (accountId == null || Users.ContainsKey(accountId)) accountId = (++nextAccount).ToString();
			while (userItemId == null || FindUserItem(userItemId) != null) userItemId = (++nextUserItem).ToString();
			User user = new User { AccountId = accountId, UserItemId = userItemId, Gold = StartingGold };
			Users[accountId] = user;
			return user;
		}

		string TokenOf(Request r)
		{
			string header;
			if (!r.Headers.TryGetValue("Authorization", out header) || header.Trim().Length == 0) return null;
			header = header.Trim();
			int space = header.IndexOf(' ');
			return space < 0 ? header : header.Substring(space + 1).Trim();
		}

		// A token presented once the login has issued tokens must be a live one.
		Reply CheckToken(Request r)
		{
			string token = TokenOf(r);
			if (token == null || !TokensIssued || tokens.ContainsKey(token)) return null;
			return Unauthorized(4012, "unknown access token");
		}

		// A user who logged in is only served with one of its own tokens.
		Reply CheckOwner(Request r, User user)
		{
			if (!user.LoggedIn) return null;
			string token = TokenOf(r);
			if (token == null) return Unauthorized(4011, "access token required");
			User owner;
			return tokens.TryGetValue(token, out owner) && owner == user ? null : Error(403, "the access token belongs to another user");
		}

		static Reply Allow(Request r, params string[] methods)
		{
			return methods.Contains(r.Method) ? null : Error(405, r.Method + " not allowed on " + r.Path);
		}

		// Reply helpers and JSON reading.
		internal class Reply { public int Status; public string Text; public int ErrorCode; }

		static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static Reply Ok(JsonNode body) { return new Reply { Status = 200, Text = body == null ? "null" : body.ToJsonString(Plain) }; }

		static Reply Error(int status, string message, JsonObject extra = null)
		{
			JsonObject body = extra ?? new JsonObject();
			body["error"] = message;
			return new Reply { Status = status, Text = body.ToJsonString(Plain) };
		}

		static Reply Unauthorized(int code, string message)
		{
			Reply reply = Error(401, message);
			reply.ErrorCode = code;
			return reply;
		}

		static JsonObject Body(Request r)
		{
			JsonObject body = JsonNode.Parse(r.Body.Length == 0 ? "{}" : r.Body) as JsonObject;
			if (body == null) throw new JsonException("a JSON object is expected");
			return body;
		}

		static string Str(JsonNode node, string name)
		{
			JsonNode value = node is JsonObject ? node[name] : null;
			string text;
			if (value == null) return null;
			return value is JsonValue && value.AsValue().TryGetValue(out text) ? text : value.ToJsonString();
		}

		static int? Int(JsonNode node, string name)
		{
			JsonValue value = (node is JsonObject ? node[name] : null) as JsonValue;
			int i; double d; string s;
			if (value == null) return null;
			if (value.TryGetValue(out i)) return i;
			if (value.TryGetValue(out d)) return (int)d;
			return value.TryGetValue(out s) && int.TryParse(s, out i) ? i : (int?)null;
		}

		static IEnumerable<JsonNode> List(JsonNode node, string name)
		{
			JsonArray array = (node is JsonObject ? node[name] : null) as JsonArray;
			return array == null ? Enumerable.Empty<JsonNode>() : array.Where(n => n != null);
		}

		static string Text(JsonNode item)
		{
			string s;
			return item is JsonValue && item.AsValue().TryGetValue(out s) ? s : item.ToJsonString();
		}

		static string Iso(DateTime time) { return time.ToUniversalTime().ToString("o"); }
	}
}
