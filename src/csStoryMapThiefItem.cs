using UnityEngine;

/// <summary>
/// One season card of the thief story map: title, subtitle, thumbnail, progress and lock.
/// </summary>
public class csStoryMapThiefItem : MonoBehaviour
{
	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private UILabel _labelSubTitle;
	[SerializeField] private UILabel _labelProgress;
	[SerializeField] private UITexture _texThumbnail;
	[SerializeField] private GameObject _objLock;

	private ThiefSeasonData _data;

	public ThiefSeasonData Data { get { return _data; } }

	public void initData(ThiefSeasonData data)
	{
		_data = data;
		name = "StoryMapThiefItem " + data.SceSeasonId;
		_labelTitle.text = data.Title;
		_labelSubTitle.text = data.SubTitle;
		_labelProgress.text = Mathf.RoundToInt(data.Progress) + "%";
		if (!string.IsNullOrEmpty(data.Thumbnail))
		{
			_texThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(data.Thumbnail);
		}
		_objLock.SetActive(data.Status == ThiefSeasonData.SceStatus.locked);
	}

	/// <summary>
	/// The season can be bought: it is not bought yet and has a price.
	/// </summary>
	public bool isEnableBuySeasonBtn()
	{
		return _data != null && !_data.IsPurchased && _data.Price > 0;
	}
}
