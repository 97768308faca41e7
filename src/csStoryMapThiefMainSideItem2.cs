using UnityEngine;

/// <summary>
/// One side-story pickup on the cover-flow map: title, subtitle, thumbnail, and the new and lock
/// marks.
/// </summary>
public class csStoryMapThiefMainSideItem2 : MonoBehaviour
{
	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private UILabel _labelSubTitle;
	[SerializeField] private UITexture _texThumbnail;
	[SerializeField] private GameObject _objNew;
	[SerializeField] private GameObject _objLock;

	private ThiefSideMasterData _data;

	public ThiefSideMasterData Data { get { return _data; } }

	public void setData(ThiefSideMasterData data)
	{
		_data = data;
		_labelTitle.text = data.StageTitle;
		_labelSubTitle.text = data.StageSubTitle;
		if (!string.IsNullOrEmpty(data.ThumbnailForSeasonMap))
		{
			_texThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(data.ThumbnailForSeasonMap);
		}
		_objNew.SetActive(data.IsNew);
		_objLock.SetActive(data.IsLocked);
	}
}
