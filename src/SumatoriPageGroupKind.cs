using UnityEngine;

/// <summary>
/// Group a sumatori file is listed under. Parsed from data by name.
/// </summary>
public enum SumatoriPageGroupKind
{
	None,
	Main,
	Sub,
	AsNormal,
	AsPremium,
	AsSeries,
}
