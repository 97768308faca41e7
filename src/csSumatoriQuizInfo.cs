/*
 * Plain data for one stage's quiz, with stage id, intro text, rank rows and questions. The
 * constructor sets only the stage id, so rankItems and questionItems stay null until assigned.
 * Question.GetSelection maps answer numbers 1 to 4 onto the four selection fields.
 */
using System.Collections.Generic;

public class csSumatoriQuizInfo
{
	public string sceStageId;
	public string characterImage;
	public string introductMessage;
	public List<Rank> rankItems;
	public List<Question> questionItems;
	
	public csSumatoriQuizInfo(string sceStageId)
	{
		this.sceStageId = sceStageId;
	}

	public class Rank
	{
		public string rank;
		public int ticketsReward;
		public int pointsReward;
		public int upperBodrer;
		public int lowerBodrer;
		
		public Rank()
		{
		}
	}

	public class Question
	{
		public string questionId;
		public string characterImage;
		public string content;
		public string correctImage;
		public string correctMessage;
		public string failureImage;
		public string failureMessage;
		public string timeupImage;
		public string timeupMessage;
		public string selection1;
		public string selection2;
		public string selection3;
		public string selection4;
		public int score;
		public int answer;
		public float limitedSeconds;
		
		public Question()
		{
		}
		
		/// <summary>
		/// Any number outside 1 to 4, including 0, falls back to selection1.
		/// </summary>
		public string GetSelection(int number)
		{
			if (number == 1)
			{
				return this.selection1;
			}
			else if (number == 2)
			{
				return this.selection2;
			}
			else if (number == 3)
			{
				return this.selection3;
			}
			else if (number == 4)
			{
				return this.selection4;
			}
			
			return this.selection1;
		}
	}
}
