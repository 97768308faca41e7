// Stand-in for the game's server: the API commands it answers, each from the request's fields and the user's state.
// The reply fields are those the game's callers read (csLoginPage, csGameManager.jsoParsingUserStatus/parsingCoin,
// ResourceFile, csTutorialManager, csNoticeController, Six.UserValuesManager).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public partial class User
	{
		public string Id;
		public string Uuid;
		public string RegistDate;
		public string Name = "";
		public string Age = "";
		public int Coin = 0;
		public int FreeCoin = 100;
		public int Ticket = 5;
		public int Hp = 5;
		public string HpFrom = "";
		public List<string> EndedTutorials = new List<string>();
		public Dictionary<string, int> Items = new Dictionary<string, int>();
		public Dictionary<string, string> Values = new Dictionary<string, string>();
	}

	public partial class Server
	{
		// The one resource archive: every file under data/documents/, unpacked by the game into its documents folder.
		public const string ArchiveName = "master";

		static readonly Dictionary<string, string> PromptShares = new Dictionary<string, string> { { "SP_TWIT", "T" }, { "SP_FACE", "F" }, { "SP_LINE", "L" }, { "RP_REVI", "R" } };

		void RegisterCommands()
		{
			_commands["/apiResource/lastVersion"] = r => LastVersion();
			_commands["/apiResource/lastFiles"] = LastFiles;
			_commands["/apiUser/loginWithoutId"] = LoginWithoutId;
			_commands["/apiMy/endTutorial"] = EndTutorial;
			// The user's state names the scene the player is on (Commands.Story.cs) with its titles, for jsoParsingSenarioDefaultInfo.
			_commands["/apiMy/getUserState"] = r => { var d = UserState(r.User); if (r.User.CurrentScene.Length > 0) SceneFields(d, r.User.CurrentScene); return d; };
			_commands["/apiMy/getUserHp"] = r => UserState(r.User);
			_commands["/apiMy/pushConnectUsers"] = r => Ok();
			_commands["/apiUser/setActiveLog"] = r => Ok();
			// A share or review from its prompt (its tracking call) counts for the gacha missions as the share popup's social_type does.
			_commands["/apiTracking/doTrack"] = r => { string kind; if (PromptShares.TryGetValue(r["track_id"], out kind)) r.User.SharedTypes.Add(kind); return Ok(); };
			_commands["/apiUserValues/getValueAll"] = r => new Dictionary<string, object> { { "values", Values(r.User) } };
			_commands["/apiUserValues/setValue"] = r => { r.User.Values[r["key"]] = r["value"]; return Ok(); };
			_commands["/apiNotice/getNotice"] = r => NoticePopups(r.User);
			RegisterMapCommands();
			RegisterStoryCommands();
			RegisterResultCommands();
			RegisterShopCommands();
			RegisterAccountCommands();
		}

		// Each area's commands, in a file of its own.
		partial void RegisterMapCommands();
		partial void RegisterStoryCommands();
		partial void RegisterResultCommands();
		partial void RegisterShopCommands();
		partial void RegisterAccountCommands();

		public static string Now()
		{
			return DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		static Dictionary<string, object> Ok()
		{
			return new Dictionary<string, object>();
		}

		// res_data: last_version_cnt, last_version [ { res_name, res_version, file_size } ]
		object LastVersion()
		{
			var file = new Dictionary<string, object>();
			file["res_name"] = ArchiveName;
			file["res_version"] = ArchiveVersion();
			file["file_size"] = Archive().Length;
			var d = new Dictionary<string, object>();
			d["last_version_cnt"] = 1;
			d["last_version"] = new List<object> { file };
			return d;
		}

		// res_data: files { <res_name>: { url } }, for each name of res_names (joined with ';')
		object LastFiles(Request r)
		{
			var files = new Dictionary<string, object>();
			foreach (string name in r["res_names"].Split(';'))
			{
				if (name != ArchiveName) return Fail(404, "unknown resource " + name);
				files[name] = new Dictionary<string, object> { { "url", "/files/" + name + ".zip" } };
			}
			return new Dictionary<string, object> { { "files", files } };
		}

		// The game keeps no user id between starts: it logs in by its device id (_uuid) each time,
		// and the server finds the user registered from that device (new_id N) or registers one (new_id Y).
		object LoginWithoutId(Request r)
		{
			User u = r.User;
			if (u == null && r["_uuid"].Length > 0)
				foreach (User known in Users.Values)
					if (known.Uuid == r["_uuid"]) u = known;
			bool isNew = u == null;
			if (isNew)
			{
				int n = Users.Count + 1001;
				while (Users.ContainsKey(n.ToString())) n++;
				u = NewUser(n.ToString(), r["_uuid"]);
			}
			var d = UserState(u);
			d["user_id"] = u.Id;
			d["new_id"] = isNew ? "Y" : "N";
			// A player who has read no scene to its end yet plays for the first time (the game clears it at a scene's end).
			d["unread_flag"] = u.EndedScenes.Count == 0 ? "Y" : "N";
			d["registdate"] = u.RegistDate;
			d["push_status"] = u.PushStatus;
			return d;
		}

		// A new user: the free coins it starts with are a lot of its coin record.
		User NewUser(string id, string uuid)
		{
			User u = new User { Id = id, Uuid = uuid, RegistDate = Now() };
			Record(u, u.FreeCoin, FreeCoinDays);
			return Users[id] = u;
		}

		// tutorial_master_ids: the ids finished on the device, joined with ':'; the reply gives all the user has ended.
		object EndTutorial(Request r)
		{
			foreach (string id in r["tutorial_master_ids"].Split(':'))
				if (id.Length > 0 && !r.User.EndedTutorials.Contains(id)) r.User.EndedTutorials.Add(id);
			return new Dictionary<string, object> { { "tutorial_master_ids", string.Join(":", r.User.EndedTutorials) } };
		}

		// Six.UserValuesManager's store: res_data.values is an object of key: value.
		static Dictionary<string, object> Values(User u)
		{
			var d = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> v in u.Values) d[v.Key] = v.Value;
			return d;
		}

		// The fields of csGameManager.jsoParsingUserStatus. The age (empty until set) keeps the game's age check before paying.
		Dictionary<string, object> UserState(User u)
		{
			var items = new List<object>();
			foreach (KeyValuePair<string, int> it in u.Items)
				items.Add(new Dictionary<string, object> { { "item_id", it.Key }, { "cnt", it.Value } });
			var d = new Dictionary<string, object>();
			d["my_coin"] = u.Coin;
			d["free_coin"] = u.FreeCoin;
			d["free_coin_expire_date"] = "";
			// The points that open another stories (User.AsPoint, Commands.Story.cs): none paid, the rest free.
			d["my_as_point"] = 0;
			d["free_as_point"] = u.AsPoint;
			HpState(u, d);
			d["stardust_ticket"] = u.Ticket;
			// The detect editions' magnifiers (Commands.Result.cs): the items t_keyitems' sale_rupe sells.
			d["rupe"] = u.Items.GetValueOrDefault(KeyItem("sale_rupe"));
			// Whether the user has entered a name (UserInfo.RegistName: Y / N).
			d["regist_name"] = u.Name.Length > 0 ? "Y" : "N";
			d["first_name"] = u.FirstName;
			d["last_name"] = u.LastName;
			d["paypossible"] = u.PayPossible;
			d["favo_char_no"] = u.FavoCharNo;
			d["age"] = u.Age;
			d["last_purchase_date"] = u.LastPurchaseDate;
			d["can_billing_coin"] = CanBillingCoin(u);
			d["unread_notice_cnt"] = UnreadNotices(u);
			d["item_list"] = items;
			return d;
		}

		// HP comes back one every hp_intarval_sec (t_keyitems) up to max_hp, counted from when it fell below max_hp (User.HpFrom):
		// hp, and when the next one (ticket_update_time) and the last one (ticket_update_max_time) come back; none when full.
		void HpState(User u, Dictionary<string, object> d)
		{
			Dictionary<string, Dictionary<string, string>> keys = Table("t_keyitems", "key");
			int max = Int(keys["max_hp"]["value"]), sec = Int(keys["hp_intarval_sec"]["value"]);
			DateTime from;
			if (u.Hp >= max || !DateTime.TryParseExact(u.HpFrom, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out from)) from = DateTime.Now;
			int back = Math.Max(0, Math.Min(max - u.Hp, (int)((DateTime.Now - from).TotalSeconds / sec)));
			u.Hp += back;
			from = from.AddSeconds(back * sec);
			bool full = u.Hp >= max;
			u.HpFrom = full ? "" : Now(from);
			d["hp"] = u.Hp;
			d["ticket_update_time"] = full ? "" : Now(from.AddSeconds(sec));
			d["ticket_update_max_time"] = full ? "" : Now(from.AddSeconds(sec * (max - u.Hp)));
		}

		byte[] _archive;
		string _archiveVersion;

		string DocumentsDir { get { return Path.Combine(DataDir, "documents"); } }

		// A zip (in memory, built once) of the files under data/documents/, entry paths relative to it.
		byte[] Archive()
		{
			if (_archive != null) return _archive;
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (string rel in DocumentFiles())
				{
					ZipArchiveEntry e = zip.CreateEntry(rel);
					using (Stream s = e.Open())
					{
						byte[] b = File.ReadAllBytes(Path.Combine(DocumentsDir, rel));
						s.Write(b, 0, b.Length);
					}
				}
			}
			return _archive = ms.ToArray();
		}

		// The version follows the content, so changed data is downloaded again.
		string ArchiveVersion()
		{
			if (_archiveVersion != null) return _archiveVersion;
			using (SHA1 sha = SHA1.Create())
			{
				MemoryStream all = new MemoryStream();
				foreach (string rel in DocumentFiles())
				{
					byte[] name = Encoding.UTF8.GetBytes(rel + "\n");
					all.Write(name, 0, name.Length);
					byte[] b = File.ReadAllBytes(Path.Combine(DocumentsDir, rel));
					all.Write(b, 0, b.Length);
				}
				return _archiveVersion = BitConverter.ToString(sha.ComputeHash(all.ToArray()), 0, 4).Replace("-", "").ToLowerInvariant();
			}
		}

		List<string> DocumentFiles()
		{
			var list = new List<string>();
			if (!Directory.Exists(DocumentsDir)) return list;
			foreach (string f in Directory.GetFiles(DocumentsDir, "*", SearchOption.AllDirectories))
				list.Add(Path.GetRelativePath(DocumentsDir, f).Replace('\\', '/'));
			list.Sort(StringComparer.Ordinal);
			return list;
		}
	}
}
