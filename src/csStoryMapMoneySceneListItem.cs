using UnityEngine;

/// <summary>
/// シーンリストアイテム.
/// </summary>
public class csStoryMapMoneySceneListItem : MonoBehaviour
{
	/// <summary>
	/// アイテム選択時コールバックのタイプ.
	/// </summary>
	public delegate void TouchItem(MoneySceneData data);

	/// <summary>
	/// タイトル名称.
	/// </summary>
	[SerializeField]
	private UILabel _labelTitle;

	/// <summary>
	/// 管理しているマネーシーンデータ.
	/// </summary>
	private MoneySceneData _data;

	public event TouchItem evTouchItem;

	private void Start()
	{
		// The title is only set when initData was called before Start; otherwise the label keeps
		// its prefab text.
		if( _data != null)
		{
			_labelTitle.text	= _data.Title;
		}
	}

	/// <summary>
	/// 初期化時、データをしようしていく.
	/// </summary>
	/// <param name="data">シーンデータ.</param>
	public void initData(MoneySceneData data)
	{
		_data	= data;
	}

	/// <summary>
	/// ボタンイベント.
	/// </summary>
	public void OnClick()
	{
		// A tap with no subscriber does nothing; the data passed on can be null if initData was
		// never called.
		if(evTouchItem != null)
		{
			evTouchItem(_data);
		}
	}
}
