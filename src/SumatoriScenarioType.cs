using UnityEngine;

/// <summary>
/// Kind of a sumatori scenario.
/// </summary>
public enum SumatoriScenarioType
{
	None,
	MainRequest,
	MainInvestigate,
	MainReasoning,
	MainEnd,
	MainEndAnother,
	AnotherStory,
}
