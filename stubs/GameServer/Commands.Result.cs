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
		// (the case's clear or fail scene): sce_master_id, stage_title, consumed_hp / consumed_coin, is_correct,
		// liar_result, u_sce_status, old_exp / exp.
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
			Dictionary<string, string> st = stage[0];
			return new Dictionary<string, object>
			{
				{ "u_sce_status", right ? "C" : "F" }, { "sce_master_id", LiarCol(st, result + "_sce_master_id") },
				{ "stage_title", LiarCol(st, "stage_title") }, { "consumed_hp", 0 }, { "consumed_coin", 0 },
				{ "is_correct", right ? 1 : 0 }, { "liar_result", result }, { "old_exp", 0 }, { "exp", 0 },
			};
		}

		object ReturnReinvestigation(Request r)
		{
			r.User.ReturnedToInvestigation.Add(r["sce_stage_id"]);
			r.User.FreeReinvestigations.Add(r["sce_stage_id"]);
			return new Dictionary<string, object> { { "sce_stage_id", r["sce_stage_id"] } };
		}

		// Back to the investigation: the chapter read again (the stage row's after_sce_master_id) as next_sce_master_id,
		// and the suspects' cards, each that chapter (status Y once read). res_data: the user's state, next_sce_master_id,
		// next_consume_hp, suspect_cnt, suspect [ { char_no, sce_master_id, card_img, status, consume_hp } ].
		object GetReinvestigationInfo(Request r)
		{
			string stageId = r["sce_stage_id"];
			List<Dictionary<string, string>> stage = LiarRows("stage", stageId);
			if (stage.Count == 0) return Fail(404, "no investigation for " + stageId);
			// DETECT's map goes back to it for the HP of the case's first scene ("Reinvestigate for ... ticket(s)?").
			Reply refused = Edition == "DETECT" && !r.User.FreeReinvestigations.Remove(stageId) ? PayForScene(r.User, MapFirstScene(stageId)) : null;
			if (refused != null) return refused;
			string scene = LiarCol(stage[0], "after_sce_master_id");
			var suspects = new List<object>();
			foreach (Dictionary<string, string> c in LiarRows("char", stageId))
				suspects.Add(new Dictionary<string, object>
				{
					{ "char_no", LiarCol(c, "char_no") }, { "sce_master_id", scene }, { "card_img", LiarCol(c, "char_thumb_char") },
					{ "status", r.User.EndedScenes.Contains(scene) ? "Y" : "N" }, { "consume_hp", 0 },
				});
			int limit = r.User.ReinvestigationLimits.GetValueOrDefault(stageId, ReinvestigationLooks);
			Dictionary<string, object> d = UserState(r.User);
			d["limit"] = limit;
			d["reinvestigation_read_cnt"] = r.User.EndedScenes.Contains(scene) ? suspects.Count : 0;
			d["agent_img"] = "agent";
			d["agent_line"] = limit > 0 ? "Whom will you look into again? You may look " + limit + " more time(s)." : "No looks are left. A magnifier gives one more.";
			d["next_sce_master_id"] = scene;
			d["next_consume_hp"] = 0;
			d["suspect_cnt"] = suspects.Count;
			d["suspect"] = suspects;
			return d;
		}

		// sce_master_id: the chapter to read again, one look of the stage's when not read yet; the reply names it
		// (sce_master_id) with the user's state, pt and level.
		object EndReinvestigation(Request r)
		{
			string scene = r["sce_master_id"], stageId = StStageOf(scene);
			if (!r.User.ReturnedToInvestigation.Contains(stageId)) return Fail(400, "not back at the investigation of " + scene);
			int limit = r.User.ReinvestigationLimits.GetValueOrDefault(stageId, ReinvestigationLooks);
			if (!r.User.EndedScenes.Contains(scene))
			{
				if (limit <= 0) return Fail(400, "No looks are left.");
				r.User.ReinvestigationLimits[stageId] = limit - 1;
			}
			Dictionary<string, object> d = UserState(r.User);
			d["sce_master_id"] = scene;
			d["pt"] = 0;
			d["level"] = 1;
			return d;
		}

		// The looks a return to the investigation gives; a magnifier (item "rupe", useARItem) gives one more each.
		const int ReinvestigationLooks = 1;

		// sce_stage_id, cnt: cnt magnifiers used for the stage's looks; res_data: the user's items and limit.
		object UseARItem(Request r)
		{
			int cnt = Math.Max(1, MapIntOf(r["cnt"]));
			if (r.User.Items.GetValueOrDefault("rupe") < cnt) return Fail(400, "You have no magnifier.");
			r.User.Items["rupe"] -= cnt;
			int limit = r.User.ReinvestigationLimits.GetValueOrDefault(r["sce_stage_id"], ReinvestigationLooks) + cnt;
			r.User.ReinvestigationLimits[r["sce_stage_id"]] = limit;
			Dictionary<string, object> d = UserState(r.User);
			d["limit"] = limit;
			return d;
		}

		// res_data: opinion_info (OpinionData's fields as an object: the game reads it back as JSON text; an escaped JSON
		// string would lose its quotes in csNetManager.ReadSlashedString), opinion_User_List [ { opinion_select_number, rate_list } ]
		// from the choices users made, opinion_whether_voted Y/N.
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

		object SetOpinionSelect(Request r)
		{
			int n;
			if (!int.TryParse(r["select_num"], out n) || n < 1 || n > LiarRows("opinion", r["sce_stage_id"]).Count) return Fail(400, "no such opinion");
			r.User.Opinions[r["sce_stage_id"]] = n;
			return UserState(r.User);
		}

		// res_data: character_image, introduct_message, ranks [], questions [ { question_id, content, selection1-4,
		// answer, score, limited_seconds, ... } ]
		object GetQuiz(Request r)
		{
			var questions = new List<object>();
			foreach (Dictionary<string, string> q in LiarRows("quiz", r["sce_stage_id"]))
				questions.Add(new Dictionary<string, object>
				{
					{ "question_id", LiarCol(q, "question_id") }, { "content", LiarCol(q, "content") },
					{ "selection1", LiarCol(q, "selection1") }, { "selection2", LiarCol(q, "selection2") },
					{ "selection3", LiarCol(q, "selection3") }, { "selection4", LiarCol(q, "selection4") },
					{ "answer", LiarCol(q, "answer") }, { "score", LiarCol(q, "score") }, { "limited_seconds", 10 },
					{ "correct_message", LiarCol(q, "correct_message") }, { "failure_message", LiarCol(q, "failure_message") },
				});
			if (questions.Count == 0) return Fail(404, "no quiz for " + r["sce_stage_id"]);
			return new Dictionary<string, object> { { "character_image", "" }, { "introduct_message", "" }, { "ranks", QuizRanks }, { "questions", questions } };
		}

		// The quiz's ranks by score: a score from lower_border to upper_border gets the rank and its rewards.
		static readonly List<Dictionary<string, object>> QuizRanks = new List<Dictionary<string, object>>
		{
			new Dictionary<string, object> { { "rank", "A" }, { "tickets_reward", 1 }, { "points_reward", 10 }, { "upper_border", 100 }, { "lower_border", 50 } },
			new Dictionary<string, object> { { "rank", "B" }, { "tickets_reward", 0 }, { "points_reward", 5 }, { "upper_border", 49 }, { "lower_border", 0 } },
		};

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
			Dictionary<string, object> rank = QuizRanks.Find(k => (int)k["lower_border"] <= score && score <= (int)k["upper_border"]) ?? QuizRanks[QuizRanks.Count - 1];
			r.User.Ticket += (int)rank["tickets_reward"];
			r.User.AsPoint += (int)rank["points_reward"];
			var d = UserState(r.User);
			d["rank"] = rank["rank"];
			d["tickets_reward"] = rank["tickets_reward"];
			d["points_reward"] = rank["points_reward"];
			d["character_image"] = "";
			d["conclusion_message"] = "";
			return d;
		}

		// The selection a file waits for: a stage row's next_type once its after_sce_master_id chapter is read and until
		// that selection is made (the quiz answered or skipped; the liar or mind-liar chosen); empty otherwise. The file
		// list reads it as next_type.
		public string ResultNextType(User u, string stageId)
		{
			foreach (Dictionary<string, string> st in LiarRows("stage", stageId))
			{
				string type = LiarCol(st, "next_type");
				bool done = type == "quiz" ? u.QuizResults.ContainsKey(stageId) : u.LiarResults.ContainsKey(stageId);
				if (type.Length > 0 && u.EndedScenes.Contains(LiarCol(st, "after_sce_master_id")) && !done) return type;
			}
			return "";
		}

		// The chapter a stage goes on with after its selection: the clear or fail scene of the last choice, each time.
		public string ResultNextScene(User u, string stageId)
		{
			string result;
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
