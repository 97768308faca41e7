using UnityEngine;

/// <summary>
/// Result of a finished quiz: the rank reached ("S", "A", "B"...), its rewards, and the closing
/// character and message.
/// </summary>
public class csSumatoriQuizResultInfo
{
	public string rank = string.Empty;
	public int ticketsReward;
	public int pointsReward;
	public string characterImage = string.Empty;
	public string conclusionMessage = string.Empty;
}
