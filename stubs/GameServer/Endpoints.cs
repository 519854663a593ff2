// Stand-in for the game's backend server: the endpoints BackendURL names, their settings and the game data they read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// Purchase verification answers unpaid (402) unless a test switches this on.
		public bool VerifyPurchases;
		// Gold credited by a verified purchase, by product id (none known until a test or the command line adds them).
		public readonly Dictionary<string, int> ProductGold = new Dictionary<string, int>();
		// Gold a "gold/spend" item costs, by "itemType:item" or "itemType:*"; the defaults are GameConstants' costs.
		public readonly Dictionary<string, int> Prices = new Dictionary<string, int>
		{
			{ "ingame_booster:manaFill", 5 }, { "ingame_booster:movesPlus5", 12 }, { "charm:*", 25 }, { "unlock_chapter:*", 8 },
			{ "ticket_slot:full", 16 }, { "ticket_slot:1", 2 }, { "ticket_slot:2", 4 }, { "ticket_slot:3", 6 }, { "ticket_slot:4", 8 }, { "ticket_slot:5", 10 },
			{ "ingame_booster:manaSlot_5", 2 }, { "ingame_booster:manaSlot_6", 40 }, { "ingame_booster:manaSlot_7", 100 }, { "ingame_booster:manaSlot_8", 200 },
			{ "ingame_booster:pubSlot_3", 2 }, { "ingame_booster:pubSlot_4", 40 }, { "ingame_booster:pubSlot_5", 100 },
		};
		// Gold a gachapon draw costs, by its types sorted and joined with ","; the defaults are COST_COMMON_EGG and COST_SUPER_EGG.
		public readonly Dictionary<string, int> EggPrices = new Dictionary<string, int> { { "common,rare", 10 }, { "rare,super", 30 } };
		// Gold a redeemed reward credits, by event id: the GoldAmount of each reward of the game's list (Resources/RewardDetailList.json).
		public readonly Dictionary<string, int> RewardGold = new Dictionary<string, int>();
		// The pets a draw can drop; filled from GachaponData when the game's StreamingAssets are found.
		public readonly List<GachaponKind> GachaponCatalog = new List<GachaponKind>();
		public int StartingGold;
		public int FullTickets = 5;
		public Random Random = new Random();

		Reply Login(Request r)
		{
			JsonObject b = Body(r);
			string deviceId = Str(b, "deviceId"), socialId = Str(b, "socialId"), name = Str(b, "socialName") ?? Str(b, "name");
			if (string.IsNullOrEmpty(deviceId) && string.IsNullOrEmpty(socialId)) return Error(422, "deviceId or socialId required");
			User user;
			if (!string.IsNullOrEmpty(socialId)) user = SocialUser(socialId);
			else if (!logins.TryGetValue("device:" + deviceId, out user)) logins["device:" + deviceId] = user = AddUser(null, null);
			if (user.DeviceId == null) user.DeviceId = deviceId;
			if (!string.IsNullOrEmpty(name)) user.SocialName = name;
			string token = Guid.NewGuid().ToString("N");
			tokens[token] = user;
			user.Tokens.Add(token);
			user.LoggedIn = true;
			return Ok(new JsonObject
			{
				["accountId"] = user.AccountId, ["userId"] = user.AccountId, ["userItemId"] = user.UserItemId,
				["accessToken"] = token, ["socialName"] = user.SocialName, ["name"] = user.SocialName,
			});
		}

		// The player a Facebook id names, first seen in their log in or in a request sent to them.
		User SocialUser(string socialId)
		{
			User user;
			if (!logins.TryGetValue("social:" + socialId, out user))
			{
				logins["social:" + socialId] = user = AddUser(null, null);
				user.SocialId = socialId;
			}
			return user;
		}

		Reply Progress(Request r, User u)
		{
			if (r.Method != "GET")
			{
				JsonObject b = Body(r);
				foreach (JsonNode charm in List(b, "charms"))
					if (!u.Charms.Contains(Text(charm))) u.Charms.Add(Text(charm));
				foreach (JsonNode level in List(b, "levelData"))
				{
					int id = Int(level, "levelID") ?? 0, score = Int(level, "score") ?? 0, old;
					u.LevelScores[id] = u.LevelScores.TryGetValue(id, out old) ? Math.Max(old, score) : score;
					u.LastPlayed = DateTime.UtcNow;
				}
				foreach (JsonNode chapterData in List(b, "chapterData"))
				{
					Chapter chapter = u.Chapter(Int(chapterData, "levelID") ?? 0);
					chapter.Status = Str(chapterData, "status") ?? chapter.Status;
					chapter.BoughtMapPieces = Math.Max(chapter.BoughtMapPieces, Int(chapterData, "boughtMapPieces") ?? 0);
					chapter.Friends = chapter.Friends.Union(List(chapterData, "friends").Select(Text)).ToList();
				}
			}
			return Ok(new JsonObject
			{
				["charms"] = new JsonArray(u.Charms.Select(c => (JsonNode)c).ToArray()),
				["levelData"] = new JsonArray(u.LevelScores.Select(l => (JsonNode)new JsonObject { ["levelID"] = l.Key, ["score"] = l.Value }).ToArray()),
				["chapterData"] = new JsonArray(u.Chapters.Values.Select(c => (JsonNode)new JsonObject
				{
					["levelID"] = c.LevelId, ["status"] = c.Status, ["boughtMapPieces"] = c.BoughtMapPieces,
					["friends"] = new JsonArray(c.Friends.Select(f => (JsonNode)f).ToArray()),
				}).ToArray()),
			});
		}

		Reply DeviceTokens(Request r, User u)
		{
			if (r.Method == "POST")
			{
				JsonObject b = Body(r);
				string deviceId = Str(b, "deviceId");
				if (string.IsNullOrEmpty(deviceId)) return Error(422, "deviceId required");
				if (!u.DeviceTokens.Exists(t => t.DeviceId == deviceId)) u.DeviceTokens.Add(new DeviceToken { Type = Str(b, "type"), DeviceId = deviceId });
			}
			return Ok(new JsonObject { ["deviceTokens"] = new JsonArray(u.DeviceTokens.Select(t => (JsonNode)new JsonObject { ["type"] = t.Type, ["deviceId"] = t.DeviceId }).ToArray()) });
		}

		// PlayerItems: gold, ticket, lastTicketAdded, currentTime; and the items bought with gold.
		Reply UserItems(User u)
		{
			return Ok(new JsonObject
			{
				["gold"] = u.Gold, ["ticket"] = u.Tickets, ["lastTicketAdded"] = Iso(u.LastTicketAdded), ["currentTime"] = Iso(DateTime.UtcNow),
				["items"] = new JsonArray(u.Spendings.Select(s => (JsonNode)new JsonObject { ["itemType"] = s.ItemType, ["item"] = s.Item, ["gold"] = s.Gold, ["time"] = Iso(s.Time) }).ToArray()),
			});
		}

		// BuyTransactionData {itemType, items}: priced from Prices; 422 (which GoldSyncController takes as settled) when refused.
		Reply SpendGold(Request r, User u)
		{
			JsonObject b = Body(r);
			string itemType = Str(b, "itemType");
			List<string> items = List(b, "items").Select(Text).ToList();
			if (string.IsNullOrEmpty(itemType) || items.Count == 0) return Error(422, "itemType and items required");
			List<Spending> bought = new List<Spending>();
			foreach (string item in items)
			{
				int price;
				if (!Prices.TryGetValue(itemType + ":" + item, out price) && !Prices.TryGetValue(itemType + ":*", out price))
					return Error(422, "unknown item " + itemType + ":" + item);
				bought.Add(new Spending { ItemType = itemType, Item = item, Gold = price });
			}
			int cost = bought.Sum(s => s.Gold);
			if (u.Gold < cost) return Error(422, "not enough gold", new JsonObject { ["gold"] = u.Gold, ["cost"] = cost });
			u.Gold -= cost;
			u.Spendings.AddRange(bought);
			foreach (Spending s in bought)
			{
				int number;
				if (itemType == "charm" && !u.Charms.Contains(s.Item)) u.Charms.Add(s.Item);
				if (itemType == "unlock_chapter" && int.TryParse(s.Item, out number)) u.Chapter(number).Status = "unlocked";
				if (itemType == "ticket_slot")
				{
					u.Tickets = int.TryParse(s.Item, out number) ? u.Tickets + number : Math.Max(u.Tickets, FullTickets);
					u.LastTicketAdded = DateTime.UtcNow;
				}
			}
			return Ok(new JsonObject { ["gold"] = u.Gold, ["spent"] = cost });
		}

		// SpendGoldTransactionData {amount, reason}.
		Reply RemoveGold(Request r, User u)
		{
			JsonObject b = Body(r);
			int amount = Int(b, "amount") ?? -1;
			if (amount < 0) return Error(422, "a positive amount required");
			if (u.Gold < amount) return Error(422, "not enough gold", new JsonObject { ["gold"] = u.Gold, ["cost"] = amount });
			u.Gold -= amount;
			u.Spendings.Add(new Spending { ItemType = "remove", Item = Str(b, "reason"), Gold = amount });
			return Ok(new JsonObject { ["gold"] = u.Gold, ["spent"] = amount });
		}

		// GET {gifts: [{giftType, levelNumber, giftAmount}]}; POST GiftTransactionList {addGifts, useGifts} answers {addFailed, useFailed}.
		Reply Gifts(Request r, User u)
		{
			if (r.Method == "GET")
				return Ok(new JsonObject { ["gifts"] = new JsonArray(u.Gifts.Where(g => g.Amount > 0).Select(g => (JsonNode)GiftJson(g.GiftType, g.LevelNumber, g.Amount)).ToArray()) });
			JsonObject b = Body(r);
			JsonArray addFailed = new JsonArray(), useFailed = new JsonArray();
			foreach (JsonNode add in List(b, "addGifts"))
			{
				string giftType = Str(add, "giftType");
				int? level = Int(add, "levelNumber");
				if (string.IsNullOrEmpty(giftType)) { addFailed.Add(GiftJson(giftType, level, null)); continue; }
				Gift gift = u.Gifts.Find(g => g.GiftType == giftType && g.LevelNumber == level);
				if (gift == null) u.Gifts.Add(gift = new Gift { GiftType = giftType, LevelNumber = level });
				gift.Amount++;
			}
			foreach (JsonNode use in List(b, "useGifts"))
			{
				string giftType = Str(use, "giftType");
				int? level = Int(use, "levelNumber");
				Gift gift = u.Gifts.Find(g => g.GiftType == giftType && g.LevelNumber == level && g.Amount > 0);
				if (gift == null) useFailed.Add(GiftJson(giftType, level, null));
				else gift.Amount--;
			}
			return Ok(new JsonObject
			{
				["addFailed"] = new JsonObject { ["addGifts"] = addFailed, ["useGifts"] = new JsonArray() },
				["useFailed"] = new JsonObject { ["addGifts"] = new JsonArray(), ["useGifts"] = useFailed },
			});
		}

		static JsonObject GiftJson(string giftType, int? level, int? amount)
		{
			JsonObject gift = new JsonObject { ["giftType"] = giftType, ["levelNumber"] = level };
			if (amount != null) gift["giftAmount"] = amount;
			return gift;
		}

		// GET {gachapon: [pet]}; POST {types} draws one pet of those types, paid with EggPrices: {dropped: pet, gold}.
		Reply Gachapon(Request r, User u)
		{
			if (r.Method == "GET")
				return Ok(new JsonObject { ["gachapon"] = new JsonArray(u.Gachapons.Select(g => (JsonNode)PetJson(g)).ToArray()) });
			List<string> types = List(Body(r), "types").Select(t => Text(t).ToLowerInvariant()).Distinct().OrderBy(t => t, StringComparer.Ordinal).ToList();
			if (types.Count == 0) return Error(422, "types required");
			List<GachaponKind> pool = GachaponCatalog.Where(k => types.Contains(k.Type)).ToList();
			if (pool.Count == 0) return Error(422, "no gachapon of types " + string.Join(",", types));
			int price;
			EggPrices.TryGetValue(string.Join(",", types), out price);
			if (u.Gold < price) return Error(422, "not enough gold", new JsonObject { ["gold"] = u.Gold, ["cost"] = price });
			GachaponKind kind = pool[Random.Next(pool.Count)];
			Gachapon pet = u.Gachapons.Find(g => g.Id == kind.Id);
			if (pet == null) u.Gachapons.Add(pet = new Gachapon { Id = kind.Id, Type = kind.Type, Level = 1, MaxLevel = kind.MaxLevel });
			else pet.Level = Math.Min(pet.Level + 1, Math.Max(pet.MaxLevel, 1));
			u.Gold -= price;
			u.Spendings.Add(new Spending { ItemType = "gachapon", Item = pet.Id, Gold = price });
			return Ok(new JsonObject { ["dropped"] = PetJson(pet), ["gold"] = u.Gold });
		}

		static JsonObject PetJson(Gachapon g)
		{
			return new JsonObject { ["gachapon_id"] = g.Id, ["gachapon_type"] = g.Type, ["level"] = g.Level, ["max_level"] = g.MaxLevel };
		}

		// {rewards: [{eventId, level, redeemedAt}]}, the same shape both ways.
		Reply Rewards(User u)
		{
			return Ok(new JsonObject { ["rewards"] = new JsonArray(u.Rewards.Select(w => (JsonNode)new JsonObject { ["eventId"] = w.EventId, ["level"] = w.Level, ["redeemedAt"] = w.RedeemedAt }).ToArray()) });
		}

		Reply RedeemRewards(Request r, User u)
		{
			JsonObject b = Body(r);
			if (!(b["rewards"] is JsonArray)) return Error(422, "rewards required");
			foreach (JsonNode reward in List(b, "rewards"))
			{
				string eventId = Str(reward, "eventId");
				if (string.IsNullOrEmpty(eventId)) continue;
				u.Rewards.Add(new Reward { EventId = eventId, Level = Int(reward, "level") ?? 0, RedeemedAt = Str(reward, "redeemedAt") ?? Iso(DateTime.UtcNow) });
				int gold;
				if (RewardGold.TryGetValue(eventId, out gold)) u.Gold += gold;
			}
			return Rewards(u);
		}

		Reply AdvertisingToken(Request r, User u)
		{
			if (r.Method == "POST")
			{
				string token = Str(Body(r), "advertisingToken");
				if (string.IsNullOrEmpty(token)) return Error(422, "advertisingToken required");
				u.AdvertisingToken = token;
			}
			return Ok(new JsonObject { ["advertisingToken"] = u.AdvertisingToken });
		}

		// FacebookOrderRequest {userItemId, productId} answers {requestId}.
		Reply IdentifyOrder(Request r)
		{
			JsonObject b = Body(r);
			string productId = Str(b, "productId");
			User u = FindUserItem(Str(b, "userItemId"));
			if (u == null || string.IsNullOrEmpty(productId)) return Error(422, "a known userItemId and a productId required");
			Reply denied = CheckOwner(r, u);
			if (denied != null) return denied;
			Order order = new Order { RequestId = (++nextOrder).ToString(), UserItemId = u.UserItemId, ProductId = productId };
			Orders.Add(order);
			return Ok(new JsonObject { ["requestId"] = order.RequestId, ["productId"] = productId });
		}

		// Facebook's product page (api/purchases/product?pid=...).
		Reply Product(Request r)
		{
			string pid = System.Web.HttpUtility.ParseQueryString(r.Query ?? "").Get("pid");
			int gold;
			if (pid == null || !ProductGold.TryGetValue(pid, out gold)) return Error(404, "unknown product " + pid);
			return Ok(new JsonObject { ["productId"] = pid, ["gold"] = gold });
		}

		// Google {userItemId, productId, orderId, purchaseToken}, Apple {userItemId, receiptData, productId},
		// Amazon {userItemId, amazonUserId, productId, receiptId, sandbox}, Facebook (PUT) {signedRequest}.
		// 402 unpaid unless VerifyPurchases; 400 for a purchase already verified (PurchaseTransactionSaver's "duplicate").
		Reply VerifyPurchase(Request r)
		{
			JsonObject b = Body(r);
			string store, key, productId = Str(b, "productId");
			User u = null;
			Order order = null;
			string signedRequest = Str(b, "signedRequest");
			if (signedRequest != null)
			{
				store = "facebook";
				string requestId = FacebookRequestId(signedRequest);
				User byToken = TokenUser(r);
				order = Orders.Find(o => o.RequestId == requestId)
					?? (byToken == null ? null : Orders.LastOrDefault(o => o.UserItemId == byToken.UserItemId && !o.Fulfilled));
				if (order != null) { productId = order.ProductId; u = FindUserItem(order.UserItemId); }
				key = "facebook:" + (order != null ? order.RequestId : signedRequest);
			}
			else
			{
				store = b["purchaseToken"] != null ? "google" : b["receiptData"] != null ? "apple" : b["receiptId"] != null ? "amazon" : "unknown";
				key = store + ":" + (Str(b, "orderId") ?? Str(b, "purchaseToken") ?? Str(b, "receiptId") ?? Str(b, "receiptData"));
				string userItemId = Str(b, "userItemId");
				u = userItemId != null && userItemId != "-1" ? FindUserItem(userItemId) : TokenUser(r);
			}
			if (u == null) return Error(422, "unknown user item");
			Reply denied = CheckOwner(r, u);
			if (denied != null) return denied;
			if (u.Purchases.Exists(p => p.Verified && p.Key == key)) return Error(400, "duplicate purchase", new JsonObject { ["verified"] = false });

			Purchase purchase = new Purchase { Store = store, ProductId = productId, Key = key, Body = r.Body };
			u.Purchases.Add(purchase);
			if (!VerifyPurchases) return Error(402, "purchase not verified: unpaid", new JsonObject { ["verified"] = false });
			int gold;
			if (productId == null || !ProductGold.TryGetValue(productId, out gold)) return Error(422, "unknown product " + productId, new JsonObject { ["verified"] = false });
			purchase.Verified = true;
			purchase.Gold = gold;
			u.Gold += gold;
			if (order != null) order.Fulfilled = true;
			return Ok(new JsonObject { ["verified"] = true, ["productId"] = productId, ["gold"] = gold, ["balance"] = u.Gold });
		}

		// A request recorded by its sender lands in each receiver's messages, found by social id, kept for a receiver
		// who has not run the game yet until their first log in.
		Reply Messages(Request r, User u)
		{
			if (r.Method == "POST")
			{
				JsonObject b = Body(r);
				foreach (JsonNode to in List(b, "to"))
					SocialUser(Text(to)).Inbox.Add(new JsonObject
						{
							["requestId"] = Str(b, "requestId"), ["fromSocialId"] = u.SocialId, ["itemType"] = Str(b, "itemType"),
							["actionType"] = Str(b, "actionType"), ["levelId"] = Int(b, "levelId") ?? 0,
						});
			}
			return Ok(new JsonObject { ["requests"] = new JsonArray(u.Inbox.Select(m => m.DeepClone()).ToArray()) });
		}

		Reply AcceptRequests(Request r, User u)
		{
			List<string> ids = List(Body(r), "requestIds").Select(Text).ToList();
			u.Inbox.RemoveAll(m => ids.Contains(Str(m, "requestId")));
			return Ok(new JsonObject { ["accepted"] = ids.Count });
		}

		// Each friend's furthest level and scores, from the progress the friend's game posted.
		Reply FriendsProgress(Request r)
		{
			JsonArray friends = new JsonArray();
			foreach (JsonNode id in List(Body(r), "friends"))
				foreach (User f in Users.Values.Where(x => x.SocialId == Text(id) && x.LoggedIn))
					friends.Add(new JsonObject
					{
						["socialId"] = f.SocialId, ["levelId"] = f.LevelScores.Count == 0 ? 1 : f.LevelScores.Keys.Max(),
						["lastPlayTime"] = f.LastPlayed.ToString("o"),
						["scores"] = new JsonArray(f.LevelScores.Select(x => (JsonNode)new JsonObject { ["levelId"] = x.Key, ["score"] = x.Value }).ToArray()),
					});
			return Ok(new JsonObject { ["friends"] = friends });
		}

		User TokenUser(Request r)
		{
			User user;
			string token = TokenOf(r);
			return token != null && tokens.TryGetValue(token, out user) ? user : null;
		}

		// A signed request is "signature.payload", the payload base64url JSON holding request_id.
		static string FacebookRequestId(string signedRequest)
		{
			try
			{
				string payload = signedRequest.Substring(signedRequest.IndexOf('.') + 1).Replace('-', '+').Replace('_', '/');
				payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
				return Str(JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload))), "request_id");
			}
			catch (Exception) { return null; }
		}

		// The SDK's user data. GET answers the data ({} before any), POST/PUT merge a transaction in.
		Reply ModuleAt(Request r)
		{
			Module module;
			Modules.TryGetValue(r.Path, out module);
			if (r.Method == "GET") return Ok(module == null || module.Data == null ? new JsonObject() : module.Data.DeepClone());
			if (r.Method == "DELETE") { Modules.Remove(r.Path); return Ok(new JsonObject()); }
			if (r.Method != "POST" && r.Method != "PUT") return Error(405, r.Method + " not allowed on " + r.Path);
			JsonNode transaction = JsonNode.Parse(r.Body.Length == 0 ? "{}" : r.Body);
			if (module == null) Modules[r.Path] = module = new Module();
			module.Transactions.Add(r.Body);
			module.Data = Merge(module.Data, transaction);
			return Ok(module.Data.DeepClone());
		}

		static JsonNode Merge(JsonNode into, JsonNode from)
		{
			JsonObject target = into as JsonObject, source = from as JsonObject;
			if (target == null || source == null) return from == null ? null : from.DeepClone();
			foreach (KeyValuePair<string, JsonNode> field in source)
			{
				if (target[field.Key] is JsonObject && field.Value is JsonObject) Merge(target[field.Key], field.Value);
				else target[field.Key] = field.Value == null ? null : field.Value.DeepClone();
			}
			return target;
		}

		// The game's own data, read as the client reads it: GachaponData/GachaponList.json and GachaponData/{id}.json (rarity,
		// maxLevel), and the reward list in the Resources folder beside the StreamingAssets.
		public void LoadGameData(string streamingAssetsPath)
		{
			if (streamingAssetsPath == null) return;
			string rewards = Path.Combine(streamingAssetsPath, "..", "Resources", "RewardDetailList.json");
			if (File.Exists(rewards))
				lock (this)
					foreach (KeyValuePair<string, JsonNode> list in JsonNode.Parse(File.ReadAllText(rewards)).AsObject())
						foreach (JsonNode reward in list.Value.AsArray())
							RewardGold[Str(reward, "RewardId")] = Int(reward, "GoldAmount") ?? 0;
			string folder = Path.Combine(streamingAssetsPath, "GachaponData");
			if (!File.Exists(Path.Combine(folder, "GachaponList.json"))) return;
			string[] rarities = { "common", "rare", "super" };
			lock (this)
			{
				GachaponCatalog.Clear();
				foreach (JsonNode id in JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "GachaponList.json"))).AsArray())
				{
					string file = Path.Combine(folder, Text(id) + ".json");
					JsonNode data = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : null;
					int? rarityIndex = Int(data, "rarity");
					string rarity = rarityIndex != null && rarityIndex >= 0 && rarityIndex < rarities.Length ? rarities[rarityIndex.Value] : (Str(data, "rarity") ?? "common").ToLowerInvariant();
					GachaponCatalog.Add(new GachaponKind { Id = Text(id), Type = rarity, MaxLevel = Int(data, "maxLevel") ?? 1 });
				}
			}
		}

		// src/Assets/StreamingAssets of the repository this runs from, if any.
		static string FindStreamingAssets()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, "src", "Assets", "StreamingAssets");
					if (Directory.Exists(path)) return path;
				}
			return null;
		}
	}
}
