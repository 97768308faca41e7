using UnityEngine;

/// <summary>
/// Field names shared by the server replies.
/// </summary>
public static class csConstantCode
{
	public const string RES_DATA = "res_data";
}
