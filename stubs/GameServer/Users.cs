// Stand-in for the game's backend server: what it keeps in memory per user, per module path and per order.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	// One player: the account (api/users/{accountId}/...) and its user items (api/useritems/{userItemId}/...).
	public class User
	{
		public string AccountId;
		public string UserItemId;
		public string DeviceId;
		public string SocialId;
		public string SocialName = "";
		public bool LoggedIn;
		public List<string> Tokens = new List<string>();

		// api/users/{id}/progress
		public List<string> Charms = new List<string>();
		public SortedDictionary<int, int> LevelScores = new SortedDictionary<int, int>();
		public DateTime LastPlayed = DateTime.UtcNow;
		public SortedDictionary<int, Chapter> Chapters = new SortedDictionary<int, Chapter>();
		// api/users/{id}/requests: what friends sent to or asked of this player, until accepted
		public List<JsonObject> Inbox = new List<JsonObject>();
		// api/users/{id}/devicetokens
		public List<DeviceToken> DeviceTokens = new List<DeviceToken>();

		// api/useritems/{id}...
		public int Gold;
		public int Tickets;
		public DateTime LastTicketAdded = DateTime.UtcNow;
		public List<Spending> Spendings = new List<Spending>();
		public List<Gift> Gifts = new List<Gift>();
		public List<Gachapon> Gachapons = new List<Gachapon>();
		public List<Reward> Rewards = new List<Reward>();
		public List<Purchase> Purchases = new List<Purchase>();
		public string AdvertisingToken;

		public Chapter Chapter(int levelId)
		{
			Chapter chapter;
			if (!Chapters.TryGetValue(levelId, out chapter))
				Chapters[levelId] = chapter = new Chapter { LevelId = levelId };
			return chapter;
		}

		public int GiftCount(string giftType, int? levelNumber = null)
		{
			Gift gift = Gifts.Find(g => g.GiftType == giftType && g.LevelNumber == levelNumber);
			return gift == null ? 0 : gift.Amount;
		}
	}

	public class Chapter { public int LevelId; public string Status = "unlocked"; public List<string> Friends = new List<string>(); public int BoughtMapPieces; }
	public class DeviceToken { public string Type; public string DeviceId; }
	public class Spending { public string ItemType; public string Item; public int Gold; public DateTime Time = DateTime.UtcNow; }
	public class Gift { public string GiftType; public int? LevelNumber; public int Amount; }
	public class Gachapon { public string Id; public string Type; public int Level = 1; public int MaxLevel; }
	public class Reward { public string EventId; public int Level; public string RedeemedAt; }
	public class Purchase { public string Store; public string ProductId; public string Key; public string Body; public bool Verified; public int Gold; }
	public class Order { public string RequestId; public string UserItemId; public string ProductId; public bool Fulfilled; }

	// A pet the gachapon draw can drop: type is its rarity ("common", "rare", "super").
	public class GachaponKind { public string Id; public string Type; public int MaxLevel; }

	// Whatever the client stores under a path the server has no resource of its own for (AbstractModule's modules,
	// the SDK's user data): each POST/PUT body is kept in Transactions and merged into Data (objects merge key by key).
	public class Module { public JsonNode Data; public List<string> Transactions = new List<string>(); }

	// One request as the server saw it (Method after X-HTTP-Method-Override, Path without the leading slash).
	public class Request
	{
		public string Method;
		public string Path;
		public string Query;
		public string Body;
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public int Status;
		public string Response;
	}
}
