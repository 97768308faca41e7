// Stand-in for the game's server: the story commands (scenario, bookmarks, scene/stage/route ends, choices,
// bad ends, another stories). A scenario is data/scenario/<sce_master_id>.xml: the root's
// attributes are the reply's header fields (stage_title, scene_end_flag, ...), each <row> and <select> element's
// attributes are one entry of "rows" / "selects" in the shape csLoadStoryManager reads. The scenes of a stage and their
// order come from the master table t_sce_master (data/documents/XML), the case files' chapters from
// data/server/t_file_scenario.xml; a choice whose <select> names a scene (sce_master_id) leads to that scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace GameServer
{
	public partial class User
	{
		public string CurrentScene = "";
		public HashSet<string> EndedScenes = new HashSet<string>();
		public HashSet<string> EndedStages = new HashSet<string>();
		public int EndedRoutes;
		public HashSet<string> EndedSideScenes = new HashSet<string>();
		public Dictionary<string, Dictionary<string, object>> Sioris = new Dictionary<string, Dictionary<string, object>>();
		public List<string> Choices = new List<string>();
		public HashSet<string> UnlockedAnother = new HashSet<string>();
		public int AsPoint = 1;
		public int DoOvers;
		public int DetectPt;
		// The case endings that gave their points (StEndStage).
		public HashSet<string> EndingsWithPoints = new HashSet<string>();
	}

	public partial class Server
	{
		partial void RegisterStoryCommands()
		{
			_commands["/apiScenario/getScenario"] = StGetScenario;
			_commands["/apiTest/getScenario"] = StGetScenario;
			_commands["/apiScenario/getSiori"] = StGetSiori;
			_commands["/apiScenario/setSiori"] = StSetSiori;
			_commands["/apiScenario/getSioriList"] = StSioriList;
			_commands["/apiScenario/endScene"] = StEndScene;
			_commands["/apiScenario/endStage"] = StEndStage;
			_commands["/apiScenario/endRoute"] = StEndRoute;
			_commands["/apiScenario/endSideScene"] = StEndSideScene;
			_commands["/apiDoubt/endSelect"] = StEndSelect;
			RegisterDoubtCommands();
			_commands["/apiScenario/returnToBranchFromBad"] = StReturnToBranch;
			_commands["/apiScenario/doOverAgain"] = StDoOverAgain;
			_commands["/apiScenario/unlockAnotherStory"] = StUnlockAnotherStory;
			_commands["/apiScenario/usePointToASStage"] = StUsePointToAS;
		}

		// THIEF's doubt part (Commands.Doubt.cs).
		partial void RegisterDoubtCommands();

		string StScenarioDir { get { return Path.Combine(DataDir, "scenario"); } }

		// The rows of t_sce_master in idx order: each a dictionary of its columns.
		List<Dictionary<string, string>> StSceneMasters()
		{
			var list = new List<Dictionary<string, string>>();
			string path = Path.Combine(DocumentsDir, "XML", "t_sce_master.zxt");
			if (!File.Exists(path)) return list;
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			foreach (XmlNode row in doc.DocumentElement.ChildNodes)
			{
				if (row.NodeType != XmlNodeType.Element) continue;
				var d = new Dictionary<string, string>();
				foreach (XmlNode col in row.ChildNodes) if (col.NodeType == XmlNodeType.Element) d[col.Name] = col.InnerText;
				list.Add(d);
			}
			// The reading order: stage by stage, each stage's scenes by idx.
			list = list.OrderBy(m => StCol(m, "sce_stage_id"), StringComparer.Ordinal).ThenBy(m => StNum(m, "idx")).ToList();
			// The chapters of the editions' case files (data/server/t_file_scenario.xml, Commands.Map2.cs), in their order.
			string files = Path.Combine(DataDir, "server", "t_file_scenario.xml");
			if (!File.Exists(files)) return list;
			XmlDocument fdoc = new XmlDocument();
			fdoc.Load(files);
			var chapters = new List<Dictionary<string, string>>();
			foreach (XmlNode row in fdoc.DocumentElement.ChildNodes)
			{
				if (row.NodeType != XmlNodeType.Element) continue;
				var d = new Dictionary<string, string>();
				foreach (XmlNode col in row.ChildNodes) if (col.NodeType == XmlNodeType.Element) d[col.Name] = col.InnerText;
				if (StCol(d, "edition") == Edition) chapters.Add(d);
			}
			chapters.Sort((a, b) => string.CompareOrdinal(StCol(a, "sce_stage_id"), StCol(b, "sce_stage_id")) != 0
				? string.CompareOrdinal(StCol(a, "sce_stage_id"), StCol(b, "sce_stage_id")) : StNum(a, "sort").CompareTo(StNum(b, "sort")));
			list.AddRange(chapters);
			return list;
		}

		static int StNum(Dictionary<string, string> d, string key)
		{
			string v; int n;
			return d.TryGetValue(key, out v) && int.TryParse(v, out n) ? n : 0;
		}

		static string StCol(Dictionary<string, string> d, string key)
		{
			string v;
			return d != null && d.TryGetValue(key, out v) ? v : "";
		}

		Dictionary<string, string> StSceneMaster(string sceMasterId)
		{
			foreach (var m in StSceneMasters()) if (StCol(m, "sce_master_id") == sceMasterId) return m;
			return null;
		}

		static string StStageOf(string sceMasterId)
		{
			return sceMasterId.Length >= 8 ? sceMasterId.Substring(0, 8) : sceMasterId;
		}

		// The scene a request names: a scene id as it is; a stage id gives the stage's first scene the user has
		// not ended, or when all are ended (a replay) the scene the stage goes on with (StEnded); its first scene on a retry.
		string StSceneFor(Request r, string id)
		{
			if (id.Length > 8 || id.Length == 0) return id;
			// After a selection (Commands.Result.cs) the stage goes on with the scene it gave.
			string chosen = ResultNextScene(r.User, id);
			if (chosen != null && r["retry"] != "Y") return chosen;
			var scenes = StSceneMasters().FindAll(m => StCol(m, "sce_stage_id") == id);
			if (scenes.Count == 0) return id;
			string on;
			if (r["retry"] != "Y")
			{
				foreach (var m in scenes)
					if (!r.User.EndedScenes.Contains(StCol(m, "sce_master_id"))) return StCol(m, "sce_master_id");
				if (r.User.StageScenes.TryGetValue(id, out on) && scenes.Exists(m => StCol(m, "sce_master_id") == on)) return on;
			}
			return StCol(scenes[0], "sce_master_id");
		}

		// A scenario file: the root's attributes and a list of the attributes of each child named name.
		bool StReadScenario(string file, out Dictionary<string, object> header, out Dictionary<string, List<object>> lists)
		{
			header = new Dictionary<string, object>();
			lists = new Dictionary<string, List<object>>();
			string path = Path.Combine(StScenarioDir, file + ".xml");
			if (!File.Exists(path)) return false;
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			foreach (XmlAttribute a in doc.DocumentElement.Attributes) header[a.Name] = a.Value;
			foreach (XmlNode n in doc.DocumentElement.ChildNodes)
			{
				if (n.NodeType != XmlNodeType.Element) continue;
				var d = new Dictionary<string, object>();
				foreach (XmlAttribute a in n.Attributes) d[a.Name] = a.Value;
				if (!lists.ContainsKey(n.Name)) lists[n.Name] = new List<object>();
				lists[n.Name].Add(d);
			}
			return true;
		}

		// stage_id (THIEF, DETECT, DETECT2, SUMATORI), sce_master_id (MONEY) or stage_no (the test command) names
		// the scene. A scenario missing from data/ is empty (no rows). A bookmark of the scene comes back in
		// siori_idx / siori_selection_info / siori_selection_link.
		object StGetScenario(Request r)
		{
			string id = r["stage_id"];
			if (id.Length == 0) id = r["sce_master_id"];
			if (id.Length == 0) id = r["stage_no"];
			string scene = StSceneFor(r, id);
			// A scene the player may not read is refused (Commands.Map2.cs); a THIEF stage that costs coins is paid
			// (Commands.Map.cs), a DETECT or MONEY scene its HP (a look of DETECT's reinvestigation is paid there,
			// Commands.Result.cs), a SUMATORI file played from the map or a chapter replayed its coins (Commands.Map2.cs).
			Reply refused = (SceneLocked(r.User, scene) ? Fail(400, "This story is locked.") : null) ?? PayForStage(r.User, StStageOf(scene))
				?? (r.User.ReturnedToInvestigation.Contains(StStageOf(scene)) ? null : PayForScene(r.User, scene)) ?? PayForFile(r.User, id);
			return (object)refused ?? StScenario(r.User, scene, r["retry"] == "Y");
		}

		Dictionary<string, object> StScenario(User u, string scene, bool retry)
		{
			Dictionary<string, object> header;
			Dictionary<string, List<object>> lists;
			StReadScenario(scene, out header, out lists);
			var d = new Dictionary<string, object>(header);
			d["sce_master_id"] = scene;
			// The coins left once the scene is paid (csGameManager.parsingCoin).
			d["my_coin"] = u.Coin;
			d["free_coin"] = u.FreeCoin;
			var m = StSceneMaster(scene);
			if (!d.ContainsKey("scene_sub_title")) d["scene_sub_title"] = StCol(m, "scene_sub_title");
			if (!d.ContainsKey("scene_end_flag")) d["scene_end_flag"] = StCol(m, "scene_ed_flag");
			if (!d.ContainsKey("stage_end_flag")) d["stage_end_flag"] = StCol(m, "stage_ed_flag");
			if (!d.ContainsKey("route_end_flag")) d["route_end_flag"] = StCol(m, "route_ed_flag");
			List<object> rows;
			d["rows"] = lists.TryGetValue("row", out rows) ? rows : new List<object>();
			List<object> selects;
			d["selects"] = lists.TryGetValue("select", out selects) ? selects : new List<object>();
			d["selected"] = new List<object>();
			d["stage_row_cnt"] = ((List<object>)d["rows"]).Count;
			d["current_row_cnt"] = 0;
			u.CurrentScene = scene;
			// The map's progress (Commands.Map.cs, Commands.Map2.cs): the stage and the scene are being read.
			string stage = StStageOf(scene);
			if (!u.StageStates.ContainsKey(stage)) u.StageStates[stage] = "reading";
			u.StageScenes[stage] = scene;
			d["doubt_end_flag"] = u.DoubtOutcomes.ContainsKey(stage) ? "Y" : "N";
			if (!u.ScenarioStatus.ContainsKey(scene)) u.ScenarioStatus[scene] = "R";
			if (!u.FileStatus.ContainsKey(stage)) u.FileStatus[stage] = "R";
			Dictionary<string, object> siori;
			if (!retry && u.Sioris.TryGetValue(scene, out siori))
			{
				d["siori_idx"] = siori["siori_idx"];
				d["siori_selection_info"] = siori["siori_selection_info"];
				d["siori_selection_link"] = siori["siori_selection_link"];
			}
			return d;
		}

		// siori_no: the scenario of that bookmark, from its row.
		object StGetSiori(Request r)
		{
			foreach (var s in r.User.Sioris.Values)
				if ((string)s["siori_no"] == r["siori_no"]) return StScenario(r.User, (string)s["sce_master_id"], false);
			return Fail(404, "no bookmark " + r["siori_no"]);
		}

		// The bookmark of the scene being read (the last one the user loaded).
		object StSetSiori(Request r)
		{
			User u = r.User;
			if (u.CurrentScene.Length == 0) return Fail(400, "no scene is being read");
			Dictionary<string, object> s;
			if (!u.Sioris.TryGetValue(u.CurrentScene, out s))
			{
				s = new Dictionary<string, object>();
				s["siori_no"] = (u.Sioris.Count + 1).ToString();
				u.Sioris[u.CurrentScene] = s;
			}
			s["sce_master_id"] = u.CurrentScene;
			s["siori_title"] = StCol(StSceneMaster(u.CurrentScene), "scene_title");
			s["registdate"] = Now();
			foreach (string key in new[] { "siori_idx", "siori_doubt_info", "siori_doubt_try_info", "siori_doubt_cnt", "siori_selection_info", "siori_selection_link", "siori_item_id" })
				s[key] = r[key];
			return new Dictionary<string, object> { { "siori_no", s["siori_no"] } };
		}

		object StSioriList(Request r)
		{
			var list = new List<object>();
			foreach (var s in r.User.Sioris.Values) list.Add(new Dictionary<string, object>(s));
			return new Dictionary<string, object> { { "siori_info_cnt", list.Count }, { "siori_infos", list } };
		}

		// The scene after sce_master_id in the master table, with its fields for jsoParsingSenarioDefaultInfo, where the
		// story goes on into it (StGoesOn) and the player may read it (SceneLocked, Commands.Map2.cs); none after the last scene.
		Dictionary<string, object> StNextScene(User u, string sceMasterId)
		{
			var d = UserState(u);
			var scenes = StSceneMasters();
			int i = scenes.FindIndex(m => StCol(m, "sce_master_id") == sceMasterId);
			// The scene a choice taken in it names comes next.
			string chosen = StChosenScene(u, sceMasterId);
			if (i >= 0 && chosen != null) scenes.Insert(i + 1, StSceneMaster(chosen));
			// A chapter that leads to a selection (Commands.Result.cs) names no next chapter: the selection comes first.
			if (i >= 0 && i + 1 < scenes.Count && (chosen != null || StGoesOn(StStageOf(sceMasterId), StCol(scenes[i + 1], "sce_stage_id")))
				&& !SceneLocked(u, StCol(scenes[i + 1], "sce_master_id")) && ResultNextType(u, StStageOf(sceMasterId)) == "")
			{
				var n = scenes[i + 1];
				d["sce_master_id"] = StCol(n, "sce_master_id");
				d["scene_title"] = StCol(n, "scene_title");
				d["scene_sub_title"] = StCol(n, "scene_sub_title");
				d["consumed_hp"] = StNum(n, "consumed_hp");
			}
			return d;
		}

		// The scene the user's last choice leads to, when the scene's <select> of that choice names one (its sce_master_id).
		string StChosenScene(User u, string sceMasterId)
		{
			Dictionary<string, object> header;
			Dictionary<string, List<object>> lists;
			List<object> selects;
			if (u.Choices.Count == 0 || !StReadScenario(sceMasterId, out header, out lists) || !lists.TryGetValue("select", out selects)) return null;
			foreach (Dictionary<string, object> s in selects)
				if (Equals(s.GetValueOrDefault("master_id"), u.Choices[u.Choices.Count - 1]) && s.ContainsKey("sce_master_id")) return (string)s["sce_master_id"];
			return null;
		}

		// The story goes on within a stage; from a stage into the next only through MONEY's stages and from THIEF's main stage
		// into its next main stage (not a side story's, nor another edition's; nor from a bad end's stage, which is no main
		// stage), but not from a stage of THIEF's last season: its stages are the endings the player chooses from, and a
		// chosen ending ends there.
		bool StGoesOn(string stage, string next)
		{
			if (next == stage) return true;
			if (Edition == "MONEY") return MoneyScenes().Exists(m => MapCol(m, "sce_stage_id") == next);
			Dictionary<string, string> season = MapSeason(stage.Substring(0, 2));
			List<Dictionary<string, string>> main = MapStages("M");
			return Edition == "THIEF" && main.Exists(s => MapCol(s, "sce_stage_id") == next) && main.Exists(s => MapCol(s, "sce_stage_id") == stage)
				&& (season == null || MapCol(season, "season_type") != "last");
		}

		// A scene read to its end; the last scene of a stage (stage_ed_flag in t_sce_master) ends the stage. The stage goes
		// on with its next scene, after its last with its first again; a look of DETECT's reinvestigation read, the case
		// goes back to its liar selection.
		void StEnded(User u, string scene, bool stageEnd)
		{
			u.EndedScenes.Add(scene);
			u.Sioris.Remove(scene);
			u.ScenarioStatus[scene] = "Z";
			string stage = StStageOf(scene);
			var scenes = StSceneMasters().FindAll(m => StCol(m, "sce_stage_id") == stage);
			int i = scenes.FindIndex(m => StCol(m, "sce_master_id") == scene);
			if (i >= 0) u.StageScenes[stage] = StCol(scenes[(i + 1) % scenes.Count], "sce_master_id");
			u.ReturnedToInvestigation.RemoveAll(s => s == stage);
			if (!stageEnd) return;
			u.EndedStages.Add(stage);
			u.StageStates[stage] = "read";
			u.FileStatus[stage] = "Z";
		}

		object StEndScene(Request r)
		{
			string scene = r["sce_master_id"].Length > 0 ? r["sce_master_id"] : r.User.CurrentScene;
			StEnded(r.User, scene, StCol(StSceneMaster(scene), "stage_ed_flag") == "Y");
			var d = StNextScene(r.User, scene);
			// The rewarded videos left today (Commands.Shop.cs).
			d["moviereward_view_limit"] = MoviesLeft(r.User);
			Dictionary<string, object> header;
			Dictionary<string, List<object>> lists;
			if (StReadScenario(scene, out header, out lists) && header.ContainsKey("season_end_flag") && (string)header["season_end_flag"] == "Y")
				StSeasonEnd(r.User, scene.Substring(0, 2), d, (header.GetValueOrDefault("end_type") ?? "") is "" or "GG");
			return d;
		}

		// THIEF's season result (csStory.endsceneProc): how often the user has cleared the season (its real end, not a bad
		// end, counts), the outcome of each doubt part played in it (Commands.Doubt.cs), the side stories its first clear opens
		// (t_sce_season ss_list), whether it or the next season out is the last; no review or SNS mission is offered ("0").
		void StSeasonEnd(User u, string season, Dictionary<string, object> d, bool clear)
		{
			int clears;
			u.SeasonClears.TryGetValue(season, out clears);
			if (clear) u.SeasonClears[season] = ++clears;
			d["season_clear_cnt"] = clears;
			var outcomes = new List<object>();
			foreach (var o in u.DoubtOutcomes)
				if (o.Key.StartsWith(season + "_"))
					outcomes.Add(new Dictionary<string, object> { { "doubt_result", o.Value }, { "add_free_coin", u.DoubtCoins[o.Key] } });
			d["doubt_outcome_cnt"] = outcomes.Count;
			d["doubt_outcome"] = outcomes;
			var seasons = MapTable("t_sce_season");
			int i = seasons.FindIndex(row => MapCol(row, "sce_season_id") == season);
			var opened = new List<object>();
			if (clear && clears == 1 && i >= 0)
				foreach (string stage in MapCol(seasons[i], "ss_list").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					opened.Add(new Dictionary<string, object> { { "sce_stage_id", stage } });
			d["open_ss_list_cnt"] = opened.Count;
			d["open_ss_list"] = opened;
			d["final_season_flag"] = i >= 0 && MapCol(seasons[i], "season_type") == "last" ? "Y" : "N";
			var next = seasons.Skip(i + 1).FirstOrDefault(MapIsPublic);
			d["next_season_final_flag"] = i >= 0 && next != null && MapCol(next, "season_type") == "last" ? "Y" : "N";
			d["mission_review_idx"] = "0";
			d["mission_sns_idx"] = "0";
		}

		// The case's result (DETECT / DETECT2, csStory.moveDetectResult; SUMATORI's below): a case's ending (a scenario that
		// names its end_type) gives ten points a scene of the case the user has read, the first time it is read; the total is
		// the points of the endings read, a level each hundred points (DetectLevel). With them the HP of the stage's first
		// scene for a retry, and the case its clear opens: the stage after it (of the same series, its id's first digit)
		// when the user has not begun it.
		object StEndStage(Request r)
		{
			User u = r.User;
			string scene = r["sce_master_id"].Length > 0 ? r["sce_master_id"] : u.CurrentScene;
			StEnded(u, scene, true);
			var d = StNextScene(u, scene);
			var read = StSceneMasters().FindAll(m => StCol(m, "sce_stage_id") == StStageOf(scene) && u.EndedScenes.Contains(StCol(m, "sce_master_id")));
			int level = DetectLevel(u), add = 0;
			Dictionary<string, object> header;
			Dictionary<string, List<object>> lists;
			if (StReadScenario(scene, out header, out lists) && header.ContainsKey("end_type") && (string)header["end_type"] != "" && u.EndingsWithPoints.Add(scene))
				add = 10 * u.EndedScenes.Count(s => StStageOf(s) == StStageOf(scene));
			u.DetectPt += add;
			d["add_pt"] = add;
			d["cur_pt"] = u.DetectPt;
			d["cur_level"] = DetectLevel(u);
			d["add_level"] = DetectLevel(u) - level;
			var scenes = StSceneMasters();
			int i = scenes.FindLastIndex(m => StCol(m, "sce_stage_id") == StStageOf(scene));
			var opened = new List<object>();
			if (i >= 0 && i + 1 < scenes.Count && StCol(scenes[i + 1], "sce_stage_id").StartsWith(scene.Substring(0, 1))
				&& !u.StageStates.ContainsKey(StCol(scenes[i + 1], "sce_stage_id")))
				opened.Add(new Dictionary<string, object> { { "sce_master_id", StCol(scenes[i + 1], "sce_master_id") }, { "thumbnail", StCol(scenes[i + 1], "thumbnail") } });
			d["result_stage_cnt"] = opened.Count;
			d["result_stage_list"] = opened;
			d["need_retry_hp"] = read.Count > 0 ? StNum(read[0], "consumed_hp") : 0;
			// The fail page's retry goes back to the reinvestigation when the user went back to it and looked into a suspect
			// (Commands.Result.cs).
			d["is_retry_reinvestigation"] = LiarRows("char", StStageOf(scene)).Exists(c => u.EndedScenes.Contains(LiarCol(c, "sce_master_id"))) ? "Y" : "N";
			// SUMATORI's story result (csStory.moveSumatoriResult): whether the stage's quiz follows and was played, and the
			// files its clear opens (t_file.xml open_after), each with its first chapter.
			d["is_next_quiz"] = ResultNextType(u, StStageOf(scene)) == "quiz" ? "Y" : "N";
			d["quiz_play_cnt"] = u.QuizResults.ContainsKey(StStageOf(scene)) ? 1 : 0;
			var unlocked = new List<object>();
			foreach (var f in Files().FindAll(f => f["open_after"] == StStageOf(scene)))
				unlocked.Add(new Dictionary<string, object> { { "unlock_sce_stage_id", f["sce_stage_id"] },
					{ "unlock_sce_master_id", Chapters(f["sce_stage_id"]).Select(c => c["sce_master_id"]).FirstOrDefault() ?? "" } });
			d["as_unlock_list"] = unlocked;
			return d;
		}

		// The detective's level (DETECT, DETECT2): one each hundred points.
		static int DetectLevel(User u)
		{
			return 1 + u.DetectPt / 100;
		}

		// MONEY's route result (csStory.receiveEndRouteProcMoney): the end's advice and animations as the scenario's header
		// names them; the clear flag "NR" when the scene that follows the route is open, "AC" (the map read to its end, back
		// to it) when it is still locked, "ED" (all clear) when none follows.
		object StEndRoute(Request r)
		{
			string scene = r.User.CurrentScene;
			r.User.EndedRoutes++;
			StEnded(r.User, scene, true);
			var d = StNextScene(r.User, scene);
			Dictionary<string, object> header;
			Dictionary<string, List<object>> lists;
			StReadScenario(scene, out header, out lists);
			foreach (string key in new[] { "advice", "advice_img", "advice_bg", "end_ani_file", "end_ani", "end_se" })
				d[key] = header.ContainsKey(key) ? header[key] : "";
			List<Dictionary<string, string>> scenes = MoneyScenes();
			d["clear_flag"] = d.ContainsKey("scene_title") ? "NR" : scenes.FindIndex(m => MapCol(m, "sce_master_id") == scene) + 1 < scenes.Count ? "AC" : "ED";
			return d;
		}

		object StEndSideScene(Request r)
		{
			r.User.EndedSideScenes.Add(r["sce_master_id"]);
			r.User.ReadSideStories.Add(StStageOf(r["sce_master_id"]));
			StEnded(r.User, r["sce_master_id"], false);
			var d = UserState(r.User);
			d["clear_cnt"] = r.User.EndedSideScenes.Count;
			d["certify_cnt"] = 0;
			d["charainfo_cnt"] = 0;
			d["remember_cnt"] = 0;
			d["item_id"] = "";
			d["item_cnt"] = 0;
			return d;
		}

		// A THIEF choice: the choice's master id is recorded.
		object StEndSelect(Request r)
		{
			if (r["choice_info_master_id"].Length == 0) return Fail(400, "no choice");
			r.User.Choices.Add(r["choice_info_master_id"]);
			return new Dictionary<string, object> { { "choice_info_master_id", r["choice_info_master_id"] } };
		}

		// Back to the choice before the bad end: neither the bad-end scene nor the scene whose choice led to it is counted as
		// read, so that scene is served again, and it is the scene the player is on.
		object StReturnToBranch(Request r)
		{
			string branch = StBranchOf(r.User);
			r.User.EndedScenes.Remove(branch);
			r.User.EndedScenes.Remove(r.User.CurrentScene);
			r.User.Sioris.Remove(r.User.CurrentScene);
			r.User.CurrentScene = branch;
			return UserState(r.User);
		}

		// The scene whose choice led to the bad end being read (its <select> of the user's last choice names it).
		string StBranchOf(User u)
		{
			return u.EndedScenes.FirstOrDefault(s => StChosenScene(u, s) == u.CurrentScene) ?? u.CurrentScene;
		}

		// The stage whose choice led to the bad end is read again from its start.
		object StDoOverAgain(Request r)
		{
			string stage = StStageOf(StBranchOf(r.User));
			r.User.EndedScenes.RemoveWhere(s => StStageOf(s) == stage);
			r.User.EndedStages.Remove(stage);
			r.User.DoOvers++;
			return UserState(r.User);
		}

		// sce_master_id: the another story (its stage, as the info room opens it) opened for the points of its file (t_file.xml
		// consumed_coin), taken once; without enough points it fails. DETECT2 reads result S, SUMATORI the points taken (consumed_point).
		object StUnlockAnotherStory(Request r)
		{
			string id = r["sce_master_id"];
			if (id.Length == 0) return Fail(400, "no scene");
			Dictionary<string, string> file = FileByStage(StStageOf(id));
			int cost = file == null ? 0 : FileCost(r.User, file);
			if (r.User.AsPoint < cost) return Fail(400, "Not enough points.");
			r.User.AsPoint -= cost;
			r.User.UnlockedAnother.Add(StStageOf(id));
			return new Dictionary<string, object> { { "result", "S" }, { "sce_master_id", id }, { "consumed_point", cost } };
		}

		// The points of sce_stage_id's file (t_file.xml consumed_coin, as the info room lists it) open its another
		// story; without enough points it fails.
		object StUsePointToAS(Request r)
		{
			Dictionary<string, string> file = FileByStage(r["sce_stage_id"]);
			if (file == null) return Fail(404, "no another story " + r["sce_stage_id"]);
			int cost = StNum(file, "consumed_coin");
			if (r.User.AsPoint < cost) return Fail(400, "Not enough points.");
			r.User.AsPoint -= cost;
			r.User.UnlockedAnother.Add(r["sce_stage_id"]);
			var d = UserState(r.User);
			d["my_as_point"] = 0;
			d["free_as_point"] = r.User.AsPoint;
			return d;
		}
	}
}
