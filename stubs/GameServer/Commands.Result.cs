// Stand-in for the game's server: the story-result commands (pick the liar, go back to the investigation,
// the SUMATORI quiz and everyone's opinions). The cases are the server's own table data/server/t_liar.xml
// (not sent to the game): a "stage" row gives a case's next scenes (clear / fail) and the chapter whose end leads
// to the selection (the story commands then name no next chapter, the file list names the selection as next_type,
// and after it the stage goes on with the scene it gave: ResultNextType / ResultNextScene), "char" rows its suspects
// (liar Y: the liar; body Y: SUMATORI's mind-liar body), "speech" rows their statements (lie Y: the statement
// to challenge), "opinion" rows SUMATORI's opinion choices, "quiz" rows its questions. The reply fields are
// those csStoryResultDetectLiars, csStoryResultDetect2Liars, csStoryResultSpeeches, csNetGetLiarRequest,
// csNetEndLiarRequest, csNet*QuizRequest and csSumatoriOpinionOfEveryonePopup read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace GameServer
{
	public partial class User
	{
		// sce_stage_id -> "clear" or "fail": the last liar choice and what it gave.
		public Dictionary<string, string> LiarResults = new Dictionary<string, string>();
		public List<string> ReturnedToInvestigation = new List<string>();
		// sce_stage_id: the investigation the liar page went back to, whose page opens free once (the map's way back costs HP).
		public HashSet<string> FreeReinvestigations = new HashSet<string>();
		// sce_stage_id -> the opinion chosen (1-based).
		public Dictionary<string, int> Opinions = new Dictionary<string, int>();
		// sce_stage_id -> the quiz score ("skip" when skipped).
		public Dictionary<string, string> QuizResults = new Dictionary<string, string>();
		// sce_stage_id -> the suspects the user may still look into again (ReinvestigationLooks until changed).
		public Dictionary<string, int> ReinvestigationLimits = new Dictionary<string, int>();
		// sce_stage_id -> the chapter last picked on the reinvestigation page, read until the selection is made.
		public Dictionary<string, string> ReinvestigationScenes = new Dictionary<string, string>();
	}

	public partial class Server
	{
		partial void RegisterResultCommands()
		{
			_commands["/apiLiar/getLiarSelection"] = GetLiarSelection;
			_commands["/apiLiar/endLiarSelection"] = EndLiarSelection;
			_commands["/apiReinvestigation/returnReinvestigation"] = ReturnReinvestigation;
			_commands["/apiReinvestigation/getReinvestigationInfo"] = GetReinvestigationInfo;
			_commands["/apiReinvestigation/endReinvestigation"] = EndReinvestigation;
			_commands["/apiReinvestigation/endReinvestigationStage"] = EndReinvestigation;
			_commands["/apiOpinion/getOpinionList"] = GetOpinionList;
			_commands["/apiOpinion/SetOpinionSelect"] = SetOpinionSelect;
			_commands["/apiShop/useARItem"] = UseARItem;
			_commands["/apiQuiz/getQuizSelection"] = GetQuiz;
			_commands["/apiQuiz/SetQuizSkip"] = r => { r.User.QuizResults[r["sce_stage_id"]] = "skip"; return Ok(); };
			_commands["/apiQuiz/endQuizSelection"] = EndQuiz;
		}

		List<Dictionary<string, string>> _liarRows;

		// The rows of data/server/t_liar.xml of one kind for one stage.
		List<Dictionary<string, string>> LiarRows(string kind, string stageId)
		{
			if (_liarRows == null)
			{
				_liarRows = new List<Dictionary<string, string>>();
				string file = Path.Combine(DataDir, "server", "t_liar.xml");
				if (File.Exists(file))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					foreach (XmlNode row in doc.DocumentElement.SelectNodes("row"))
					{
						var d = new Dictionary<string, string>();
						foreach (XmlNode col in row.ChildNodes)
							if (col.NodeType == XmlNodeType.Element) d[col.Name] = col.InnerText;
						_liarRows.Add(d);
					}
				}
			}
			return _liarRows.FindAll(d => LiarCol(d, "kind") == kind && LiarCol(d, "sce_stage_id") == stageId);
		}

		static string LiarCol(Dictionary<string, string> row, string key)
		{
			string v;
			return row.TryGetValue(key, out v) ? v : "";
		}

		// res_data: sce_stage_id, liar_char_cnt, liar_char [ { char_no, char_survey, judgement, char_thumb_char,
		// char_thumb_speech } ], liar_speech_cnt, liar_speech [ { speech_id, char_no, speech } ]
		object GetLiarSelection(Request r)
		{
			string stageId = r["sce_stage_id"];
			List<Dictionary<string, string>> chars = LiarRows("char", stageId);
			if (chars.Count == 0) return Fail(404, "no liar selection for " + stageId);
			// DETECT's retry after a wrong choice (the fail page's) costs the HP of the case's first scene, as the page says,
			// and opens the selection again.
			if (Edition == "DETECT" && r.User.LiarResults.GetValueOrDefault(stageId) == "fail")
			{
				Reply refused = PayForScene(r.User, MapFirstScene(stageId));
				if (refused != null) return refused;
				r.User.LiarResults.Remove(stageId);
			}
			var charList = new List<object>();
			foreach (Dictionary<string, string> c in chars)
				charList.Add(new Dictionary<string, object>
				{
					{ "char_no", LiarCol(c, "char_no") }, { "char_survey", LiarCol(c, "char_survey") }, { "judgement", "N" },
					{ "char_thumb_char", LiarCol(c, "char_thumb_char") }, { "char_thumb_speech", LiarCol(c, "char_thumb_speech") },
				});
			var speechList = new List<object>();
			foreach (Dictionary<string, string> s in LiarRows("speech", stageId))
				speechList.Add(new Dictionary<string, object> { { "speech_id", LiarCol(s, "speech_id") }, { "char_no", LiarCol(s, "char_no") }, { "speech", LiarCol(s, "speech") } });
			return new Dictionary<string, object>
			{
				{ "sce_stage_id", stageId }, { "liar_char_cnt", charList.Count }, { "liar_char", charList },
				{ "liar_speech_cnt", speechList.Count }, { "liar_speech", speechList },
			};
		}

		// Right when the chosen suspect is the liar and, where a statement is sent, it is the lie; SUMATORI's
		// mind-liar also names the body. The user's result is recorded; the reply names the scene that follows
		// (the case's clear or fail scene): sce_master_id, stage_title, consumed_hp / consumed_coin (the HP of that scene
		// in t_sce_master, the coins its stage still costs), is_correct, liar_result, u_sce_status, old_exp / exp (the
		// detective's points before and after: the choice gives none, the ending read after it does).
		object EndLiarSelection(Request r)
		{
			string stageId = r["sce_stage_id"];
			List<Dictionary<string, string>> stage = LiarRows("stage", stageId);
			if (stage.Count == 0) return Fail(404, "no liar selection for " + stageId);
			bool right = false;
			foreach (Dictionary<string, string> c in LiarRows("char", stageId))
				if (LiarCol(c, "char_no") == r["liar_char_no"]) right = LiarCol(c, "liar") == "Y";
			if (right && r["liar_speech_id"].Length > 0)
			{
				right = false;
				foreach (Dictionary<string, string> s in LiarRows("speech", stageId))
					if (LiarCol(s, "speech_id") == r["liar_speech_id"]) right = LiarCol(s, "lie") == "Y";
			}
			if (right && r["type"] == "mindliar")
			{
				right = false;
				foreach (Dictionary<string, string> c in LiarRows("char", stageId))
					if (LiarCol(c, "char_no") == r["body_char_no"]) right = LiarCol(c, "body") == "Y";
			}
			string result = right ? "clear" : "fail";
			r.User.LiarResults[stageId] = result;
			r.User.ReinvestigationScenes.Remove(stageId);
			Dictionary<string, string> st = stage[0];
			string next = LiarCol(st, result + "_sce_master_id");
			return new Dictionary<string, object>
			{
				{ "u_sce_status", right ? "C" : "F" }, { "sce_master_id", next },
				{ "stage_title", LiarCol(st, "stage_title") }, { "consumed_hp", MapIntOf(StCol(StSceneMaster(next), "consumed_hp")) },
				{ "consumed_coin", StageCoin(r.User, stageId) }, { "is_correct", right ? 1 : 0 }, { "liar_result", result },
				{ "old_exp", r.User.DetectPt }, { "exp", r.User.DetectPt },
			};
		}

		object ReturnReinvestigation(Request r)
		{
			r.User.ReturnedToInvestigation.Add(r["sce_stage_id"]);
			r.User.FreeReinvestigations.Add(r["sce_stage_id"]);
			return new Dictionary<string, object> { { "sce_stage_id", r["sce_stage_id"] } };
		}

		// Back to the investigation: the chapter read again (the stage row's after_sce_master_id) as next_sce_master_id,
		// and the suspects' cards, each its char row's chapter (status Y once read). res_data: the user's state, next_sce_master_id,
		// next_consume_hp, suspect_cnt, suspect [ { char_no, sce_master_id, card_img, status, consume_hp } ].
		object GetReinvestigationInfo(Request r)
		{
			string stageId = r["sce_stage_id"];
			List<Dictionary<string, string>> stage = LiarRows("stage", stageId);
			if (stage.Count == 0) return Fail(404, "no investigation for " + stageId);
			// DETECT's map goes back to it for the HP of the case's first scene ("Reinvestigate for ... ticket(s)?").
			Reply refused = Edition == "DETECT" && !r.User.FreeReinvestigations.Remove(stageId) ? PayForScene(r.User, MapFirstScene(stageId)) : null;
			if (refused != null) return refused;
			// The fail page's way back opens the investigation as the liar page's does: the liar is chosen again after it.
			if (r["from_badend"] == "Y") { r.User.ReturnedToInvestigation.Add(stageId); r.User.LiarResults.Remove(stageId); }
			string scene = LiarCol(stage[0], "after_sce_master_id");
			var suspects = new List<object>();
			int read = 0;
			foreach (Dictionary<string, string> c in LiarRows("char", stageId))
			{
				string look = LiarCol(c, "sce_master_id");
				if (r.User.EndedScenes.Contains(look)) read++;
				suspects.Add(new Dictionary<string, object>
				{
					{ "char_no", LiarCol(c, "char_no") }, { "sce_master_id", look }, { "card_img", LiarCol(c, "char_thumb_char") },
					{ "status", r.User.EndedScenes.Contains(look) ? "Y" : "N" }, { "consume_hp", MapIntOf(LiarCol(c, "consume_hp")) },
				});
			}
			int limit = r.User.ReinvestigationLimits.GetValueOrDefault(stageId, ReinvestigationLooks);
			Dictionary<string, object> d = UserState(r.User);
			d["limit"] = limit;
			d["reinvestigation_read_cnt"] = read;
			d["agent_img"] = "agent";
			d["agent_line"] = limit > 0 ? "Whom will you look into again? You may look " + limit + " more time(s)." : "No looks are left. A magnifier gives one more.";
			d["next_sce_master_id"] = scene;
			d["next_consume_hp"] = 0;
			d["suspect_cnt"] = suspects.Count;
			d["suspect"] = suspects;
			return d;
		}

		// sce_master_id: the chapter to read again, in DETECT2 for the HP its char row costs (consume_hp), elsewhere one look
		// of the stage's when not read yet; the stage's next scenario is that chapter (ResultNextScene). The reply names it
		// (sce_master_id) with the user's state, pt and level.
		object EndReinvestigation(Request r)
		{
			string scene = r["sce_master_id"], stageId = StStageOf(scene);
			if (!r.User.ReturnedToInvestigation.Contains(stageId)) return Fail(400, "not back at the investigation of " + scene);
			int limit = r.User.ReinvestigationLimits.GetValueOrDefault(stageId, ReinvestigationLooks);
			if (Edition == "DETECT2")
			{
				int cost = LiarRows("char", stageId).FindAll(c => LiarCol(c, "sce_master_id") == scene).Sum(c => MapIntOf(LiarCol(c, "consume_hp")));
				if (r.User.Hp < cost) return Fail(400, "Not enough HP.");
				r.User.Hp -= cost;
			}
			else if (!r.User.EndedScenes.Contains(scene))
			{
				if (limit <= 0) return Fail(400, "No looks are left.");
				r.User.ReinvestigationLimits[stageId] = limit - 1;
			}
			r.User.ReinvestigationScenes[stageId] = scene;
			Dictionary<string, object> d = UserState(r.User);
			d["sce_master_id"] = scene;
			d["pt"] = r.User.DetectPt;
			d["level"] = DetectLevel(r.User);
			return d;
		}

		// The looks a return to DETECT's investigation gives; a magnifier (the item of sale_rupe, useARItem) gives one more each.
		const int ReinvestigationLooks = 1;

		// sce_stage_id, cnt: cnt magnifiers used for the stage's looks; res_data: the user's items and limit.
		object UseARItem(Request r)
		{
			int cnt = Math.Max(1, MapIntOf(r["cnt"]));
			string rupe = KeyItem("sale_rupe");
			if (r.User.Items.GetValueOrDefault(rupe) < cnt) return Fail(400, "You have no magnifier.");
			r.User.Items[rupe] -= cnt;
			int limit = r.User.ReinvestigationLimits.GetValueOrDefault(r["sce_stage_id"], ReinvestigationLooks) + cnt;
			r.User.ReinvestigationLimits[r["sce_stage_id"]] = limit;
			Dictionary<string, object> d = UserState(r.User);
			d["limit"] = limit;
			return d;
		}

		// res_data: opinion_info (OpinionData's fields as an object: the game reads it back as JSON text; an escaped JSON
		// string would lose its quotes in csNetManager.ReadSlashedString; the stage's opinion_reward row gives the reward's
		// fields), opinion_User_List [ { opinion_select_number, rate_list } ] from the choices users made, opinion_whether_voted Y/N.
		object GetOpinionList(Request r)
		{
			string stageId = r["sce_stage_id"];
			List<Dictionary<string, string>> rows = LiarRows("opinion", stageId);
			var info = new Dictionary<string, object> { { "sce_stage_id", stageId } };
			for (int i = 0; i < rows.Count && i < 5; i++)
			{
				info["opinion" + (i + 1)] = LiarCol(rows[i], "opinion");
				info["opinion" + (i + 1) + "_img"] = LiarCol(rows[i], "img");
			}
			foreach (Dictionary<string, string> reward in LiarRows("opinion_reward", stageId))
				foreach (KeyValuePair<string, object> col in LiarFields(reward)) info[col.Key] = col.Value;
			var counts = new int[rows.Count + 1];
			int all = 0;
			foreach (User u in Users.Values)
			{
				int n;
				if (u.Opinions.TryGetValue(stageId, out n) && n >= 1 && n <= rows.Count) { counts[n]++; all++; }
			}
			var list = new List<object>();
			for (int n = 1; n <= rows.Count && all > 0; n++)
				list.Add(new Dictionary<string, object> { { "opinion_select_number", n.ToString() }, { "rate_list", (100.0 * counts[n] / all).ToString("0.#", CultureInfo.InvariantCulture) } });
			return new Dictionary<string, object>
			{
				{ "opinion_info", info }, { "opinion_User_List", list },
				{ "opinion_whether_voted", r.User.Opinions.ContainsKey(stageId) ? "Y" : "N" },
			};
		}

		// select_num: the opinion chosen (1-based); the first vote of a stage gives its reward's points (reward_item_cnt).
		object SetOpinionSelect(Request r)
		{
			int n;
			if (!int.TryParse(r["select_num"], out n) || n < 1 || n > LiarRows("opinion", r["sce_stage_id"]).Count) return Fail(400, "no such opinion");
			if (!r.User.Opinions.ContainsKey(r["sce_stage_id"]))
				foreach (Dictionary<string, string> reward in LiarRows("opinion_reward", r["sce_stage_id"])) r.User.AsPoint += MapIntOf(LiarCol(reward, "reward_item_cnt"));
			r.User.Opinions[r["sce_stage_id"]] = n;
			return UserState(r.User);
		}

		// res_data: character_image, introduct_message (the first question's row's: the words that open the quiz and who says
		// them), ranks [ the stage's "rank" rows ], questions [ its "quiz" rows: question_id, content, selection1-4, answer, score,
		// limited_seconds, correct_message, failure_message, timeup_message ], each row's columns.
		object GetQuiz(Request r)
		{
			List<Dictionary<string, string>> rows = LiarRows("quiz", r["sce_stage_id"]);
			List<object> questions = rows.ConvertAll(q => (object)LiarFields(q));
			if (questions.Count == 0) return Fail(404, "no quiz for " + r["sce_stage_id"]);
			return new Dictionary<string, object> { { "character_image", LiarCol(rows[0], "character_image") }, { "introduct_message", LiarCol(rows[0], "introduct_message") }, { "ranks", LiarRows("rank", r["sce_stage_id"]).ConvertAll(q => (object)LiarFields(q)) }, { "questions", questions } };
		}

		// A row's columns but its kind and stage.
		static Dictionary<string, object> LiarFields(Dictionary<string, string> row)
		{
			var d = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> col in row)
				if (col.Key != "kind" && col.Key != "sce_stage_id") d[col.Key] = col.Value;
			return d;
		}

		// selected_numbers: the answers given as the game writes them (csSumatoriStoryResultQuizGameUserSelect.ToJson), an
		// object of question id: the number chosen (left empty on a time-out); the score is the sum of the right ones.
		object EndQuiz(Request r)
		{
			string stageId = r["sce_stage_id"];
			var answers = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(r["selected_numbers"], "\"([^\"]*)\"\\s*:\\s*\"?([^,}\"]*)"))
				answers[m.Groups[1].Value] = m.Groups[2].Value.Trim();
			int score = 0;
			foreach (Dictionary<string, string> q in LiarRows("quiz", stageId))
				if (answers.GetValueOrDefault(LiarCol(q, "question_id")) == LiarCol(q, "answer")) score += MapIntOf(LiarCol(q, "score"));
			r.User.QuizResults[stageId] = score.ToString();
			// The stage's rank whose borders hold the score (its last when none does) gives its tickets, SUMATORI's coins
			// (free coins), and its points; its character_image and conclusion_message close the quiz.
			List<Dictionary<string, string>> ranks = LiarRows("rank", stageId);
			if (ranks.Count == 0) return Fail(404, "no quiz for " + stageId);
			Dictionary<string, string> rank = ranks.Find(k => MapIntOf(LiarCol(k, "lower_border")) <= score && score <= MapIntOf(LiarCol(k, "upper_border"))) ?? ranks[ranks.Count - 1];
			int tickets = MapIntOf(LiarCol(rank, "tickets_reward")), points = MapIntOf(LiarCol(rank, "points_reward"));
			if (tickets > 0) Give(r.User, new Dictionary<string, string> { { "item_id", "free_coin" }, { "cnt", tickets.ToString() } });
			r.User.AsPoint += points;
			var d = UserState(r.User);
			d["rank"] = LiarCol(rank, "rank");
			d["tickets_reward"] = tickets;
			d["points_reward"] = points;
			d["character_image"] = LiarCol(rank, "character_image");
			d["conclusion_message"] = LiarCol(rank, "conclusion_message");
			return d;
		}

		// The selection a file waits for: a stage row's next_type once its after_sce_master_id chapter is read and until
		// that selection is made (the quiz answered or skipped; the liar or mind-liar chosen, in SUMATORI found: a wrong one
		// only plays the wrong guess); empty otherwise. The file list reads it as next_type.
		public string ResultNextType(User u, string stageId)
		{
			foreach (Dictionary<string, string> st in LiarRows("stage", stageId))
			{
				string type = LiarCol(st, "next_type");
				bool done = type == "quiz" ? u.QuizResults.ContainsKey(stageId) : Edition == "SUMATORI" ? u.LiarResults.GetValueOrDefault(stageId) == "clear" : u.LiarResults.ContainsKey(stageId);
				if (type.Length > 0 && u.EndedScenes.Contains(LiarCol(st, "after_sce_master_id")) && !done) return type;
			}
			return "";
		}

		// The chapter a stage goes on with: the one picked on the reinvestigation page until the selection is made; after
		// its selection the clear or fail scene of the last choice, each time.
		public string ResultNextScene(User u, string stageId)
		{
			string result;
			if (u.ReinvestigationScenes.TryGetValue(stageId, out result)) return result;
			if (!u.LiarResults.TryGetValue(stageId, out result)) return null;
			foreach (Dictionary<string, string> st in LiarRows("stage", stageId))
			{
				string scene = LiarCol(st, result + "_sce_master_id");
				if (scene.Length > 0) return scene;
			}
			return null;
		}

		static int MapIntOf(string s)
		{
			int n;
			return int.TryParse(s, out n) ? n : 0;
		}
	}
}
