using UnityEngine;

/// <summary>
/// Kind of a detect scenario.
/// </summary>
public enum DetectScenarioType
{
	None,
	Request,
	Investigate,
	SecondInvestigate,
	Reinvestigate,
	Ending,
	AnotherEnding,
	AnotherStory,
	Preview,
	UnreadMessage,
}
