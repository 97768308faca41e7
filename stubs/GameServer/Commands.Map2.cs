// Stand-in for the game's server: the map commands of the DETECT2 and SUMATORI editions (the case files, their purchase,
// the info room) and the DETECT and MONEY fields of the map's user state. The files and their chapters come from data/server/t_file.xml and
// t_file_scenario.xml (the server's own tables), rows of the edition the server runs for; each user's progress and
// purchases are kept in the user's state. The reply fields are those csStoryMapDetect2MapPage, csSumatoriMapPage,
// csStoryBuyFilePopup, csStoryMapDetectMapDetailPage, csNetInfoCenterMain, csSumatoriAnotherStoryPopup and
// csStoryMapMoneyMapPageOneScreen read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace GameServer
{
	public partial class User
	{
		// Per file (stage id) and per chapter (scenario id): "U" unread, "R" reading, "Z" solved. Missing: "U".
		public Dictionary<string, string> FileStatus = new Dictionary<string, string>();
		public Dictionary<string, string> ScenarioStatus = new Dictionary<string, string>();
		public Dictionary<string, int> PlayCount = new Dictionary<string, int>();
		// Stage ids whose file / ending this user has bought or unlocked.
		public HashSet<string> BoughtFiles = new HashSet<string>();
		public HashSet<string> BoughtEndings = new HashSet<string>();
		public string BoughtFreeStageId = "";
	}

	public partial class Server
	{
		// The edition this server answers for: one server a game, as each edition has its own (the game's own setting).
		public static string Edition
		{
			get { string p = Environment.GetEnvironmentVariable("GAME_PROJECT"); return string.IsNullOrEmpty(p) ? "THIEF" : p; }
		}

		partial void RegisterOtherMapCommands()
		{
			_commands["/apiUser/getFileList"] = FileList;
			_commands["/apiShop/buyFileWithFreecoin"] = BuyFileWithFreeCoin;
			_commands["/apiScenario/unlockStageEnd"] = UnlockStageEnd;
			_commands["/apiInfoCenter/getInfoCenterMain"] = r => InfoCenterMain(r.User);
			_commands["/apiInfoCenter/getInfoCenter"] = r => InfoCenter(r.User);
			_commands["/apiScenario/getSceneList"] = SceneList;
		}

		public static string Status(Dictionary<string, string> statuses, string id)
		{
			string s;
			return statuses.TryGetValue(id, out s) ? s : "U";
		}

		// The edition's files, in table order.
		List<Dictionary<string, string>> Files()
		{
			return ServerRows("t_file.xml").FindAll(f => f["edition"] == Edition);
		}

		Dictionary<string, string> FileByStage(string stageId)
		{
			return Files().Find(f => f["sce_stage_id"] == stageId);
		}

		List<Dictionary<string, string>> Chapters(string stageId)
		{
			List<Dictionary<string, string>> list = ServerRows("t_file_scenario.xml").FindAll(s => s["edition"] == Edition && s["sce_stage_id"] == stageId);
			list.Sort((a, b) => int.Parse(a["sort"]).CompareTo(int.Parse(b["sort"])));
			return list;
		}

		// A file is locked until the file named in open_after is solved.
		public static bool FileLocked(User u, Dictionary<string, string> file)
		{
			return file["open_after"].Length > 0 && Status(u.FileStatus, file["open_after"]) != "Z";
		}

		public static bool FileBought(User u, Dictionary<string, string> file)
		{
			return file["coin_id"] == "-1" || u.BoughtFiles.Contains(file["sce_stage_id"]);
		}

		public static bool EndingBought(User u, Dictionary<string, string> file)
		{
			return file["end_coin_id"] == "-1" || u.BoughtEndings.Contains(file["sce_stage_id"]);
		}

		// A chapter opens when the chapter before it is solved and, for an ending ("end"), when the ending is bought or is the
		// one the liar selection gave (Commands.Result.cs) and so was played, while that choice stands (the fail page's way
		// back to the investigation takes it back); the chapter after the first of a file that is sold needs the file bought.
		// Endings (GG, BB) both follow the last chapter before them.
		public bool ChapterLocked(User u, Dictionary<string, string> file, List<Dictionary<string, string>> chapters, int index)
		{
			Dictionary<string, string> c = chapters[index];
			if (c["needs"] == "end" && !EndingBought(u, file) && !(u.ScenarioStatus.ContainsKey(c["sce_master_id"])
				&& u.LiarResults.ContainsKey(file["sce_stage_id"])) && ResultNextScene(u, file["sce_stage_id"]) != c["sce_master_id"]) return true;
			if (index > 0 && !FileBought(u, file)) return true;
			int before = index - 1;
			while (before >= 0 && c["needs"] == "end" && chapters[before]["needs"] == "end") before--;
			return before >= 0 && Status(u.ScenarioStatus, chapters[before]["sce_master_id"]) != "Z";
		}

		// A scene the player may not read: a chapter the file list shows locked, a sub story sold and not bought (one opened
		// neither with points nor at a message is read for its coins, PayForFile), a MONEY scene the map shows locked.
		public bool SceneLocked(User u, string scene)
		{
			if (Edition == "MONEY")
			{
				List<Dictionary<string, string>> scenes = MoneyScenes();
				int i = scenes.FindIndex(m => MapCol(m, "sce_master_id") == scene);
				return i >= 0 && !MoneySceneOpen(u, scenes, i);
			}
			Dictionary<string, string> file = FileByStage(StStageOf(scene));
			if (file == null) return false;
			if (file["page_group"] != "0" && !FileBought(u, file)) return true;
			List<Dictionary<string, string>> chapters = Chapters(file["sce_stage_id"]);
			int c = chapters.FindIndex(ch => ch["sce_master_id"] == scene);
			return c >= 0 && ChapterLocked(u, file, chapters, c);
		}

		// res_data: bought_free_stage_id, sale_end_time, notice_latest_idx, unread_notice_cnt, focus_stage_id and
		// file_list [ { the file's fields, scenario_list [ { sort, is_locked, type, sce_master_id, scene_sub_title, status } ] } ].
		object FileList(Request r)
		{
			User u = r.User;
			var list = new List<object>();
			foreach (Dictionary<string, string> file in Files())
			{
				string stageId = file["sce_stage_id"];
				List<Dictionary<string, string>> chapters = Chapters(stageId);
				var scenarios = new List<object>();
				string current = "";
				for (int i = 0; i < chapters.Count; i++)
				{
					Dictionary<string, string> c = chapters[i];
					string status = Status(u.ScenarioStatus, c["sce_master_id"]);
					if (current.Length == 0 && status != "Z" && c["needs"] != "end") current = c["sce_master_id"];
					scenarios.Add(new Dictionary<string, object>
					{
						{ "sort", c["sort"] }, { "is_locked", ChapterLocked(u, file, chapters, i) ? "1" : "0" }, { "type", c["type"] },
						{ "sce_master_id", c["sce_master_id"] }, { "scene_sub_title", c["scene_sub_title"] }, { "status", status },
					});
				}
				if (current.Length == 0 && chapters.Count > 0) current = chapters[0]["sce_master_id"];
				int plays;
				u.PlayCount.TryGetValue(stageId, out plays);
				var d = new Dictionary<string, object>();
				d["sce_stage_id"] = stageId;
				d["stage_title"] = file["stage_title"];
				d["thumbnail"] = file["thumbnail"];
				d["file_no"] = file["file_no"];
				// A file not out yet reads "C" (coming soon).
				d["status"] = file["is_public"] == "0" ? "C" : Status(u.FileStatus, stageId);
				d["price"] = file["price"];
				d["coin_id"] = FileBought(u, file) ? "-1" : file["coin_id"];
				d["end_price"] = file["end_price"];
				d["end_coin_id"] = EndingBought(u, file) ? "-1" : file["end_coin_id"];
				d["last_play_date"] = "";
				// A file whose chapter leads to a selection (Commands.Result.cs) goes on with it: liar, mindliar or quiz.
				d["next_type"] = ResultNextType(u, stageId);
				d["current_sce_matser_id"] = current;
				d["consumed_coin"] = FileCost(u, file).ToString();
				d["is_new"] = "0";
				d["is_locked"] = FileLocked(u, file) ? "1" : "0";
				d["is_public"] = file["is_public"];
				d["page_group"] = file["page_group"];
				d["play_count"] = plays.ToString();
				d["scenario_list"] = scenarios;
				list.Add(d);
			}
			var res = new Dictionary<string, object>();
			res["bought_free_stage_id"] = u.BoughtFreeStageId;
			res["sale_end_time"] = "";
			res["notice_latest_idx"] = Notices().ConvertAll(n => MapInt(n[0])).DefaultIfEmpty(0).Max();
			res["unread_notice_cnt"] = UnreadNotices(u).ToString();
			// The map comes back on the file the player played last.
			res["focus_stage_id"] = StStageOf(u.CurrentScene);
			res["file_list"] = list;
			return res;
		}

		// coin_id, cnt: buys the file (or its ending) sold under coin_id with cnt free tickets.
		// res_data: the user's coins and items (csGameManager.jsoParsingDirectItemCommonParameter), free_coin,
		// free_coin_expire_date, bought_free_stage_id.
		object BuyFileWithFreeCoin(Request r)
		{
			User u = r.User;
			int cnt;
			if (!int.TryParse(r["cnt"], out cnt) || cnt <= 0) return Fail(400, "bad cnt");
			Dictionary<string, string> file = Files().Find(f => f["coin_id"] == r["coin_id"] || f["end_coin_id"] == r["coin_id"]);
			if (file == null || r["coin_id"] == "-1") return Fail(404, "no file sold under coin " + r["coin_id"]);
			string stageId = file["sce_stage_id"];
			bool isEnding = file["end_coin_id"] == r["coin_id"];
			if (isEnding ? u.BoughtEndings.Contains(stageId) : u.BoughtFiles.Contains(stageId)) return Fail(400, "already bought");
			if (!Spend(u, cnt, true)) return Fail(400, "not enough free coins");
			if (isEnding) u.BoughtEndings.Add(stageId);
			else
			{
				u.BoughtFiles.Add(stageId);
				// The file bought with the user's first free ticket: its endings open free (unlockStageEnd).
				if (u.BoughtFreeStageId.Length == 0) u.BoughtFreeStageId = stageId;
			}
			Dictionary<string, object> d = UserState(u);
			d["bought_free_stage_id"] = u.BoughtFreeStageId;
			return d;
		}

		// sce_stage_id: opens both endings of the file bought with the free ticket. res_data: result "S", or "F" when the
		// file is not that one.
		object UnlockStageEnd(Request r)
		{
			User u = r.User;
			string stageId = r["sce_stage_id"];
			if (FileByStage(stageId) == null || stageId != u.BoughtFreeStageId)
				return new Dictionary<string, object> { { "result", "F" } };
			u.BoughtEndings.Add(stageId);
			return new Dictionary<string, object> { { "result", "S" } };
		}

		// The info room's front page: character_image, character_message (data/server/t_info_room.xml), is_as_new ("Y" while a
		// sub story is unread).
		object InfoCenterMain(User u)
		{
			bool unread = false;
			foreach (Dictionary<string, string> file in Files())
				if (file["page_group"] != "0" && !FileLocked(u, file) && Status(u.FileStatus, file["sce_stage_id"]) == "U") unread = true;
			Dictionary<string, string> room = ServerRows("t_info_room.xml").FirstOrDefault() ?? new Dictionary<string, string>();
			return new Dictionary<string, object> { { "character_image", MapCol(room, "character_image") }, { "character_message", MapCol(room, "character_message") }, { "is_as_new", unread ? "Y" : "N" } };
		}

		// The info room's sub stories (files outside the main group): infocerter_list [ { ... } ].
		object InfoCenter(User u)
		{
			var list = new List<object>();
			foreach (Dictionary<string, string> file in Files())
			{
				if (file["page_group"] == "0") continue;
				string stageId = file["sce_stage_id"];
				var d = new Dictionary<string, object>();
				d["sce_stage_id"] = stageId;
				d["stage_title"] = file["stage_title"];
				d["stage_sub_title"] = "";
				d["stage_title_label"] = "";
				d["contents"] = "";
				d["file_no"] = file["file_no"];
				d["thumbnail"] = file["thumbnail"];
				d["status"] = Status(u.FileStatus, stageId);
				d["price"] = file["price"];
				d["coin_id"] = FileBought(u, file) ? "-1" : file["coin_id"];
				d["next_type"] = "";
				d["consumed_as_point"] = FileCost(u, file).ToString();
				d["is_new"] = "0";
				// A sub story sold for money (the map sells it) stays locked here until bought.
				d["is_lock"] = FileLocked(u, file) || !FileBought(u, file) ? "1" : "0";
				d["as_type"] = file["page_group"];
				list.Add(d);
			}
			return new Dictionary<string, object> { { "infocerter_list", list } };
		}

		// DETECT's map (csStoryMapDetectMapPage): the detective's points and level (Commands.Story.cs), the login bonus (the
		// day's, once), and map_user_list, one entry a stage the user has begun (stages not listed read as unread; a new user
		// has none).
		partial void OtherMapUserState(User u, Dictionary<string, object> d)
		{
			if (Edition == "MONEY") MoneyMapUserState(u, d);
			if (Edition != "DETECT") return;
			d["pt"] = u.DetectPt;
			d["level"] = DetectLevel(u);
			// The login bonus of the day (Commands.Shop.cs).
			LoginBonus(u, d);
			var list = new List<object>();
			foreach (KeyValuePair<string, string> s in u.StageStates)
			{
				// A case read up to its selection has no ending yet (its play menu goes on with the selection); a wrong choice ends it bad.
				string next = DetectNextType(u, s.Key), end = s.Value != "read" || next != "" ? "" : u.LiarResults.GetValueOrDefault(s.Key) == "fail" ? "BB" : "GG";
				list.Add(new Dictionary<string, object>
				{
					{ "sce_stage_id", s.Key }, { "ed_type", end }, { "next_type", next }, { "consumed_hp", "1" },
					{ "consumed_suspect_hp", "1" }, { "initial_consumed_hp", "1" }, { "is_purchased", u.PurchasedStages.Contains(s.Key) ? "Y" : "N" },
					{ "good_end_clear", end == "GG" ? "Y" : "N" },
				});
			}
			d["map_user_list_cnt"] = list.Count;
			d["map_user_list"] = list;
		}

		// What a DETECT case goes on with (csStoryMapDetectMapPage): the liar selection once its story is read
		// (ResultNextType, Commands.Result.cs), the suspects once the user went back to the investigation from it.
		string DetectNextType(User u, string stageId)
		{
			string next = ResultNextType(u, stageId);
			return next == "liar" && u.ReturnedToInvestigation.Contains(stageId) ? "suspect" : next;
		}

		// MONEY's scenes in play order: the stages of t_sce_stage marked side_type "money", by sort, each stage's scenes
		// (t_sce_master) by idx.
		List<Dictionary<string, string>> MoneyScenes()
		{
			var stages = MapTable("t_sce_stage").FindAll(s => MapCol(s, "side_type") == "money");
			stages.Sort((a, b) => MapInt(MapCol(a, "sort")).CompareTo(MapInt(MapCol(b, "sort"))));
			List<Dictionary<string, string>> masters = MapTable("t_sce_master");
			var list = new List<Dictionary<string, string>>();
			foreach (Dictionary<string, string> stage in stages)
			{
				var scenes = masters.FindAll(m => MapCol(m, "sce_stage_id") == MapCol(stage, "sce_stage_id"));
				scenes.Sort((a, b) => MapInt(MapCol(a, "idx")).CompareTo(MapInt(MapCol(b, "idx"))));
				list.AddRange(scenes);
			}
			return list;
		}

		// A MONEY scene is open when it is the first of its season, when the user has begun it, or when the scene before
		// it in the same season is read.
		public static bool MoneySceneOpen(User u, List<Dictionary<string, string>> scenes, int i)
		{
			string id = MapCol(scenes[i], "sce_master_id");
			if (u.ScenarioStatus.ContainsKey(id)) return true;
			if (i == 0 || MapCol(scenes[i - 1], "sce_master_id").Substring(0, 2) != id.Substring(0, 2)) return id.Substring(0, 2) == MapCol(scenes[0], "sce_master_id").Substring(0, 2);
			return Status(u.ScenarioStatus, MapCol(scenes[i - 1], "sce_master_id")) == "Z";
		}

		// A DETECT or MONEY scene read spends its HP (t_sce_master consumed_hp): null when paid, a refusal when the HP is too little.
		public Reply PayForScene(User u, string sceMasterId)
		{
			if (Edition != "MONEY" && Edition != "DETECT") return null;
			int hp = MapInt(MapCol(MapTable("t_sce_master").Find(m => MapCol(m, "sce_master_id") == sceMasterId) ?? new Dictionary<string, string>(), "consumed_hp"));
			if (u.Hp < hp) return Fail(400, "Not enough HP.");
			u.Hp -= hp;
			return null;
		}

		// A SUMATORI file played from the map (its stage id) spends the coins it costs (t_file.xml consumed_coin, as the
		// map asks), a sub story not opened with points or at a message too; a chapter sent by its scene id (a replay from
		// the first row) what its row says (t_sce_master consumed_hp): null when paid or free, a refusal when the coins
		// are too few.
		public Reply PayForFile(User u, string id)
		{
			if (Edition != "SUMATORI") return null;
			Dictionary<string, string> file = FileByStage(id);
			int cost = file != null ? FileCost(u, file) : MapInt(StCol(StSceneMaster(id), "consumed_hp"));
			if (cost <= 0) return null;
			return Spend(u, cost) ? null : Fail(400, "You do not have enough coins.");
		}

		// What a file still costs (t_file.xml consumed_coin: coins on the map, points in the info room): nothing once it is an
		// another story opened with points or at a story's message (Commands.Story.cs).
		int FileCost(User u, Dictionary<string, string> file)
		{
			return u.UnlockedAnother.Contains(file["sce_stage_id"]) ? 0 : MapInt(file["consumed_coin"]);
		}

		// MONEY's map (csStoryMapMoneyMapPageOneScreen): the scene the user goes on with (sce_master_id, its HP and
		// titles) and map_user_list, one entry an open scene (the others stay locked).
		void MoneyMapUserState(User u, Dictionary<string, object> d)
		{
			List<Dictionary<string, string>> scenes = MoneyScenes();
			var list = new List<object>();
			string current = "";
			for (int i = 0; i < scenes.Count; i++)
			{
				if (!MoneySceneOpen(u, scenes, i)) continue;
				string id = MapCol(scenes[i], "sce_master_id");
				string status = Status(u.ScenarioStatus, id);
				if (current.Length == 0 && status != "Z") current = id;
				string next = i + 1 < scenes.Count && MapCol(scenes[i + 1], "sce_master_id").Substring(0, 2) == id.Substring(0, 2) ? MapCol(scenes[i + 1], "sce_master_id") : "";
				list.Add(new Dictionary<string, object>
				{
					{ "sce_master_id", id }, { "next_sce_master_id", next }, { "scene_thumbnail", MapCol(scenes[i], "thumbnail") }, { "scene_thumbnail_url", "" },
					{ "scene_thumbnail_ver", 0 }, { "clear_flag", status == "Z" ? "Y" : "N" }, { "consumed_hp", MapInt(MapCol(scenes[i], "consumed_hp")) },
				});
			}
			d["sce_status"] = "";
			SceneFields(d, current);
			d["map_first_time"] = "N";
			d["map_user_list_cnt"] = list.Count;
			d["map_user_list"] = list;
		}

		// A scene's id, HP and titles as csGameManager.jsoParsingSenarioDefaultInfo reads them: its t_sce_master row, its
		// stage's and its route's (the route whose id begins the scene's).
		public void SceneFields(Dictionary<string, object> d, string id)
		{
			Dictionary<string, string> scene = MapTable("t_sce_master").Find(s => MapCol(s, "sce_master_id") == id);
			Dictionary<string, string> stage = scene == null ? null : MapTable("t_sce_stage").Find(s => MapCol(s, "sce_stage_id") == MapCol(scene, "sce_stage_id"));
			Dictionary<string, string> route = scene == null ? null : MapTable("t_sce_route").Find(s => id.StartsWith(MapCol(s, "sce_route_id") + "_"));
			d["sce_master_id"] = id;
			d["route_title"] = route == null ? "" : MapCol(route, "route_title");
			d["route_sub_title"] = route == null ? "" : MapCol(route, "route_sub_title");
			d["stage_title"] = stage == null ? "" : MapCol(stage, "stage_title");
			d["stage_sub_title"] = stage == null ? "" : MapCol(stage, "stage_sub_title");
			d["scene_title"] = scene == null ? "" : MapCol(scene, "scene_title");
			d["scene_sub_title"] = scene == null ? "" : MapCol(scene, "scene_sub_title");
			d["consumed_hp"] = scene == null ? 0 : MapInt(MapCol(scene, "consumed_hp"));
			d["scene_thumbnail"] = "";
			d["scene_thumbnail_url"] = "";
			d["scene_thumbnail_ver"] = 0;
		}

		// MONEY's scene list (csStoryMapMoneySceneListPage) is opened by no page of the game (its initData has no caller;
		// the map is always the one-screen page), so nothing asks for it: answered as unknown.
		object SceneList(Request r)
		{
			return Fail(404, "no scene list");
		}

		readonly Dictionary<string, List<Dictionary<string, string>>> _serverTables = new Dictionary<string, List<Dictionary<string, string>>>();

		// A table of data/server/ (the server's own data, not sent to the game): rows of column -> text.
		List<Dictionary<string, string>> ServerRows(string name)
		{
			List<Dictionary<string, string>> rows;
			if (_serverTables.TryGetValue(name, out rows)) return rows;
			rows = new List<Dictionary<string, string>>();
			string path = Path.Combine(DataDir, "server", name);
			if (File.Exists(path))
			{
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
			}
			return _serverTables[name] = rows;
		}
	}
}
