using UnityEngine;

/// <summary>
/// The phone shown on the THIEF side-story page: it shows the side story that was last opened, with
/// the "new" icon while that story is new.
/// </summary>
public class csMoePhone : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelTitle;
	[SerializeField]
	private GameObject _objNewIcon;

	public void NeedRefreshMoePhone(ThiefSideMasterData data)
	{
		_labelTitle.text = data.StageTitle;
		_objNewIcon.SetActive(data.IsNew);
	}
}
