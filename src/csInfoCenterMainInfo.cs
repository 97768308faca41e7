using UnityEngine;

/// <summary>
/// Reply of the info room main request: the character shown and its message, and whether a new
/// another story is waiting.
/// </summary>
public class csInfoCenterMainInfo
{
	public string characterImage = string.Empty;
	public string characterMessage = string.Empty;
	public bool isAsNew = false;
}
