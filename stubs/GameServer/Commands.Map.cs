// Stand-in for the game's server: the THIEF map's commands (the cover-flow map, the side stories, the stages of a season).
// The reply fields are those csStoryMapThiefViaCoverFlowPage, csSceStageParser, csSceSeasonParser, csStoryMapThiefSideStoryPage
// and csStoryMapThiefSelectLastPopup read. Stages, seasons and side stories come from data/documents/XML
// (t_sce_stage, t_sce_season, t_sce_master, t_ss_master, t_items); their state from the user's progress:
// - a main stage is "read" once finished, "reading" once started, otherwise "unlock" when it is the first of its
//   season or the one before it is read, else "locked"; its coins are the season's price until the stage is bought;
// - a season is "unlock" when public;
// - a side story is locked until the user holds its t_ss_master item (none named: open), at that item's coins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GameServer
{
	public partial class User
	{
		// sce_stage_id -> "reading" / "read"; stages without an entry follow the lock rule.
		public Dictionary<string, string> StageStates = new Dictionary<string, string>();
		// sce_stage_id -> the scene the user is on in that stage (sce_master_id).
		public Dictionary<string, string> StageScenes = new Dictionary<string, string>();
		// stages paid for with coins
		public HashSet<string> PurchasedStages = new HashSet<string>();
		// side stories read
		public HashSet<string> ReadSideStories = new HashSet<string>();
	}

	public partial class Server
	{
		partial void RegisterMapCommands()
		{
			_commands["/apiMy/getMapUserState"] = r => MapUserState(r.User);
			_commands["/apiMy/getSeasonStageState"] = r => new Dictionary<string, object> { { "stage_list_cnt", MapStageList(r.User, r["season_id"]).Count }, { "stage_list", MapStageList(r.User, r["season_id"]) } };
			_commands["/apiSideStory/getSideStoryState"] = SideStoryState;
			RegisterOtherMapCommands();
		}

		// The other editions' map commands (Commands.Map2.cs).
		partial void RegisterOtherMapCommands();

		// The rows of a master table (data/documents/XML/<name>.zxt), one dictionary a row, in file order.
		public List<Dictionary<string, string>> MapTable(string name)
		{
			var rows = new List<Dictionary<string, string>>();
			string path = Path.Combine(DocumentsDir, "XML", name + ".zxt");
			if (!File.Exists(path)) return rows;
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			foreach (XmlNode row in doc.DocumentElement.ChildNodes)
			{
				if (row.NodeType != XmlNodeType.Element) continue;
				var d = new Dictionary<string, string>();
				foreach (XmlNode col in row.ChildNodes)
					if (col.NodeType == XmlNodeType.Element) d[col.Name] = col.InnerText;
				rows.Add(d);
			}
			return rows;
		}

		static string MapCol(Dictionary<string, string> row, string key)
		{
			string v;
			return row.TryGetValue(key, out v) ? v : "";
		}

		static bool MapIsPublic(Dictionary<string, string> row)
		{
			return !row.ContainsKey("public") || row["public"] == "Y";
		}

		// The public stages of a page group ("M" main, "S" side), by sort.
		List<Dictionary<string, string>> MapStages(string pageGroup)
		{
			var list = MapTable("t_sce_stage").FindAll(s => MapCol(s, "page_group") == pageGroup && MapIsPublic(s));
			list.Sort((a, b) => MapInt(MapCol(a, "sort")).CompareTo(MapInt(MapCol(b, "sort"))));
			return list;
		}

		static int MapInt(string s)
		{
			int n;
			return int.TryParse(s, out n) ? n : 0;
		}

		Dictionary<string, string> MapSeason(string seasonId)
		{
			return MapTable("t_sce_season").Find(s => MapCol(s, "sce_season_id") == seasonId);
		}

		// The first scene of a stage (t_sce_master, by idx).
		string MapFirstScene(string stageId)
		{
			var scenes = MapTable("t_sce_master").FindAll(s => MapCol(s, "sce_stage_id") == stageId);
			scenes.Sort((a, b) => MapInt(MapCol(a, "idx")).CompareTo(MapInt(MapCol(b, "idx"))));
			return scenes.Count > 0 ? MapCol(scenes[0], "sce_master_id") : "";
		}

		public string StageStatus(User u, string stageId)
		{
			string state;
			if (u.StageStates.TryGetValue(stageId, out state)) return state;
			List<Dictionary<string, string>> season = MapStages("M").FindAll(s => MapCol(s, "sce_stage_id").Substring(0, 2) == stageId.Substring(0, 2));
			int i = season.FindIndex(s => MapCol(s, "sce_stage_id") == stageId);
			if (i <= 0) return "unlock";
			return StageStatus(u, MapCol(season[i - 1], "sce_stage_id")) == "read" ? "unlock" : "locked";
		}

		// Coins a stage costs: its season's price until bought.
		public int StageCoin(User u, string stageId)
		{
			Dictionary<string, string> season = MapSeason(stageId.Substring(0, 2));
			return u.PurchasedStages.Contains(stageId) || season == null ? 0 : MapInt(MapCol(season, "price"));
		}

		// stage_list entries (csSceStageParser.getThiefSeasonMainStageList), of one season or all ("").
		List<object> MapStageList(User u, string seasonId)
		{
			var list = new List<object>();
			foreach (Dictionary<string, string> s in MapStages("M"))
			{
				string id = MapCol(s, "sce_stage_id");
				if (seasonId.Length > 0 && !id.StartsWith(seasonId)) continue;
				string status = StageStatus(u, id);
				string scene;
				if (!u.StageScenes.TryGetValue(id, out scene)) scene = MapFirstScene(id);
				var d = new Dictionary<string, object>();
				d["sce_stage_id"] = id;
				d["sce_master_id"] = scene;
				d["stage_status"] = status;
				d["ed_type"] = "";
				d["next_type"] = "";
				d["consumed_coin"] = StageCoin(u, id);
				d["open_stage_id"] = "";
				d["is_purchased"] = u.PurchasedStages.Contains(id) ? "Y" : "N";
				d["play_count"] = status == "read" ? 1 : 0;
				d["liar_result"] = "";
				d["target_id"] = "";
				d["progress"] = status == "read" ? "1" : "0";
				list.Add(d);
			}
			return list;
		}

		// The stage the user goes on with: the first main stage, by sort, that is reading or open and not read.
		string MapFocusStage(User u)
		{
			foreach (Dictionary<string, string> s in MapStages("M"))
			{
				string id = MapCol(s, "sce_stage_id");
				Dictionary<string, string> season = MapSeason(id.Substring(0, 2));
				if (season != null && MapCol(season, "public") != "Y") continue;
				string status = StageStatus(u, id);
				if (status == "reading" || status == "unlock") return id;
			}
			return "";
		}

		// A THIEF play of a stage that costs coins pays them (Spend, Commands.Shop.cs): a season not bought yet is bought
		// whole, a locked side story's key item becomes the user's. Null when paid or free, a refusal when the coins are too few.
		public Reply PayForStage(User u, string stageId)
		{
			if (Edition != "THIEF" || stageId.Length < 2) return null;
			Dictionary<string, string> item = SideLocked(u, stageId) ? MapSideItem(stageId) : null;
			int price = item != null ? MapInt(MapCol(item, "coin")) : StageCoin(u, stageId);
			if (price <= 0) return null;
			if (!Spend(u, price)) return Fail(400, "You do not have enough coins.");
			if (item != null) u.Items[MapCol(item, "item_id")] = u.Items.GetValueOrDefault(MapCol(item, "item_id")) + 1;
			else
				foreach (Dictionary<string, string> s in MapStages("M"))
					if (MapCol(s, "sce_stage_id").StartsWith(stageId.Substring(0, 2))) u.PurchasedStages.Add(MapCol(s, "sce_stage_id"));
			return null;
		}

		// A side story's unlocking item (t_ss_master.item_id) and its coins (t_items.coin).
		Dictionary<string, string> MapSideItem(string stageId)
		{
			Dictionary<string, string> master = MapTable("t_ss_master").Find(m => MapCol(m, "sce_master_id") == stageId);
			string itemId = master == null ? "" : MapCol(master, "item_id");
			return itemId.Length == 0 ? null : MapTable("t_items").Find(i => MapCol(i, "item_id") == itemId);
		}

		public bool SideLocked(User u, string stageId)
		{
			Dictionary<string, string> item = MapSideItem(stageId);
			int held;
			return item != null && !(u.Items.TryGetValue(MapCol(item, "item_id"), out held) && held > 0);
		}

		// side_info entries (csSceStageParser.getThiefSeasonSideStageList / getThiefSideStageStatusList)
		List<object> MapSideInfo(User u)
		{
			var list = new List<object>();
			foreach (Dictionary<string, string> s in MapStages("S"))
			{
				string id = MapCol(s, "sce_stage_id");
				bool locked = SideLocked(u, id);
				Dictionary<string, string> item = MapSideItem(id);
				var d = new Dictionary<string, object>();
				d["sce_stage_id"] = id;
				d["lock_flag"] = locked ? "Y" : "N";
				d["unread_flag"] = u.ReadSideStories.Contains(id) ? "N" : "Y";
				d["side_new_flag"] = u.ReadSideStories.Contains(id) ? "N" : "Y";
				d["consumed_coin"] = (locked ? MapInt(MapCol(item, "coin")) : 0).ToString();
				list.Add(d);
			}
			return list;
		}

		// res_data of MyGetMapUserState: the user state (csGameManager.jsoParsingUserStatus) with the scene the user is on
		// (the first play goes straight into it), then the map (csStoryMapThiefViaCoverFlowPage.parsingThiefMapUserStatus).
		object MapUserState(User u)
		{
			Dictionary<string, object> d = UserState(u);
			string focus = MapFocusStage(u);
			if (focus.Length > 0)
			{
				string scene;
				if (!u.StageScenes.TryGetValue(focus, out scene)) scene = MapFirstScene(focus);
				d["sce_master_id"] = scene;
				d["consumed_hp"] = StageCoin(u, focus);
			}
			d["investigation_sce_id"] = "";
			d["investigation_time"] = "";
			d["focus_stage_id"] = focus;
			d["focus_ss_stage_id"] = "";

			List<object> stages = MapStageList(u, "");
			d["stage_list_cnt"] = stages.Count;
			d["stage_list"] = stages;

			List<object> sides = MapSideInfo(u);
			d["side_info_cnt"] = sides.Count;
			d["side_info"] = sides;

			var seasons = new List<object>();
			foreach (Dictionary<string, string> s in MapTable("t_sce_season"))
			{
				string id = MapCol(s, "sce_season_id");
				var mine = MapStages("M").FindAll(st => MapCol(st, "sce_stage_id").StartsWith(id));
				int read = mine.FindAll(st => StageStatus(u, MapCol(st, "sce_stage_id")) == "read").Count;
				var season = new Dictionary<string, object>();
				season["sce_season_id"] = id;
				season["season_state"] = MapCol(s, "public") == "Y" ? "unlock" : "locked";
				season["is_purchased"] = mine.Count > 0 && mine.TrueForAll(st => u.PurchasedStages.Contains(MapCol(st, "sce_stage_id"))) ? "Y" : "N";
				season["progress"] = mine.Count == 0 ? "0" : ((double)read / mine.Count).ToString(System.Globalization.CultureInfo.InvariantCulture);
				seasons.Add(season);
			}
			d["season_list_cnt"] = seasons.Count;
			d["season_list"] = seasons;

			// The pickup: the side stories not read yet.
			var pickup = new List<object>();
			var pickupInfo = new List<object>();
			foreach (Dictionary<string, object> side in sides)
				if ((string)side["unread_flag"] == "Y")
				{
					pickup.Add(new Dictionary<string, object> { { "sce_stage_id", side["sce_stage_id"] } });
					pickupInfo.Add(side);
				}
			d["pickup_side_cnt"] = pickup.Count;
			d["pickup_side"] = pickup;
			d["side_pickup_info_cnt"] = pickupInfo.Count;
			d["side_pickup_info"] = pickupInfo;
			d["new_sidestory_flag"] = pickup.Count > 0 ? "Y" : "N";
			// The rewarded videos left (Commands.Shop.cs).
			d["moviereward_view_limit"] = MoviesLeft(u);
			// The share / review prompt due (Commands.Shop.cs).
			if (Edition == "THIEF") Prompt(u, d);
			OtherMapUserState(u, d);
			return d;
		}

		// The other editions' fields of the same reply (Commands.Map2.cs).
		partial void OtherMapUserState(User u, Dictionary<string, object> d);

		// res_data of SSStoryState (csStoryMapThiefSideStoryPage): ss_list [ { sce_master_id, status, read_flag,
		// consumed_coin, is_purchased, cnt, investigation_time, investigation_progress } ], mission_flag, unread_notice_cnt.
		object SideStoryState(Request r)
		{
			User u = r.User;
			var list = new List<object>();
			foreach (Dictionary<string, string> s in MapStages("S"))
			{
				string id = MapCol(s, "sce_stage_id");
				bool locked = SideLocked(u, id);
				Dictionary<string, string> item = MapSideItem(id);
				bool read = u.ReadSideStories.Contains(id);
				var d = new Dictionary<string, object>();
				d["sce_master_id"] = id;
				d["status"] = locked ? "locked" : read ? "read" : "unlock";
				d["read_flag"] = read ? "Y" : "N";
				d["consumed_coin"] = locked ? MapInt(MapCol(item, "coin")) : 0;
				d["is_purchased"] = item != null && !locked ? "Y" : "N";
				d["cnt"] = read ? 0 : 1;
				d["investigation_time"] = "";
				d["investigation_progress"] = 0;
				list.Add(d);
			}
			return new Dictionary<string, object> { { "ss_list_cnt", list.Count }, { "ss_list", list }, { "mission_flag", "N" }, { "unread_notice_cnt", UnreadNotices(u) } };
		}
	}
}
