using UnityEngine;

/// <summary>
/// What follows a sumatori scene. Parsed from and sent as text, so the names must stay lowercase.
/// </summary>
public enum SumatoriNextType
{
	None,
	liar,
	mindliar,
	quiz,
}
