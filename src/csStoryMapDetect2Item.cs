using System;
using DG.Tweening;
using UnityEngine;

public class csStoryMapDetect2Item : MonoBehaviour
{
	// ------------------------------------------------------------
	// 声明
	// ------------------------------------------------------------
	private const string kTUTORIAL_DETECT_ITEM_TUTORIAL_ID = "TU00006";
	private const string kTUTORIAL_DETECT_ITEM_STAGE_ID = "00_01_02";
	private const string kSPRITENAME_SALETITLE_NORMAL = "";
	private const string kSPRITENAME_SALETITLE_NORMALSALE = "img_home_sale02";
	private const string kSPRITENAME_SALETITLE_FIRSTLIMIT = "img_home_sale02";
	private const string kSPRITENAME_SALETITLE_DAYLIMIT = "img_home_sale01";


	// 最大拡大率
	private const float MAXSCALE = 1f;
	// 最小拡大率
	private const float MINSCALE = 0.8f;

	// 自身の位置より何距離以下で拡大するか(minが最大値)
	private const float SCALETHRESHOLDDISTANCE_MIN = 1f;
	// 自身の位置より何距離超で最小とするか(maxが最小)
	private const float SCALETHRESHOLDDISTANCE_MAX = 2f;

	// 最大拡大
	private const float MAXADDSCALE = 0.19999999F;

	// 拡大率決定時に使用する基準距離
	private const float DISTANCESPAN = 1F;

	[SerializeField]
	private UITexture _textureMain = null;

	[SerializeField]
	private UISprite _statusUnreadBottom = null;

	[SerializeField]
	private UISprite _statusUnreadTop = null;

	[SerializeField]
	private UISprite _statusReadingBottom = null;

	[SerializeField]
	private UISprite _statusReadingTop = null;

	[SerializeField]
	private UISprite _statusDone = null;

	[SerializeField]
	private UIPanel _panelSale = null;

	[SerializeField]
	private UISprite _spriteSaleTitle = null;
	
	[SerializeField]
	private UISprite _spriteSaleTitleShadow = null;
	
	[SerializeField]
	private csTutorialButtonId _tutorialButtonId = null;

	/// 現在のデータ
	private DetectStageData currentData;

	/// 現在ファイルデータ
	private DetectFileData currentFileData;

	/// ファイルindex
	private int fileindex;

	/// サムネイル番号
	private string thumbnail;

	private csStoryMapDetect2ItemSaleTimer _sale = null;


	// ------------------------------------------------------------
	// イベント
	// ------------------------------------------------------------

	// 選択時のイベント
	public delegate void ItemSelect(DetectStageData data, DetectFileData fileData);
	private ItemSelect itemSelectHandler;

	public event ItemSelect evItemSelect
	{
		add {
			itemSelectHandler += value;
		}

		remove {
			itemSelectHandler -= value;
		}
	}


	// ------------------------------------------------------------
	// プロパティ
	// ------------------------------------------------------------

	/// 現在のデータ
	public DetectStageData CurrentData {
		get {
			return this.currentData;
		}
	}

	// ------------------------------------------------------------
	// メソッド
	// ------------------------------------------------------------
	
	private void Start ()
	{
		// 状態によって処理が分かれる
		switch (this.currentData.Status) {
		case DetectClearStatus.Unread:
		case DetectClearStatus.Reading:
		case DetectClearStatus.Unsolving:
		case DetectClearStatus.Clear:
			this.UpdateView ();
			break;
		}
	}

	void OnDestroy()
	{
		// イベント削除
		this.itemSelectHandler = null;
	}

