// Stand-in for the game's server: coins, purchases, the shop, free coins, coin history and ticket expiry, the THIEF gachas
// and their missions, the map missions and the login bonus.
// The reply fields are those the game's callers read (csBuyCoin2, csShopGem/csShopItem/csShopPage,
// csStoryMapThiefMission, csSharePopup, csSerialcodePopup, csNoCoinWithAddFreePopup, csGemHistoryPopup,
// csDetect2FreeCoinListPage, csThiefGachaLoginPopop/csThiefGachaStardustPopop, csGachaThiefMainPage/csGachaThiefMissionPage,
// csStoryMapDetectMapPage, csSumatoriLoginBonusChecker). Prices and counts come from the master tables under
// data/documents/XML (t_coins, t_items, t_gacha_mission, t_mission); the gacha prizes and the login bonus card are the
// server's own (data/server/t_gacha.xml, t_login_bonus.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace GameServer
{
	public partial class User
	{
		// Order ids already credited: one store order adds its coins once.
		public HashSet<string> ChargedOrders = new HashSet<string>();
		// Non-consumable coin ids (scenario sets) the user owns.
		public List<string> OwnedSets = new List<string>();
		// Coin ids of bought packages and how many times.
		public Dictionary<string, int> Packages = new Dictionary<string, int>();
		// Coins added and spent: { coin, registdate, deletedate }.
		public List<Dictionary<string, object>> CoinRecord = new List<Dictionary<string, object>>();
		// The coins bought in the month (yyyyMM) of the last purchase, and its date.
		public string BoughtMonth = "";
		public int BoughtInMonth;
		public string LastPurchaseDate = "";
		// The stages whose share / review prompt was named (data/server/t_prompt.xml).
		public HashSet<string> ShownPrompts = new HashSet<string>();
		public HashSet<string> UsedSerialCodes = new HashSet<string>();
		// The kinds of share made (social_type), and R once a review was made.
		public HashSet<string> SharedTypes = new HashSet<string>();
		// The rewarded videos watched on the day (yyyyMMdd) of the last one.
		public int MovieViews;
		public string MovieDay = "";
		// The gachas: the day (yyyyMMdd) of the last login draw, how many login and stardust draws were made.
		public string LoginGachaDay = "";
		public int LoginDraws;
		public int StardustDraws;
		// Gacha missions whose reward was received, and those already reported as cleared.
		public HashSet<string> ReceivedMissions = new HashSet<string>();
		public HashSet<string> ReportedMissions = new HashSet<string>();
		// The map missions (t_mission, by sce_stage_id) cleared.
		public HashSet<string> ClearedMapMissions = new HashSet<string>();
		// The login bonus: the day (yyyyMMdd) it was last given and how many days were given.
		public string LoginBonusDay = "";
		public int LoginBonusDays;
		// SUMATORI's quests: the one running and when it ends, the quest items found, the series whose reward was received.
		// Points (AsPoint, Commands.Story.cs) pay for a quest's work and its shortening.
		public string RunningQuest = "";
		public DateTime QuestFinish;
		public Dictionary<string, int> QuestItems = new Dictionary<string, int>();
		public HashSet<string> ReceivedSeries = new HashSet<string>();
	}

	public partial class Server
	{
		// Serial codes the server hands out, and the free coins each gives (once per user).
		public static readonly Dictionary<string, int> SerialCodes = new Dictionary<string, int> { { "WELCOME2026", 10 } };
		public const int MovieViewLimit = 5;
		// Free coins last this many days.
		public const int FreeCoinDays = 180;

		partial void RegisterShopCommands()
		{
			_commands["/apiPayment/chargeCoin"] = ChargeCoin;
			_commands["/apiPayment/responseCoin"] = r => Ok();
			_commands["/apiPayment/notConsumableItemBuy"] = NonConsumableBuy;
			_commands["/apiPayment/getMyCoin"] = r => PaymentState(r.User);
			_commands["/apiPayment/coinRecord"] = CoinRecord;
			_commands["/apiUser/getTicketExpirationDate"] = TicketExpiration;
			_commands["/apiShop/getCoinAndGeneralItemList"] = CoinAndItemList;
			_commands["/apiShop/buyGeneralItem"] = BuyItem;
			_commands["/apiShop/buyDirectItem"] = BuyItem;
			_commands["/apiShop/buyPackageItem"] = BuyItem;
			_commands["/apiMy/shareCharge"] = ShareCharge;
			_commands["/apiMy/trySerialCode"] = TrySerialCode;
			_commands["/apiGacha/getMoviereward"] = MovieReward;
			_commands["/apiGacha/doLoginGacha"] = LoginGacha;
			_commands["/apiGacha/doStardustGacha"] = StardustGacha;
			_commands["/apiGacha/getMissionList"] = GachaMissionList;
			_commands["/apiGacha/addMissionReward"] = AddMissionReward;
			_commands["/apiMy/getMissionUserState"] = MissionUserState;
			_commands["/apiMission/endMission"] = EndMission;
			_commands["/apiUser/getFreeCoinAndAsPoint"] = FreeCoinAndAsPoint;
			_commands["/apiQuest/getQuestList"] = QuestList;
			_commands["/apiQuest/startQuest"] = StartQuest;
			_commands["/apiQuest/shortenQuest"] = ShortenQuest;
			_commands["/apiQuest/endQuest"] = EndQuest;
			_commands["/apiQuest/receiveReward"] = ReceiveQuestReward;
		}

		// A master table's rows (plain XML: <table><row><field>value</field>...</row></table>), keyed by one field.
		Dictionary<string, Dictionary<string, string>> Table(string name, string key)
		{
			return Rows(Path.Combine(DocumentsDir, "XML", name + ".zxt"), key);
		}

		Dictionary<string, Dictionary<string, string>> Rows(string path, string key)
		{
			var rows = new Dictionary<string, Dictionary<string, string>>();
			if (!File.Exists(path)) return rows;
			foreach (XElement row in XDocument.Load(path).Root.Elements("row"))
			{
				var d = new Dictionary<string, string>();
				foreach (XElement f in row.Elements()) d[f.Name.LocalName] = f.Value;
				if (d.ContainsKey(key)) rows[d[key]] = d;
			}
			return rows;
		}

		static int Int(string s)
		{
			int v;
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
		}

		static string Date(DateTime t)
		{
			return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		// Coins added: a lot of the coin record, kept for days (free coins FreeCoinDays).
		void Record(User u, int coin, int days)
		{
			DateTime now = DateTime.Now;
			u.CoinRecord.Add(new Dictionary<string, object> { { "coin", coin }, { "registdate", Date(now) }, { "deletedate", Date(now.AddDays(days)) }, { "free", days == FreeCoinDays ? "Y" : "N" } });
		}

		// Coins spent (free ones only where freeOnly): the free coins first, then the bought ones, each from the lots of the
		// coin record that expire first, so the record lists the coins still kept; false when the user has too few.
		bool Spend(User u, int price, bool freeOnly = false)
		{
			if ((freeOnly ? 0 : u.Coin) + u.FreeCoin < price) return false;
			int fromFree = Math.Min(u.FreeCoin, price);
			u.FreeCoin -= fromFree;
			u.Coin -= price - fromFree;
			UseLots(u, fromFree, "Y");
			UseLots(u, price - fromFree, "N");
			return true;
		}

		void UseLots(User u, int count, string free)
		{
			var lots = u.CoinRecord.FindAll(rec => ((string)rec.GetValueOrDefault("free") == "Y" ? "Y" : "N") == free);
			lots.Sort((x, y) => string.CompareOrdinal((string)x["deletedate"], (string)y["deletedate"]));
			for (int i = 0; i < lots.Count && count > 0; i++)
			{
				int take = Math.Min(count, (int)lots[i]["coin"]);
				lots[i]["coin"] = (int)lots[i]["coin"] - take;
				count -= take;
				if ((int)lots[i]["coin"] == 0) u.CoinRecord.Remove(lots[i]);
			}
		}

		// can_billing_coin: the coins the user may still buy this month under the cap of its age (PayPossible); -1: no cap.
		static int CanBillingCoin(User u)
		{
			if (u.PayPossible < 0) return -1;
			return Math.Max(0, u.PayPossible - (u.BoughtMonth == DateTime.Now.ToString("yyyyMM", CultureInfo.InvariantCulture) ? u.BoughtInMonth : 0));
		}

		// The balances after a payment (csBuyCoin2.parsingReceiveDataAndSend), with the owned items and packages.
		Dictionary<string, object> PaymentState(User u)
		{
			var d = UserState(u);
			d["paypossible"] = u.PayPossible;
			d["my_as_point"] = 0;
			d["free_as_point"] = u.AsPoint;
			d["package_item_list"] = PackageList(u);
			return d;
		}

		static List<object> PackageList(User u)
		{
			var list = new List<object>();
			foreach (KeyValuePair<string, int> p in u.Packages)
				list.Add(new Dictionary<string, object> { { "coin_id", p.Key }, { "cnt", p.Value } });
			return list;
		}

		// A store order reported by the game: org_data (the receipt), enc_data (its signature), payment_id (the order id),
		// item_id (coin_id), coin, price, market. The coins are those of the coin row, added once per order.
		object ChargeCoin(Request r)
		{
			User u = r.User;
			if (string.IsNullOrEmpty(u.Age)) return Fail(400, "age not set");
			if (!Sold(r)) return Fail(400, "no receipt");
			Dictionary<string, string> coin;
			if (!Table("t_coins", "coin_id").TryGetValue(r["item_id"], out coin)) return Fail(400, "unknown coin " + r["item_id"]);
			if (Credited(r["payment_id"]) || !u.ChargedOrders.Add(r["payment_id"])) return Fail(400, "order already charged");
			int cnt = Int(coin["cnt"]);
			if (coin.GetValueOrDefault("type") == "P")
				u.Packages[coin["coin_id"]] = u.Packages.GetValueOrDefault(coin["coin_id"]) + 1;
			u.Coin += cnt;
			Record(u, cnt, 365);
			string month = DateTime.Now.ToString("yyyyMM", CultureInfo.InvariantCulture);
			u.BoughtInMonth = (u.BoughtMonth == month ? u.BoughtInMonth : 0) + cnt;
			u.BoughtMonth = month;
			u.LastPurchaseDate = Date(DateTime.Now);
			var d = PaymentState(u);
			d["market"] = r["market"];
			d["payment_id"] = r["payment_id"];
			d["idx"] = u.ChargedOrders.Count.ToString();
			d["price"] = coin["price"];
			return d;
		}

		// A receipt the billing stand-in sold: the order id (payment_id), the receipt (org_data) and its signature (enc_data).
		static bool Sold(Request r)
		{
			return Prime31.GoogleIAB.IsSold(r["payment_id"], r["org_data"], r["enc_data"]);
		}

		// An order credited already, to any user.
		bool Credited(string orderId)
		{
			foreach (User u in Users.Values)
				if (u.ChargedOrders.Contains(orderId)) return true;
			return false;
		}

		// A non-consumable (scenario set) order, reported first or in a restore (restore=Y): an order is credited once.
		object NonConsumableBuy(Request r)
		{
			User u = r.User;
			if (string.IsNullOrEmpty(u.Age)) return Fail(400, "age not set");
			if (!Sold(r)) return Fail(400, "no receipt");
			Dictionary<string, string> coin;
			if (!Table("t_coins", "coin_id").TryGetValue(r["item_id"], out coin)) return Fail(400, "unknown coin " + r["item_id"]);
			// A restore of an order credited to this user already gives nothing new: it lists the sets owned.
			bool again = r["restore"] == "Y" && u.ChargedOrders.Contains(r["payment_id"]);
			if (!again && Credited(r["payment_id"])) return Fail(400, "order already charged");
			u.ChargedOrders.Add(r["payment_id"]);
			if (!u.OwnedSets.Contains(coin["coin_id"])) u.OwnedSets.Add(coin["coin_id"]);
			var ids = new List<object>();
			foreach (string id in u.OwnedSets) ids.Add(new Dictionary<string, object> { { "item_id", id } });
			var d = PaymentState(u);
			d["scenario_set_item_ids_cnt"] = ids.Count;
			d["scenario_set_item_ids"] = ids;
			d["market"] = r["market"];
			d["payment_id"] = r["payment_id"];
			d["idx"] = u.ChargedOrders.Count.ToString();
			d["price"] = coin["price"];
			return d;
		}

		object CoinRecord(Request r)
		{
			User u = r.User;
			var d = new Dictionary<string, object>();
			d["current_user_coin"] = u.Coin + u.FreeCoin;
			d["coin_record_cnt"] = u.CoinRecord.Count;
			d["total_coin_record_cnt"] = u.CoinRecord.Count;
			d["coin_record"] = u.CoinRecord;
			return d;
		}

		// The free coins and when they expire (removedate: unix seconds): the records of coins added for free (kept
		// FreeCoinDays) that have not expired yet.
		object TicketExpiration(Request r)
		{
			var list = new List<object>();
			foreach (Dictionary<string, object> rec in r.User.CoinRecord)
			{
				DateTime until = DateTime.Parse((string)rec["deletedate"], CultureInfo.InvariantCulture);
				if ((int)rec["coin"] > 0 && until > DateTime.Now && until < DateTime.Now.AddDays(FreeCoinDays + 1))
					list.Add(new Dictionary<string, object> { { "coin", rec["coin"] }, { "removedate", new DateTimeOffset(until).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture) } });
			}
			return new Dictionary<string, object> { { "TicketExpirationDate_list_cnt", list.Count }, { "TicketExpirationDate_list", list } };
		}

		// The coin packs (t_coins) and the items on sale (t_items, within their sale dates).
		object CoinAndItemList(Request r)
		{
			var coins = new List<object>();
			int sort = 0;
			foreach (Dictionary<string, string> c in Table("t_coins", "coin_id").Values)
			{
				if (c.GetValueOrDefault("state") != "R" || c.GetValueOrDefault("view") == "N") continue;
				coins.Add(new Dictionary<string, object>
				{
					{ "coin_id", c["coin_id"] }, { "name", c.GetValueOrDefault("name", "") }, { "price", c.GetValueOrDefault("price", "0") },
					{ "contents", c.GetValueOrDefault("contents", "") }, { "sort", ++sort }, { "payment_id", c.GetValueOrDefault("a_payment_id", "") },
					{ "discount_flag", c.GetValueOrDefault("price_discount", "0") != "0" ? "Y" : "N" }, { "cnt", Int(c.GetValueOrDefault("cnt")) },
					{ "type", c.GetValueOrDefault("type", "") }, { "identity", c.GetValueOrDefault("identity", "") },
					{ "thumbnail", c.GetValueOrDefault("thumbnail", "") }, { "buying_limits", c.GetValueOrDefault("buying_limits", "0") },
				});
			}
			var items = new List<object>();
			foreach (Dictionary<string, string> it in OnSale().Values)
			{
				items.Add(new Dictionary<string, object>
				{
					{ "sale_id", it["sale_id"] }, { "item_id", it.GetValueOrDefault("item_id", "") }, { "kind", it.GetValueOrDefault("kind", "") },
					{ "category", it.GetValueOrDefault("category", "") }, { "name", it.GetValueOrDefault("name", "") }, { "contents", it.GetValueOrDefault("contents", "") },
					{ "cnt", Int(it.GetValueOrDefault("cnt")) }, { "thumbnail", it.GetValueOrDefault("thumbnail", "") }, { "coin", Int(it.GetValueOrDefault("coin")) },
					{ "discount_flag", "N" }, { "item_status", "" }, { "identity", it.GetValueOrDefault("identity", "") },
				});
			}
			// MONEY's item tab sells its coin sets (t_coins type N) instead, each under its coin_id at its yen price.
			if (Edition == "MONEY")
			{
				items.Clear();
				foreach (Dictionary<string, string> c in Table("t_coins", "coin_id").Values)
					if (c.GetValueOrDefault("state") == "R" && c.GetValueOrDefault("type") == "N")
						items.Add(new Dictionary<string, object>
						{
							{ "coin_id", c["coin_id"] }, { "name", c.GetValueOrDefault("name", "") }, { "contents", c.GetValueOrDefault("contents", "") },
							{ "cnt", Int(c.GetValueOrDefault("cnt")) }, { "thumbnail", c.GetValueOrDefault("thumbnail", "") }, { "coin", Int(c.GetValueOrDefault("price")) },
							{ "discount_flag", "N" }, { "item_status", "" }, { "identity", c.GetValueOrDefault("identity", "") },
						});
			}
			var d = new Dictionary<string, object>();
			d["coin_cnt"] = coins.Count;
			d["coin_list"] = coins;
			d["items_cnt"] = items.Count;
			d["items"] = items;
			return d;
		}

		Dictionary<string, Dictionary<string, string>> OnSale()
		{
			var sale = new Dictionary<string, Dictionary<string, string>>();
			string now = Now();
			foreach (KeyValuePair<string, Dictionary<string, string>> it in Table("t_items", "sale_id"))
			{
				string from = it.Value.GetValueOrDefault("sale_startdate", ""), to = it.Value.GetValueOrDefault("sale_enddate", "");
				if (it.Value.GetValueOrDefault("state") != "R") continue;
				if ((from.Length > 0 && string.CompareOrdinal(now, from) < 0) || (to.Length > 0 && string.CompareOrdinal(now, to) > 0)) continue;
				sale[it.Key] = it.Value;
			}
			return sale;
		}

		// sale_id, item_id, cnt: the price (coin x cnt) is taken from the free coins first, then the bought ones;
		// the item count goes up by the row's cnt x cnt (the HP item refills HP instead, and is refused at full HP).
		object BuyItem(Request r)
		{
			User u = r.User;
			Dictionary<string, string> it;
			if (!OnSale().TryGetValue(r["sale_id"], out it) || it.GetValueOrDefault("item_id") != r["item_id"]) return Fail(400, "item not on sale");
			int n = Math.Max(1, Int(r["cnt"]));
			// The HP item (t_keyitems hp_item_sale_id) fills HP up to max_hp instead of being kept.
			Dictionary<string, Dictionary<string, string>> keys = Table("t_keyitems", "key");
			bool hp = keys.ContainsKey("hp_item_sale_id") && keys["hp_item_sale_id"]["value"] == it["sale_id"];
			if (hp && u.Hp >= Int(keys["max_hp"]["value"])) return Fail(400, "Your HP is already full.");
			if (!Spend(u, Int(it.GetValueOrDefault("coin")) * n)) return Fail(400, "You do not have enough coins.");
			string itemId = it["item_id"];
			if (hp) u.Hp = Math.Max(u.Hp, Int(keys["max_hp"]["value"]));
			else u.Items[itemId] = u.Items.GetValueOrDefault(itemId) + Int(it.GetValueOrDefault("cnt", "1")) * n;
			var d = PaymentState(u);
			d["paid_message"] = "";
			return d;
		}

		// The item of the sale (t_items sale_id) that a t_keyitems key names: the magnifier (sale_rupe), the doubt part's hint
		// (doubtpart_hint_sale_id); empty when none is named.
		string KeyItem(string key)
		{
			Dictionary<string, string> sale;
			Dictionary<string, Dictionary<string, string>> keys = Table("t_keyitems", "key");
			return keys.ContainsKey(key) && Table("t_items", "sale_id").TryGetValue(keys[key]["value"], out sale) ? sale.GetValueOrDefault("item_id", "") : "";
		}

		// social_type: a share gives one HP, once per kind of share; a review (R) gives none.
		object ShareCharge(Request r)
		{
			User u = r.User;
			if (u.SharedTypes.Add(r["social_type"]) && r["social_type"] != "R") u.Hp += 1;
			var d = new Dictionary<string, object>();
			HpState(u, d);
			return d;
		}

		// serialcode: a known code adds its free coins, once per user; any other is refused.
		object TrySerialCode(Request r)
		{
			User u = r.User;
			int coins;
			string code = r["serialcode"];
			if (!SerialCodes.TryGetValue(code, out coins)) return Fail(400, "This serial code is not valid.");
			if (!u.UsedSerialCodes.Add(code)) return Fail(400, "This serial code has already been used.");
			u.FreeCoin += coins;
			Record(u, coins, FreeCoinDays);
			return PaymentState(u);
		}

		// A rewarded video watched: one stardust ticket, up to MovieViewLimit times a day.
		object MovieReward(Request r)
		{
			User u = r.User;
			if (MoviesLeft(u) <= 0) return Fail(400, "no more videos today");
			u.MovieViews++;
			u.Ticket += 1;
			var d = UserState(u);
			d["added_reward_item_cnt"] = 1;
			d["moviereward_view_limit"] = MoviesLeft(u);
			return d;
		}

		// The rewarded videos the user may still watch today: the count starts again each day.
		static int MoviesLeft(User u)
		{
			string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			if (u.MovieDay != today) { u.MovieDay = today; u.MovieViews = 0; }
			return MovieViewLimit - u.MovieViews;
		}

		// The gacha prizes of one gacha (data/server/t_gacha.xml), in their draw order.
		List<Dictionary<string, string>> Prizes(string gacha)
		{
			var list = new List<Dictionary<string, string>>();
			string path = Path.Combine(DataDir, "server", "t_gacha.xml");
			if (File.Exists(path))
				foreach (XElement row in XDocument.Load(path).Root.Elements("row"))
					if ((string)row.Element("gacha") == gacha)
						list.Add(new Dictionary<string, string> { { "item_id", (string)row.Element("item_id") }, { "name", (string)row.Element("name") }, { "cnt", (string)row.Element("cnt") } });
			return list;
		}

		// One prize given: stardust tickets, free coins, points (as_point) or an item.
		void Give(User u, Dictionary<string, string> prize)
		{
			int cnt = Int(prize["cnt"]);
			if (prize["item_id"] == "stardust") u.Ticket += cnt;
			else if (prize["item_id"] == "free_coin") { u.FreeCoin += cnt; Record(u, cnt, FreeCoinDays); }
			else if (prize["item_id"] == "as_point") u.AsPoint += cnt;
			else u.Items[prize["item_id"]] = u.Items.GetValueOrDefault(prize["item_id"]) + cnt;
		}

		// How many of a prize the user holds.
		static int Held(User u, string item)
		{
			return item == "free_coin" ? u.FreeCoin : item == "as_point" ? u.AsPoint : u.Items.GetValueOrDefault(item);
		}

		// The draws' prizes as the gacha popups show them: one name and its count, or the names with their counts.
		static void Drawn(Dictionary<string, object> d, List<Dictionary<string, string>> drawn)
		{
			var totals = new List<KeyValuePair<string, int>>();
			foreach (Dictionary<string, string> p in drawn)
			{
				int i = totals.FindIndex(t => t.Key == p["name"]);
				if (i < 0) totals.Add(new KeyValuePair<string, int>(p["name"], Int(p["cnt"])));
				else totals[i] = new KeyValuePair<string, int>(p["name"], totals[i].Value + Int(p["cnt"]));
			}
			if (totals.Count == 1) { d["get_item_name"] = totals[0].Key; d["get_item_cnt"] = totals[0].Value; return; }
			d["get_item_name"] = string.Join(" / ", totals.ConvertAll(t => t.Value > 1 ? t.Key + " x" + t.Value : t.Key));
			d["get_item_cnt"] = 1;
		}

		// The daily login draw: once a day.
		object LoginGacha(Request r)
		{
			User u = r.User;
			string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			if (u.LoginGachaDay == today) return Fail(400, "The login gacha has been drawn today.");
			List<Dictionary<string, string>> prizes = Prizes("L");
			if (prizes.Count == 0) return Fail(400, "no prizes");
			Dictionary<string, string> prize = prizes[u.LoginDraws % prizes.Count];
			u.LoginGachaDay = today;
			u.LoginDraws++;
			Give(u, prize);
			var d = UserState(u);
			Drawn(d, new List<Dictionary<string, string>> { prize });
			return d;
		}

		// cnt (1 or 10) stardust draws, one stardust ticket each; too few tickets are refused.
		object StardustGacha(Request r)
		{
			User u = r.User;
			int cnt = Int(r["cnt"]);
			if (cnt != 1 && cnt != 10) return Fail(400, "unknown draw count");
			if (u.Ticket < cnt) return Fail(400, "Not enough stardust tickets.");
			List<Dictionary<string, string>> prizes = Prizes("S");
			if (prizes.Count == 0) return Fail(400, "no prizes");
			u.Ticket -= cnt;
			var drawn = new List<Dictionary<string, string>>();
			for (int i = 0; i < cnt; i++)
			{
				Dictionary<string, string> prize = prizes[u.StardustDraws++ % prizes.Count];
				Give(u, prize);
				drawn.Add(prize);
			}
			var d = UserState(u);
			Drawn(d, drawn);
			return d;
		}

		// Whether a gacha mission (t_gacha_mission) is cleared, by its mission_type and mission_detail (a count).
		static bool Cleared(User u, Dictionary<string, string> m)
		{
			int need = Math.Max(1, Int(m.GetValueOrDefault("mission_detail")));
			switch (m.GetValueOrDefault("mission_type"))
			{
				case "3": return u.EndedTutorials.Count >= need;		// TutorialCompleted
				case "8": return u.SharedTypes.Count - (u.SharedTypes.Contains("R") ? 1 : 0) >= need;	// SNSShare, a review not counted
				case "9": return u.SharedTypes.Contains("R");			// Review
				case "11": return u.StardustDraws >= need;				// PopSPayStar
				case "12": return u.LoginDraws >= need;					// PopLoginStar
			}
			return false;
		}

		Dictionary<string, Dictionary<string, string>> GachaMissions()
		{
			return Table("t_gacha_mission", "mission_id");
		}

		// mission_list: every mission with its clear and received flags.
		object GachaMissionList(Request r)
		{
			User u = r.User;
			var list = new List<object>();
			foreach (Dictionary<string, string> m in GachaMissions().Values)
			{
				var row = new Dictionary<string, object>();
				foreach (string f in new[] { "mission_id", "title", "content", "status", "mission_type", "mission_detail", "reward_cnt", "sort" })
					row[f] = m.GetValueOrDefault(f, "");
				row["clear_status"] = Cleared(u, m) ? "Y" : "N";
				row["is_received"] = u.ReceivedMissions.Contains(m["mission_id"]) ? "Y" : "N";
				list.Add(row);
			}
			return new Dictionary<string, object> { { "mission_list_cnt", list.Count }, { "mission_list", list } };
		}

		// mission_id: one id or several joined with ':'. Each cleared mission not yet received gives its reward_cnt
		// stardust tickets, once; a request with none of those is refused.
		object AddMissionReward(Request r)
		{
			User u = r.User;
			Dictionary<string, Dictionary<string, string>> missions = GachaMissions();
			int given = 0;
			foreach (string id in r["mission_id"].Split(':'))
			{
				Dictionary<string, string> m;
				if (!missions.TryGetValue(id, out m) || !Cleared(u, m) || !u.ReceivedMissions.Add(id)) continue;
				u.Ticket += Int(m.GetValueOrDefault("reward_cnt"));
				given++;
			}
			if (given == 0) return Fail(400, "No mission reward to receive.");
			return UserState(u);
		}

		// The gacha page's status: badge_gacha_mission_cnt (rewards waiting), and the missions cleared since the last
		// report (mission_cnt, mission [ { id, title } ]), each reported once.
		object MissionUserState(Request r)
		{
			User u = r.User;
			int waiting = 0;
			var news = new List<object>();
			foreach (Dictionary<string, string> m in GachaMissions().Values)
			{
				if (!Cleared(u, m)) continue;
				if (!u.ReceivedMissions.Contains(m["mission_id"])) waiting++;
				if (u.ReportedMissions.Add(m["mission_id"])) news.Add(new Dictionary<string, object> { { "id", m["mission_id"] }, { "title", m.GetValueOrDefault("title", "") } });
			}
			var d = UserState(u);
			d["badge_gacha_mission_cnt"] = waiting;
			d["mission_cnt"] = news.Count;
			d["mission"] = news;
			if (news.Count == 0) Prompt(u, d);
			return d;
		}

		// The share / review prompt (csShowSNSorReview) due: the first row of data/server/t_prompt.xml whose stage the user has
		// read and which was not named yet, named once (pop_id, pop_kind); none: both empty.
		void Prompt(User u, Dictionary<string, object> d)
		{
			d["pop_id"] = d["pop_kind"] = "";
			foreach (Dictionary<string, string> row in ServerRows("t_prompt.xml"))
				if (StageStatus(u, row["after_stage"]) == "read" && u.ShownPrompts.Add(row["after_stage"]))
				{
					d["pop_id"] = row["pop_id"];
					d["pop_kind"] = row["pop_kind"];
					return;
				}
		}

		// A map mission is cleared with its item (t_mission.require_item_id): every mission not cleared yet whose item the user
		// holds is cleared; with none of them the request is refused.
		object EndMission(Request r)
		{
			User u = r.User;
			int cleared = 0;
			foreach (Dictionary<string, string> m in Table("t_mission", "sce_stage_id").Values)
				if (u.Items.GetValueOrDefault(m.GetValueOrDefault("require_item_id", "")) > 0 && u.ClearedMapMissions.Add(m["sce_stage_id"]))
					cleared++;
			if (cleared == 0) return Fail(400, "No mission to clear.");
			return UserState(u);
		}
	
		// The edition's login bonus card (data/server/t_login_bonus.xml), by day.
		List<Dictionary<string, string>> LoginBonusCard()
		{
			var card = new List<Dictionary<string, string>>(Rows(Path.Combine(DataDir, "server", "t_login_bonus.xml"), "bonus_id").Values).FindAll(b => b.GetValueOrDefault("edition") == Edition);
			card.Sort((a, b) => Int(a["day"]).CompareTo(Int(b["day"])));
			return card;
		}

		// The first login of a day gives the next row of the login bonus card; null when today's bonus was given already.
		// The row, with the count of its item before and after.
		Dictionary<string, string> GiveLoginBonus(User u, out int before, out int after)
		{
			before = after = 0;
			string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			List<Dictionary<string, string>> card = LoginBonusCard();
			if (card.Count == 0 || u.LoginBonusDay == today) return null;
			Dictionary<string, string> row = card[u.LoginBonusDays % card.Count];
			u.LoginBonusDay = today;
			u.LoginBonusDays++;
			string item = row.GetValueOrDefault("item_id", "");
			before = Held(u, item);
			Give(u, new Dictionary<string, string> { { "item_id", item }, { "cnt", row.GetValueOrDefault("cnt", "0") } });
			after = Held(u, item);
			row["card_days"] = card.Count.ToString(CultureInfo.InvariantCulture);
			return row;
		}

		// DETECT's map state: the login bonus given with it (csStoryMapDetectMapPage shows it when loginbonus_bonus_id is set):
		// the day on the card, the days left, the text, whether the card is full, the item count before and after.
		void LoginBonus(User u, Dictionary<string, object> d)
		{
			int before, after;
			Dictionary<string, string> row = GiveLoginBonus(u, out before, out after);
			int days = row == null ? 0 : Int(row["card_days"]), day = row == null ? 0 : (u.LoginBonusDays - 1) % days + 1;
			d["loginbonus_bonus_id"] = row == null ? "" : row.GetValueOrDefault("bonus_id", "");
			d["loginbonus_daydiff"] = days - day;
			d["loginbonus_dayscount"] = day;
			d["loginbonus_content"] = row == null ? "" : row.GetValueOrDefault("content", "");
			d["loginbonus_thumbnail"] = row == null ? "" : row.GetValueOrDefault("thumbnail", "");
			d["loginbonus_complete"] = row != null && day == days ? "Y" : "N";
			d["loginbonus_itemscount"] = after;
			d["loginbonus_itemscount_before"] = before;
		}

		// SUMATORI's login bonus (csSumatoriLoginBonusChecker): the coins and points now, what was added (nothing when today's
		// bonus was given already) and what tomorrow's adds; its card gives points (item_id as_point).
		object FreeCoinAndAsPoint(Request r)
		{
			User u = r.User;
			int before, after;
			Dictionary<string, string> row = GiveLoginBonus(u, out before, out after);
			List<Dictionary<string, string>> card = LoginBonusCard();
			Dictionary<string, string> next = card.Count == 0 ? null : card[u.LoginBonusDays % card.Count];
			// The popup's fields are read as text (csSumatoriLoginBonusChecker.LoginBonusData).
			var d = PaymentState(u);
			d["coin"] = u.Coin.ToString(CultureInfo.InvariantCulture);
			d["free_coin"] = u.FreeCoin.ToString(CultureInfo.InvariantCulture);
			d["as_point"] = "0";
			d["free_as_point"] = u.AsPoint.ToString(CultureInfo.InvariantCulture);
			d["add_free_coin"] = (row != null && row["item_id"] == "free_coin" ? after - before : 0).ToString(CultureInfo.InvariantCulture);
			d["add_free_as_point"] = (row != null && row["item_id"] == "as_point" ? after - before : 0).ToString(CultureInfo.InvariantCulture);
			d["item_id"] = row != null && row["item_id"] != "free_coin" && row["item_id"] != "as_point" ? row["item_id"] : "";
			d["next_add_free_coin"] = next != null && next["item_id"] == "free_coin" ? next["cnt"] : "0";
			d["next_add_free_as_point"] = next != null && next["item_id"] == "as_point" ? next["cnt"] : "0";
			return d;
		}
	
		// One part of data/server/t_quest.xml (quests, works, series, items), in file order.
		List<Dictionary<string, string>> QuestTable(string part)
		{
			var rows = new List<Dictionary<string, string>>();
			string path = Path.Combine(DataDir, "server", "t_quest.xml");
			XElement table = File.Exists(path) ? XDocument.Load(path).Root.Element(part) : null;
			if (table == null) return rows;
			foreach (XElement row in table.Elements("row"))
			{
				var d = new Dictionary<string, string>();
				foreach (XElement f in row.Elements()) d[f.Name.LocalName] = f.Value;
				rows.Add(d);
			}
			return rows;
		}

		Dictionary<string, object> QuestItem(User u, Dictionary<string, string> item)
		{
			var d = new Dictionary<string, object>();
			foreach (string f in new[] { "item_id", "series_id", "quest_id", "item_no", "item_name", "item_detail", "item_rare" })
				d[f] = item.GetValueOrDefault(f, "");
			d["have_count"] = u.QuestItems.GetValueOrDefault(item["item_id"]).ToString(CultureInfo.InvariantCulture);
			return d;
		}

		// quest_list: each quest with its works, running (R, with its finish_date) or waiting (W); series_list: each series with
		// its items and how many of each the user has found.
		object QuestList(Request r)
		{
			User u = r.User;
			var quests = new List<object>();
			foreach (Dictionary<string, string> q in QuestTable("quests"))
			{
				bool running = u.RunningQuest == q["quest_id"];
				quests.Add(new Dictionary<string, object>
				{
					{ "quest_id", q["quest_id"] }, { "quest_title", q.GetValueOrDefault("quest_title", "") }, { "quest_bg", q.GetValueOrDefault("quest_bg", "") },
					{ "x", q.GetValueOrDefault("x", "0") }, { "y", q.GetValueOrDefault("y", "0") }, { "status", running ? "R" : "W" },
					{ "finish_date", running ? Now(u.QuestFinish) : "" },
					{ "works", QuestTable("works").FindAll(w => w["quest_id"] == q["quest_id"]).ConvertAll(w => (object)new Dictionary<string, object> {
						{ "name", w.GetValueOrDefault("work_name", "") }, { "work_level", Int(w.GetValueOrDefault("work_level", "1")) },
						{ "consumed_as_point", Int(w.GetValueOrDefault("consumed_as_point")) }, { "required_seconds", Int(w.GetValueOrDefault("required_seconds")) } }) },
				});
			}
			var series = new List<object>();
			List<Dictionary<string, string>> items = QuestTable("items");
			foreach (Dictionary<string, string> s in QuestTable("series"))
			{
				var list = new List<object>();
				foreach (Dictionary<string, string> it in items)
					if (it.GetValueOrDefault("series_id") == s["series_id"]) list.Add(QuestItem(u, it));
				series.Add(new Dictionary<string, object>
				{
					{ "series_id", s["series_id"] }, { "title", s.GetValueOrDefault("title", "") }, { "message", s.GetValueOrDefault("message", "") },
					{ "reward_sce_stage_id", s.GetValueOrDefault("reward_sce_stage_id", "") },
					{ "is_received_reward", u.ReceivedSeries.Contains(s["series_id"]) ? "Y" : "N" }, { "items", list },
				});
			}
			return new Dictionary<string, object> { { "quest_list", quests }, { "series_list", series } };
		}

		static string Now(DateTime t)
		{
			return t.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		// quest_id, work_level: one quest runs at a time; its work costs its points.
		object StartQuest(Request r)
		{
			User u = r.User;
			Dictionary<string, string> q = QuestTable("works").Find(x => x["quest_id"] == r["quest_id"] && x["work_level"] == r["work_level"]);
			if (q == null) return Fail(400, "Unknown quest.");
			if (u.RunningQuest.Length > 0) return Fail(400, "A quest is already under way.");
			int cost = Int(q.GetValueOrDefault("consumed_as_point"));
			if (u.AsPoint < cost) return Fail(400, "Not enough points.");
			u.AsPoint -= cost;
			u.RunningQuest = q["quest_id"];
			u.QuestFinish = DateTime.Now.AddSeconds(Int(q.GetValueOrDefault("required_seconds")));
			return PaymentState(u);
		}

		// quest_id (the running quest): ends it now for 10 points an hour left (an hour begun counts whole).
		object ShortenQuest(Request r)
		{
			User u = r.User;
			if (u.RunningQuest.Length == 0 || u.RunningQuest != r["quest_id"]) return Fail(400, "This quest is not under way.");
			int cost = 10 * (int)Math.Ceiling(Math.Max(0, (u.QuestFinish - DateTime.Now).TotalSeconds) / 3600);
			if (u.AsPoint < cost) return Fail(400, "Not enough points.");
			u.AsPoint -= cost;
			u.QuestFinish = DateTime.Now;
			return PaymentState(u);
		}

		// quest_id (the running quest, its time up): the item the quest finds (is_new_item the first time) and the series that
		// item completes, once.
		object EndQuest(Request r)
		{
			User u = r.User;
			if (u.RunningQuest.Length == 0 || u.RunningQuest != r["quest_id"]) return Fail(400, "This quest is not under way.");
			if (u.QuestFinish > DateTime.Now) return Fail(400, "This quest is still under way.");
			u.RunningQuest = "";
			List<Dictionary<string, string>> items = QuestTable("items");
			Dictionary<string, string> found = items.Find(x => x.GetValueOrDefault("quest_id") == r["quest_id"]);
			var d = new Dictionary<string, object>();
			if (found == null) return d;
			bool isNew = u.QuestItems.GetValueOrDefault(found["item_id"]) == 0;
			u.QuestItems[found["item_id"]] = u.QuestItems.GetValueOrDefault(found["item_id"]) + 1;
			d["get_item"] = QuestItem(u, found);
			d["is_new_item"] = isNew ? "Y" : "N";
			string series = found.GetValueOrDefault("series_id", "");
			bool complete = isNew && items.TrueForAll(x => x.GetValueOrDefault("series_id") != series || u.QuestItems.GetValueOrDefault(x["item_id"]) > 0);
			d["complete_series_id"] = complete ? series : "";
			return d;
		}

		// series_id: a series whose items were all found gives its story (reward_sce_stage_id), once: the story opens as its
		// points would open it (Commands.Story.cs).
		object ReceiveQuestReward(Request r)
		{
			User u = r.User;
			Dictionary<string, string> s = QuestTable("series").Find(x => x["series_id"] == r["series_id"]);
			if (s == null) return Fail(400, "Unknown series.");
			if (!QuestTable("items").TrueForAll(x => x.GetValueOrDefault("series_id") != s["series_id"] || u.QuestItems.GetValueOrDefault(x["item_id"]) > 0))
				return Fail(400, "The series is not complete.");
			if (!u.ReceivedSeries.Add(s["series_id"])) return Fail(400, "The reward has been received.");
			u.UnlockedAnother.Add(s.GetValueOrDefault("reward_sce_stage_id", ""));
			return new Dictionary<string, object> { { "reward_sce_stage_id", s.GetValueOrDefault("reward_sce_stage_id", "") } };
		}
	}
}
