// Stand-in for the game's server: coins, purchases, the shop, free coins, coin history and ticket expiry.
// The reply fields are those the game's callers read (csBuyCoin2, csShopGem/csShopItem/csShopPage,
// csStoryMapThiefMission, csSharePopup, csSerialcodePopup, csNoCoinWithAddFreePopup, csGemHistoryPopup,
// csDetect2FreeCoinListPage). Prices and counts come from the master tables under data/documents/XML.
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
		public HashSet<string> UsedSerialCodes = new HashSet<string>();
		public HashSet<string> SharedTypes = new HashSet<string>();
		public int MovieViews;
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
		}

		// A master table's rows (plain XML: <table><row><field>value</field>...</row></table>), keyed by one field.
		Dictionary<string, Dictionary<string, string>> Table(string name, string key)
		{
			var rows = new Dictionary<string, Dictionary<string, string>>();
			string path = Path.Combine(DocumentsDir, "XML", name + ".zxt");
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

		void Record(User u, int coin, int days)
		{
			DateTime now = DateTime.Now;
			u.CoinRecord.Add(new Dictionary<string, object> { { "coin", coin }, { "registdate", Date(now) }, { "deletedate", Date(now.AddDays(days)) } });
		}

		// The balances after a payment (csBuyCoin2.parsingReceiveDataAndSend), with the owned items and packages.
		Dictionary<string, object> PaymentState(User u)
		{
			var d = UserState(u);
			d["paypossible"] = u.PayPossible;
			d["my_as_point"] = 0;
			d["free_as_point"] = 0;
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
			if (r["org_data"].Length == 0 || r["payment_id"].Length == 0) return Fail(400, "no receipt");
			Dictionary<string, string> coin;
			if (!Table("t_coins", "coin_id").TryGetValue(r["item_id"], out coin)) return Fail(400, "unknown coin " + r["item_id"]);
			if (!u.ChargedOrders.Add(r["payment_id"])) return Fail(400, "order already charged");
			int cnt = Int(coin["cnt"]);
			if (coin.GetValueOrDefault("type") == "P")
				u.Packages[coin["coin_id"]] = u.Packages.GetValueOrDefault(coin["coin_id"]) + 1;
			u.Coin += cnt;
			Record(u, cnt, 365);
			var d = PaymentState(u);
			d["market"] = r["market"];
			d["payment_id"] = r["payment_id"];
			d["idx"] = u.ChargedOrders.Count.ToString();
			d["price"] = coin["price"];
			return d;
		}

		// A non-consumable (scenario set) order; restore=Y re-reports one bought earlier: the set is owned once.
		object NonConsumableBuy(Request r)
		{
			User u = r.User;
			if (string.IsNullOrEmpty(u.Age)) return Fail(400, "age not set");
			if (r["org_data"].Length == 0) return Fail(400, "no receipt");
			Dictionary<string, string> coin;
			if (!Table("t_coins", "coin_id").TryGetValue(r["item_id"], out coin)) return Fail(400, "unknown coin " + r["item_id"]);
			if (r["restore"] != "Y") u.ChargedOrders.Add(r["payment_id"]);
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

		// The free coins and when they expire: the records of coins added for free (kept FreeCoinDays).
		object TicketExpiration(Request r)
		{
			var list = new List<object>();
			foreach (Dictionary<string, object> rec in r.User.CoinRecord)
				if ((int)rec["coin"] > 0 && DateTime.Parse((string)rec["deletedate"], CultureInfo.InvariantCulture) < DateTime.Now.AddDays(FreeCoinDays + 1))
					list.Add(new Dictionary<string, object> { { "coin", rec["coin"] }, { "removedate", rec["deletedate"] } });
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
		// the item count goes up by the row's cnt x cnt.
		object BuyItem(Request r)
		{
			User u = r.User;
			Dictionary<string, string> it;
			if (!OnSale().TryGetValue(r["sale_id"], out it) || it.GetValueOrDefault("item_id") != r["item_id"]) return Fail(400, "item not on sale");
			int n = Math.Max(1, Int(r["cnt"]));
			int price = Int(it.GetValueOrDefault("coin")) * n;
			if (u.Coin + u.FreeCoin < price) return Fail(400, "not enough coins");
			int fromFree = Math.Min(u.FreeCoin, price);
			u.FreeCoin -= fromFree;
			u.Coin -= price - fromFree;
			if (price > 0) u.CoinRecord.Add(new Dictionary<string, object> { { "coin", -price }, { "registdate", Date(DateTime.Now) }, { "deletedate", Date(DateTime.Now) } });
			string itemId = it["item_id"];
			u.Items[itemId] = u.Items.GetValueOrDefault(itemId) + Int(it.GetValueOrDefault("cnt", "1")) * n;
			var d = PaymentState(u);
			d["paid_message"] = "";
			return d;
		}

		// social_type: a share gives one HP, once per kind of share.
		object ShareCharge(Request r)
		{
			User u = r.User;
			if (u.SharedTypes.Add(r["social_type"])) u.Hp += 1;
			return new Dictionary<string, object> { { "hp", u.Hp }, { "ticket_update_time", "" }, { "ticket_update_max_time", "" } };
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

		// A rewarded video watched: one stardust ticket, up to MovieViewLimit times.
		object MovieReward(Request r)
		{
			User u = r.User;
			if (u.MovieViews >= MovieViewLimit) return Fail(400, "no more videos today");
			u.MovieViews++;
			u.Ticket += 1;
			var d = UserState(u);
			d["added_reward_item_cnt"] = 1;
			d["moviereward_view_limit"] = MovieViewLimit - u.MovieViews;
			return d;
		}
	}
}
