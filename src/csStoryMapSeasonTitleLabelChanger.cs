using UnityEngine;

/// <summary>
/// The season title over the thief story map: the season number and title of the centred card.
/// </summary>
public class csStoryMapSeasonTitleLabelChanger : MonoBehaviour
{
	[SerializeField] private UILabel _labelSeason;
	[SerializeField] private UILabel _labelTitle;

	private string _sceSeasonId;

	public void setSeasonId(string sceSeasonId, string title)
	{
		if (sceSeasonId == _sceSeasonId && _labelTitle.text == title)
		{
			return;
		}
		_sceSeasonId = sceSeasonId;
		_labelSeason.text = csAssistFunc.ToInt(sceSeasonId).ToString();
		_labelTitle.text = title;
	}
}
