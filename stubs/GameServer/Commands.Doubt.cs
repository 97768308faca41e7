// Stand-in for the game's server: THIEF's doubt part (csDoubtPartPage). Its questions are data/server/t_doubt.xml,
// one row a question (sce_stage_id, doubt_id, content, correct_msg, failure_msg, chain_count, consumed_hp, answer
// T left door / D right door, add_free_coin for a right answer), in file order; the hint (Y / N) is the player's while
// the player holds the hint item (t_keyitems doubtpart_hint_sale_id). A run with no wrong answer ends GG (perfect),
// one with some right answers NN (normal), one without BB (bad: the retry).
using System.Collections.Generic;

namespace GameServer
{
	public partial class User
	{
		public Dictionary<string, int> DoubtAnswered = new Dictionary<string, int>();
		public Dictionary<string, int> DoubtRight = new Dictionary<string, int>();
		public Dictionary<string, string> DoubtOutcomes = new Dictionary<string, string>();
		public Dictionary<string, int> DoubtCoins = new Dictionary<string, int>();
		// The season's clears, with the doubt outcomes, make the season's result (Commands.Story.cs, endScene).
		public Dictionary<string, int> SeasonClears = new Dictionary<string, int>();
	}

	public partial class Server
	{
		partial void RegisterDoubtCommands()
		{
			_commands["/apiDoubt/startDoubt"] = r => DoubtNext(r, false);
			_commands["/apiDoubt/getDoubt"] = r => DoubtNext(r, true);
			_commands["/apiDoubt/endDoubt"] = DoubtEnd;
		}

		List<Dictionary<string, string>> DoubtQuestions(string stage)
		{
			return ServerRows("t_doubt.xml").FindAll(q => MapCol(q, "sce_stage_id") == stage);
		}

		static string DoubtEdType(int right, int total)
		{
			return right == total ? "GG" : right > 0 ? "NN" : "BB";
		}

		// startDoubt begins the stage's run from its first question; getDoubt answers the question asked
		// (doubt_select against its answer) and gives the next, or the end marker when none is left.
		object DoubtNext(Request r, bool answer)
		{
			string stage = r["sce_stage_id"];
			var questions = DoubtQuestions(stage);
			if (questions.Count == 0) return Fail(404, "no doubt part for " + stage);
			User u = r.User;
			if (!answer)
			{
				u.DoubtAnswered[stage] = 0;
				u.DoubtRight[stage] = 0;
				u.DoubtCoins[stage] = 0;
			}
			int done;
			u.DoubtAnswered.TryGetValue(stage, out done);
			var d = UserState(u);
			if (answer)
			{
				if (!u.DoubtRight.ContainsKey(stage)) return Fail(400, "the doubt part is not started");
				if (done >= questions.Count) return Fail(400, "no question left");
				if (MapCol(questions[done], "doubt_id") != r["doubt_id"]) return Fail(400, "not the question asked");
				bool right = MapCol(questions[done], "answer") == r["doubt_select"];
				d["answer_result"] = right ? "Y" : "N";
				if (right)
				{
					u.DoubtRight[stage]++;
					u.DoubtCoins[stage] += StNum(questions[done], "add_free_coin");
				}
				u.DoubtAnswered[stage] = ++done;
			}
			d["total_number"] = questions.Count;
			d["current_number"] = System.Math.Min(done + 1, questions.Count);
			d["next_doubt_id"] = "";
			d["ed_type"] = "";
			if (done < questions.Count)
			{
				foreach (var kv in questions[done]) d[kv.Key] = kv.Value;
				d["next_doubt_id"] = MapCol(questions[done], "doubt_id");
				d["hint"] = u.Items.GetValueOrDefault(KeyItem("doubtpart_hint_sale_id")) > 0 ? "Y" : "N";
			}
			else
			{
				d["ed_type"] = DoubtEdType(u.DoubtRight[stage], questions.Count);
			}
			return d;
		}

		// The run played to its end: its outcome and the coins of its right answers count for the season's result; the first
		// end of the stage's doubt part credits those coins to the free coins.
		object DoubtEnd(Request r)
		{
			string stage = r["sce_stage_id"];
			User u = r.User;
			var questions = DoubtQuestions(stage);
			int right;
			if (!u.DoubtRight.TryGetValue(stage, out right) || u.DoubtAnswered[stage] < questions.Count) return Fail(400, "the doubt part is not played to its end");
			u.DoubtOutcomes[stage] = DoubtEdType(right, questions.Count) == "GG" ? "perfect" : "normal";
			if (u.EndedStages.Add(stage + ":doubt") && u.DoubtCoins[stage] > 0) Give(u, new Dictionary<string, string> { { "item_id", "free_coin" }, { "cnt", u.DoubtCoins[stage].ToString() } });
			return UserState(u);
		}
	}
}
