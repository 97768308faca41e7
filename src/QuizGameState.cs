using UnityEngine;

namespace Sumatori.Quiz
{
	/// <summary>
	/// Steps of the result quiz game.
	/// </summary>
	public enum QuizGameState
	{
		StartGame,
		StartQuestion,
		WaitingSelect,
		DidSelected,
		FinishQuestion,
		CloseCards,
		FinishQuizGame,
	}
}
