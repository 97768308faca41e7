using UnityEngine;

/// <summary>
/// Kind of scenario. The value travels as the swap data init type (a byte), so the numbers matter.
/// </summary>
public enum StoryType
{
	NONE = 0,
	None = 0,
	MAINSTORY = 1,
	MAINSTORY_RETRY = 2,
	SUBSTORY = 3,
	REMIND = 4,
	TESTSTORY = 5,
	BlurStory = 6,
	BlurStory2 = 7,
	SIDESTORY = 8,
	SIDE_BETWEEN_MAIN = 9,
}
