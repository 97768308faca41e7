using UnityEngine;

/// <summary>
/// Finds players whose advertising id is missing or all zeros (a device that refuses ad tracking
/// reports "00000000-0000-0000-0000-000000000000").
/// </summary>
public class csUUIDZeroProblem
{
	public bool IsProblemUser
	{
		get
		{
			string id = C.GM().advertisersId;
			if (string.IsNullOrEmpty(id))
			{
				return true;
			}
			return id.Replace("0", string.Empty).Replace("-", string.Empty).Length == 0;
		}
	}
}
