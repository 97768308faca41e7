using UnityEngine;

/// <summary>
/// Error codes shown with MoveTitleFromDataError.
/// </summary>
public enum eERROR_CODE
{
	GET_TITLE_STRING_FROM_DATA = 7510,
}
