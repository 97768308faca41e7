/*
 * Turns the quiz response of one stage into a csSumatoriQuizInfo that holds its rank bands and its
 * questions. The stage id is taken from the request's own sce_stage_id parameter rather than from
 * the response. countOf sizes each array under res_data, and every field of each entry is then
 * read by index. The rank list and question list are always created, so callers get empty lists
 * rather than null when the response has no such array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gets the quiz of a stage (param sce_stage_id): its rank bands and questions.
/// </summary>
public class csNetGetQuizRequest : csNetRequest<csSumatoriQuizInfo, csNetGetQuizRequest>
{
	public csNetGetQuizRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuizGetQuiz; } }

	protected override csSumatoriQuizInfo parseContents(JSONObject jso)
	{
		// The info carries the stage id that was sent, so it stays tied to the stage it was
		// requested for.
		csSumatoriQuizInfo info = new csSumatoriQuizInfo(GetParam("sce_stage_id"));
		info.characterImage = jsoUtil.GetString(jso, "character_image");
		info.introductMessage = jsoUtil.GetString(jso, "introduct_message");

		// Ranks are added in response order. Each keeps its upper and lower border as sent, and
		// the rewards that go with that band.
		info.rankItems = new List<csSumatoriQuizInfo.Rank>();
		int rankCount = countOf(jso, "ranks");
		for (int i = 0; i < rankCount; ++i)
		{
			csSumatoriQuizInfo.Rank rank = new csSumatoriQuizInfo.Rank();
			rank.rank = jsoUtil.GetString(jso, "ranks", i, "rank");
			rank.ticketsReward = jsoUtil.GetInt(jso, "ranks", i, "tickets_reward");
			rank.pointsReward = jsoUtil.GetInt(jso, "ranks", i, "points_reward");
			rank.upperBodrer = jsoUtil.GetInt(jso, "ranks", i, "upper_border");
			rank.lowerBodrer = jsoUtil.GetInt(jso, "ranks", i, "lower_border");
			info.rankItems.Add(rank);
		}

		// Questions also keep response order. answer is read as an int alongside the four
		// selection texts, and score and the time limit are read per question.
		info.questionItems = new List<csSumatoriQuizInfo.Question>();
		int questionCount = countOf(jso, "questions");
		for (int i = 0; i < questionCount; ++i)
		{
			csSumatoriQuizInfo.Question q = new csSumatoriQuizInfo.Question();
			q.questionId = jsoUtil.GetString(jso, "questions", i, "question_id");
			q.characterImage = jsoUtil.GetString(jso, "questions", i, "character_image");
			q.content = jsoUtil.GetString(jso, "questions", i, "content");
			q.correctImage = jsoUtil.GetString(jso, "questions", i, "correct_image");
			q.correctMessage = jsoUtil.GetString(jso, "questions", i, "correct_message");
			q.failureImage = jsoUtil.GetString(jso, "questions", i, "failure_image");
			q.failureMessage = jsoUtil.GetString(jso, "questions", i, "failure_message");
			q.timeupImage = jsoUtil.GetString(jso, "questions", i, "timeup_image");
			q.timeupMessage = jsoUtil.GetString(jso, "questions", i, "timeup_message");
			q.selection1 = jsoUtil.GetString(jso, "questions", i, "selection1");
			q.selection2 = jsoUtil.GetString(jso, "questions", i, "selection2");
			q.selection3 = jsoUtil.GetString(jso, "questions", i, "selection3");
			q.selection4 = jsoUtil.GetString(jso, "questions", i, "selection4");
			q.score = jsoUtil.GetInt(jso, "questions", i, "score");
			q.answer = jsoUtil.GetInt(jso, "questions", i, "answer");
			// The time limit is read as a float, so fractional seconds from the server are kept.
			q.limitedSeconds = jsoUtil.jsoFloatRead(jso, "res_data", "questions", i, "limited_seconds");
			info.questionItems.Add(q);
		}
		return info;
	}

	private static int countOf(JSONObject jso, string key)
	{
		JSONObject node = jsoUtil.jsoFind(jso, "res_data", key);
		// A missing node, or one without a child list, counts as zero. The loops then run no
		// times.
		return (node != null && node.list != null) ? node.list.Count : 0;
	}
}
