using UnityEngine;

/// <summary>
/// The small character on the money map field. It shows the one child named after the season id
/// (for example "01") and hides the others.
/// </summary>
public class csMiniCharaManager : MonoBehaviour
{
	public void showCharWithSeasonId(string sceSeasonId)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(child.name == sceSeasonId);
		}
	}
}
