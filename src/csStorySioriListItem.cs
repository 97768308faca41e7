/*
 * Shows one SioriData's number, title and scene master id, and raises evTouchItem with that data
 * when the item is clicked.
 */
using UnityEngine;

/// <summary>
/// しおり一覧のアイテム.
/// </summary>
public class csStorySioriListItem : MonoBehaviour 
{
	[SerializeField] private UILabel _labelNo;
	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private UILabel _labelSceneMasterId;
	
	private SioriInfo.SioriData _data;
	
	public delegate void TouchItem(SioriInfo.SioriData data);
	
	public event TouchItem evTouchItem;

	void Start()
	{
		// Init must be called before Start runs, or the labels stay as set in the prefab.
		if (_data != null)
		{
			_labelNo.text = _data.No;
			_labelTitle.text = _data.Title;
			_labelSceneMasterId.text = _data.SceneMasterId;
		}
	}

	public void Init(SioriInfo.SioriData data)
	{
		this._data = data;
		return;
	}

	/// <summary>
	/// クリックされた時のコールバック.
	/// </summary>
	private void OnClick()
	{
		if (this.evTouchItem != null && this._data != null)
        {
			// クリックイベント送信.
			this.evTouchItem(this._data);
		}

		return;
	}
}
