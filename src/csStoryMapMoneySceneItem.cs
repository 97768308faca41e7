/*
 * Scene item built from a prefab by getItem, which binds a MoneySceneData right after loading so
 * the data is in place when Unity calls Start. Start loads the thumbnail named from that data. It
 * then shows either a locked view, with a monochrome thumbnail and no titles or markers, or a
 * normal view with titles and focus, clear, loading and new markers. OnItemSelect raises
 * evSceneItemSelect only for unlocked data, and OnDestroy drops all handlers.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ストーリーマップマネー専用のシーンアイテム.
/// </summary>
public class csStoryMapMoneySceneItem : csStoryMapMoneyItemBase
{
	/// <summary>
	/// シーンアイテム選択イベント.
	/// </summary>
	public delegate void SceneItemSelect(csStoryMapMoneySceneItem item);

	/// <summary>
	/// サムネイル画像ファイル名のサフィックス.
	/// </summary>
	private const string kSTRING_THUMB_TAIL = "_thumb";

	[SerializeField]
	private UITexture		_textureMonotoneThumbnail;	// アイコン （ロック中はモノクロにする）

	[SerializeField]
	private UILabel	_labelClear;

	[SerializeField]
	private UISprite _spriteTitleBG;

	[SerializeField]
	private UISprite _spriteLoading;

	private MoneySceneData _currentData;	//!< 選択しているシーンのデータ.

	/// <summary>
	/// 選択されているシーンデータ.
	/// </summary>
	public MoneySceneData CurrentData
	{
		get
		{
			return _currentData;
		}
	}

	public event SceneItemSelect evSceneItemSelect;

	/// <summary>
	/// アイテムの取得.
	/// </summary>
	/// <param name="parent">親ゲームオブジェクト.</param>
	/// <param name="data">シーンデータ.</param>
	/// <returns>シーンのアイテム.</returns>
	public static csStoryMapMoneySceneItem getItem(GameObject parent, MoneySceneData data)
	{
		csStoryMapMoneySceneItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryMapMoneySceneItem>(parent,"StoryMap","StoryMapMoneySceneItem");
		item.Init(data);
		return item;
	}

	#region イベント
	private void Start()
	{
		// Path is THUMB/ plus the data's Thumbnail and _thumb, e.g. Thumbnail s01 loads
		// THUMB/s01_thumb; the texture goes to whichever thumbnail widget is shown.
		Texture tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _currentData.Thumbnail + kSTRING_THUMB_TAIL);
		if(_currentData.IsLock == true)
		{
			_objLock.SetActive(true);
			_textureThumbnail.gameObject.SetActive(false);
			_textureMonotoneThumbnail.gameObject.SetActive(true);
			_textureMonotoneThumbnail.mainTexture = tex;

			_labelTitle.text = string.Empty;
			_labelSubTitle.text = string.Empty;

			_spriteFocus.gameObject.SetActive(false);
			_labelClear.gameObject.SetActive(false);
			_spriteTitleBG.gameObject.SetActive(false);
			_spriteLoading.gameObject.SetActive(false);
			_spriteNew.gameObject.SetActive(false);
		}
		else
		{
			_objLock.SetActive(false);
			_textureThumbnail.gameObject.SetActive(true);
			_textureMonotoneThumbnail.gameObject.SetActive(false);
			_textureThumbnail.mainTexture = tex;

			_labelTitle.text = _currentData.Title;
			_labelSubTitle.text = _currentData.SubTitle;

			_spriteFocus.gameObject.SetActive(_currentData.IsFocus);
			// The clear label appears only when the status is ClearStatus.Clear.
			_labelClear.gameObject.SetActive((_currentData.Status == ClearStatus.Clear)? true:false);
			_spriteTitleBG.gameObject.SetActive(true);
			_spriteLoading.gameObject.SetActive(true);
			_spriteNew.gameObject.SetActive(_currentData.IsNew);
		}
	}

	/// <summary>
	/// 破棄時に、イベントハンドラを完全削除。
	/// </summary>
	private void OnDestroy()
	{
		// Clearing the event drops every subscriber, such as the scene screen's handler.
		this.evSceneItemSelect = null;
	}

	/// <summary>
	/// 自身に、MoneySceneDataを関連付ける.
	/// </summary>
	/// <param name="data"></param>
	private void Init(MoneySceneData data)
	{
		_currentData = data;
	}
	#endregion


	#region ボタンイベント
	public void OnItemSelect()
	{
		// Locked items ignore taps even though they are displayed.
		if(_currentData.IsLock == false && evSceneItemSelect != null) {
			evSceneItemSelect(this);
		}
	}
	#endregion
}