	public void OnItemSelect()
	{
		// 状態によって処理が分かれる
		if (this.currentData.Status == DetectClearStatus.Lock) {
			return;
		}

		if( currentData.PageGroup == DetectPageGroupKind.CommingSoon )
		{
			return;	// Comming Soonはまだ見れない
		}

		// 選択時のイベント発行
		if (this.itemSelectHandler != null) {
			this.itemSelectHandler ( this.currentData, this.currentFileData );
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="parent">Parent.	親オブジェクト</param>
	/// <param name="data">Data.		データ</param>
	public static csStoryMapDetect2Item getItem(GameObject parent, DetectStageData data, DetectFileData fileData)
	{
		csStoryMapDetect2Item item = csAssistFunc.LoadTargetProjectPrefab<csStoryMapDetect2Item> (parent, "StoryMap", "StoryMapDetectItem");
		
		string name = "StoryMapDetectItem" + data.Sort.ToString("000");
		item.name = name;
		item.thumbnail = data.Thumbnail;
		item.fileindex  = data.Sort;
		item.currentFileData = fileData;
		// チュートリアル用のボタンがあればID、イベント追加
		if (data.StageID.Equals (kTUTORIAL_DETECT_ITEM_STAGE_ID)) {
			item._tutorialButtonId = item.gameObject.AddComponent<csTutorialButtonId> ();
			item._tutorialButtonId.Identifier = kTUTORIAL_DETECT_ITEM_TUTORIAL_ID;
			item._tutorialButtonId.BtnEvent = name;
		}

		item.Init (data);
		return item;

	}

	/// <summary>
	/// データを初期化.
	/// </summary>
	/// <param name="data">Data. データ</param>
	private void Init (DetectStageData data)
	{
		this.currentData = data;
	}

	/// <summary>
	/// 見た目更新.
	/// </summary>
	private void UpdateView()
	{
		this._panelSale.alpha = 0F;

		string textureName = "home_file_" + thumbnail;
		string file = "THUMB/" + textureName;
		
		Texture2D uiTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile (file);

		if (uiTexture)
		{
			this._textureMain.mainTexture = uiTexture;
		}
		else
		{
			MyDebug.Log("Nothing found at: " + file);
		}
		
		bool isUnreadBottom = false;
		bool isUnreadTop = false;
		bool isReadingBottom = false;
		bool isReadingTop = false;
		bool isDone = false;
		
		int isBottom;
		if (csAssistFunc.ToInt(this.currentFileData.Thumbnail) % 2 == 0) {
			isBottom = 0;
		} else {
			isBottom = 1;
		}

		bool isBottomSide = (isBottom != 0);
		
		var status = this.currentFileData.Filestatus();
		switch (status) {
		// init
		case DetectFileStatus.Unread:

			if (isBottomSide) {
				isUnreadBottom = true;
			} else {
				isUnreadTop = true;
			}
			break;
		// update
		case DetectFileStatus.Reading:
			
			if (isBottomSide) {
				isReadingBottom = true;
			} else {
				isReadingTop = true;
			}
			
			break;

		// finish
		case DetectFileStatus.Done:
			isDone = true;
			break;
		
		// none
		case DetectFileStatus.CommingSoon:
			break;
		
		default:
			MyDebug.Log("Unhandled DetectFileStatus: " + status.ToString());
			break;
		} 
		
		// 初期化用、更新用
		this._statusUnreadBottom.gameObject.SetActive (isUnreadBottom);
		this._statusUnreadTop.gameObject.SetActive (isUnreadTop);
		
		// 更新用
		this._statusReadingBottom.gameObject.SetActive (isReadingBottom);
		this._statusReadingTop.gameObject.SetActive (isReadingTop);
		
		// 読了用
		this._statusDone.gameObject.SetActive (isDone);

		
		
		// セール
		csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId( this.currentData.CoinId );
		if( coinInfo != null && this.currentData.IsPurchased == false && coinInfo.Identity != csCoinInfo.CoinIdentityKind.NR )
		{
			this._panelSale.alpha = 1F;
			
			if( coinInfo.Identity == csCoinInfo.CoinIdentityKind.NS )	this._spriteSaleTitle.spriteName = kSPRITENAME_SALETITLE_NORMALSALE;
			if( coinInfo.Identity == csCoinInfo.CoinIdentityKind.FL )	this._spriteSaleTitle.spriteName = kSPRITENAME_SALETITLE_FIRSTLIMIT;
			if( coinInfo.Identity == csCoinInfo.CoinIdentityKind.DL )	this._spriteSaleTitle.spriteName = kSPRITENAME_SALETITLE_DAYLIMIT;
			
			// 影用も設定
			this._spriteSaleTitleShadow.spriteName = this._spriteSaleTitle.spriteName;
			
			this._spriteSaleTitle.MakePixelPerfect();
			this._spriteSaleTitleShadow.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// update処理
	/// </summary>
	void Update ()
	{
		#if true
		// 位置によるScale
		var thisTransform = this.GetComponent<Transform>();

		float distance = Math.Abs(thisTransform.position.x);

		float scale = 0F;
		if(SCALETHRESHOLDDISTANCE_MIN >= distance)
		{
			scale = MAXSCALE;
		}
		else if(SCALETHRESHOLDDISTANCE_MAX <= distance)
		{
			scale = MINSCALE;
		}
		else {

			float communeDistance = distance - SCALETHRESHOLDDISTANCE_MIN;
			float distanceParSpan = communeDistance / DISTANCESPAN;

			float addScale = MAXADDSCALE * distanceParSpan;
			scale = MAXSCALE - addScale;
		}

		var localScale = thisTransform.localScale;
		localScale.x = scale;
		localScale.y = scale;
		thisTransform.localScale = localScale;
		#endif


		#if true
		// 先着数Time初期化
		var storyInfoDetect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		if(storyInfoDetect != null && currentFileData != null && storyInfoDetect.NowSaleStageId != null && storyInfoDetect.IsNowSaleTime && storyInfoDetect.NowSaleStageId.Equals(currentFileData.SceStageId) && this._sale == null)
		{
			this._sale = csAssistFunc.LoadTargetProjectPrefab<csStoryMapDetect2ItemSaleTimer>(this.gameObject, "StoryMap", "ObjSale");
			this._sale.transform.localPosition = new Vector3(250F, -250F, 0F);
		}
		#endif
	}
}
