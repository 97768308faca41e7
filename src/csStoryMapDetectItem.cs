/*
 * Shows one detective stage as a card on the story map. getItem loads the prefab, names it by sort
 * order, adds a tutorial button id for one stage, and calls Init to store the stage data and
 * fade-in delay before Unity runs Start. Start fades the widget in and fills the card from the
 * data. UpdateView sets the sprites, textures and sale title; for locked stages, UpdateLockView
 * then hides most of that and shows the lock panel with its condition messages. Taps reach
 * evItemSelect subscribers only for stages that are not locked.
 */
using System;
using UnityEngine;

public class csStoryMapDetectItem : MonoBehaviour
{
	/// <summary>
	/// Only the stage with the id below gets a tutorial button, registered under this tutorial
	/// identifier.
	/// </summary>
	private const string kTUTORIAL_DETECT_ITEM_TUTORIAL_ID = "TU00006";
	private const string kTUTORIAL_DETECT_ITEM_STAGE_ID    = "00_01_02";

	private const string kSPRITENAME_SALETITLE_NORMAL     = "";
	/// <summary>
	/// The normal-sale and first-limit titles use the same sprite.
	/// </summary>
	private const string kSPRITENAME_SALETITLE_NORMALSALE = "img_home_sale02";
	private const string kSPRITENAME_SALETITLE_FIRSTLIMIT = "img_home_sale02";
	private const string kSPRITENAME_SALETITLE_DAYLIMIT   = "img_home_sale01";

	private const string kSPRITENAME_BG_NORMAL        = "bg_home_card";
	private const string kSPRITENAME_BG_PURCHASED     = "bg_home_card_charge";

	private const string kSPRITENAME_TAG_MIDOKU       = "img_tag_midoku";
	private const string kSPRITENAME_TAG_SOUSACHU     = "img_tag_sousachu";
	private const string kSPRITENAME_TAG_MIKAIKETU    = "img_tag_mikaiketu";
	private const string kSPRITENAME_TAG_KAIKETU      = "img_tag_kaiketu";

	/// <summary>
	/// The static helpers below join these prefixes with stage fields; texture names are loaded
	/// from THUMB/, and the other names are used as sprite names.
	/// </summary>
	private const string kSPRITENAME_TITLE            = "tex_file_";

	private const string kTEXTURENAME_OWNERICON       = "icon_card_";
	private const string kTEXTURENAME_OWNERCONTENTS   = "tex_irainin_";

	private const string kSPRITENAME_BODYICON         = "bodyicon_";
	private const string kSPRITENAME_BODYNAME         = "tex_body_";



	[SerializeField]
	private UIWidget _widget;

	[SerializeField]
	private UISprite  _spriteBG;

	[SerializeField]
	private UITexture _textureThumbnail;

	[SerializeField]
	private UITexture _textureMonotoneThumbnail;

	[SerializeField]
	private UISprite  _spriteBodyThumbnail;

	[SerializeField]
	private UITexture _textureTitle;

	[SerializeField]
	private UISprite  _spriteStatus;

	[SerializeField]
	private UITexture _textureContents;

	[SerializeField]
	private UISprite  _spriteBodyName;

	[SerializeField]
	private UIPanel   _panelLock;

	[SerializeField]
	private UILabel _labelLockMessages;

	[SerializeField]
	private UIPanel   _panelSale;

	[SerializeField]
	private UISprite  _spriteSaleTitle;

	[SerializeField]
	private UISprite  _spriteSaleTitleShadow;

	/// <summary>
	/// getItem sets this only for the tutorial stage; on other cards it keeps whatever the
	/// serialized field holds.
	/// </summary>
	[SerializeField]
	private csTutorialButtonId _tutorialButtonId;


	private DetectStageData _currentData;
	public  DetectStageData CurrentData { get { return _currentData; } }

	/// <summary>
	/// Default fade-in delay; Init overwrites it with the value passed to getItem before Start
	/// reads it.
	/// </summary>
	private float _delay = 0.1f;

	// Delegate
	public delegate void ItemSelect(DetectStageData data);
	public event ItemSelect evItemSelect;
	
	public UIWidget Widget { get { return _widget; } }


	/**
	 * @brief アイテム生成
	 */
	public static csStoryMapDetectItem getItem(GameObject parent, DetectStageData data, float delay)
	{
		var ret = csAssistFunc.LoadTargetProjectPrefab<csStoryMapDetectItem>(parent, "StoryMap", "StoryMapDetectItem");
		// Sort is zero-padded to three digits, e.g. Sort 7 gives "StoryMapDetectItem007"; the same
		// name also becomes the tutorial button's event.
		var name = "StoryMapDetectItem" + data.Sort.ToString("000");
		ret.name = name;

		if (data.StageID.Equals(kTUTORIAL_DETECT_ITEM_STAGE_ID))
		{
			ret._tutorialButtonId = ret.gameObject.AddComponent<csTutorialButtonId>();
			ret._tutorialButtonId.Identifier = kTUTORIAL_DETECT_ITEM_TUTORIAL_ID;
			ret._tutorialButtonId.BtnEvent = name;
		}

		// Init runs here, before Unity calls Start on the new object, so Start and ShowAnimation
		// see the data and the delay.
		ret.Init(data, delay);

		return ret;
    }



	/**
	 * @brief 読み込み状態画像名
	 */
	public static string StatusSpriteName(DetectStageData data)
	{
		if (data.Status == DetectClearStatus.Unread)     return kSPRITENAME_TAG_MIDOKU;
		if (data.Status == DetectClearStatus.Reading)    return kSPRITENAME_TAG_SOUSACHU;
		if (data.Status == DetectClearStatus.Unsolving)  return kSPRITENAME_TAG_MIKAIKETU;
		if (data.Status == DetectClearStatus.Clear)      return kSPRITENAME_TAG_KAIKETU;
		// Lock and any other status get no tag sprite.
		return string.Empty;
	}
	
	/**
	 * @brief 背景名
	 */
	public static string BGSpriteName(DetectStageData data)
	{
		return data.IsPurchased ? kSPRITENAME_BG_PURCHASED : kSPRITENAME_BG_NORMAL;
	}

	/**
	 * @brief タイトルテクスチャ
	 */
	public static string StageTitleSpriteName(DetectStageData data)
	{
		// e.g. FileNo 3 gives "tex_file_3", which UpdateView loads from THUMB/.
		return kSPRITENAME_TITLE + data.FileNo;
	}

	public static string StageOwnerThumbnailTextureName(DetectStageData data)
	{
		return kTEXTURENAME_OWNERICON + data.Thumbnail;
	}

	public static string StageContentsThumbnailTextureName(DetectStageData data)
	{
		return kTEXTURENAME_OWNERCONTENTS + data.Contents;
	}
	
	public static string StageContentsLockThumbnailTextureName(DetectStageData data)
	{
		// Only UpdateLockView uses this, in place of the Contents image.
		return kTEXTURENAME_OWNERCONTENTS + data.ContentsLock;
	}

	/**
	 * @brief 登場人物アイコン
	 */
	public static string StageBodyIconSpriteName(DetectStageData data)
	{
		// The character number goes through the character table to get a file-name part, and the
		// icon and name sprites share that part.
		return kSPRITENAME_BODYICON + C.GM().StrMgr.CharInfo.getFileName(data.BodyUCharNo.ToString());
	}

	/**
	 * @brief 登場人物名
	 */
	public static string StageBodyNameSpriteName(DetectStageData data)
	{
		return kSPRITENAME_BODYNAME + C.GM().StrMgr.CharInfo.getFileName(data.BodyUCharNo.ToString());
	}

	void Start()
	{
		// The fade starts for every status, including those the switch below leaves unfilled.
		ShowAnimation();
		switch (_currentData.Status)
		{
			case DetectClearStatus.Lock:
				// A locked card gets the full view first, so its background and sprites are set,
				// and UpdateLockView then hides what a locked card must not show.
				UpdateView();
				UpdateLockView();
			break;
			case DetectClearStatus.Unread:
			case DetectClearStatus.Reading:
			case DetectClearStatus.Unsolving:
			case DetectClearStatus.Clear:
				UpdateView();
			break;
			// Statuses not listed keep the prefab's look.
			default:
			break;
		}
	}

	private void ShowAnimation()
	{
		// Starts almost transparent so nothing shows before the delayed tween begins raising alpha
		// through evUpdate.
		_widget.alpha = 0.01f;

		iTweenManager.PlayWithHashTable
		(
			0.01f,
			1.0f,
			0.1f,
			_delay,
			"evUpdate",
			iTween.EaseType.linear.ToString(),
			iTween.LoopType.none,
			gameObject,
			"evEnd",
			gameObject
		);

	}

	private void evUpdate(float v)
	{
		// The tween calls this with each new value.
		_widget.alpha = v;
	}

	private void evEnd()
	{

	}

	private void UpdateView()
	{
		// Hidden first so that only the sale check below can bring the sale panel back.
		_panelLock.alpha = 0;        // ロックパネル消しとく
		_panelSale.alpha = 0; // パークセール消しとく

		_spriteBG.spriteName              = BGSpriteName(_currentData);
		_spriteStatus.spriteName          = StatusSpriteName(_currentData);
		_spriteBodyThumbnail.spriteName   = StageBodyIconSpriteName(_currentData);
		_spriteBodyName.spriteName        = StageBodyNameSpriteName(_currentData);

		Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + StageTitleSpriteName(_currentData));
		_textureTitle.mainTexture = tex;

		Texture2D thumbTex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + StageOwnerThumbnailTextureName(_currentData));
		_textureThumbnail.mainTexture = thumbTex;
		_textureMonotoneThumbnail.mainTexture = thumbTex; // 入手済みのコンテンツは未入手のコンテンツの上に被せる用

		// Locked stages get their contents image from UpdateLockView instead.
		if (_currentData.Status != DetectClearStatus.Lock)
		{
			Texture2D contentsTex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + StageContentsThumbnailTextureName(_currentData));
			_textureContents.mainTexture = contentsTex;
		}

		// A texture that failed to load hides its widget instead of showing an empty frame.
		if (_textureThumbnail.mainTexture == null)
		{
			_textureThumbnail.alpha = 0;
		}
		if (_textureMonotoneThumbnail.mainTexture == null)
		{
			_textureMonotoneThumbnail.alpha = 0;
		}
		if (_textureContents.mainTexture == null)
		{
			_textureContents.alpha = 0;
		}
		
		// パークセール対象
		csCoinInfo coin = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(_currentData.CoinId);
		// The sale panel needs a known coin, a stage not yet purchased and an identity other than
		// NR.
		if (coin != null && !_currentData.IsPurchased && coin.Identity != csCoinInfo.CoinIdentityKind.NR)
		{
			_panelSale.alpha = 1;
			// タイトル表示切り替え
			if (coin.Identity == csCoinInfo.CoinIdentityKind.NS) _spriteSaleTitle.spriteName = kSPRITENAME_SALETITLE_NORMALSALE;
			if (coin.Identity == csCoinInfo.CoinIdentityKind.FL) _spriteSaleTitle.spriteName = kSPRITENAME_SALETITLE_FIRSTLIMIT;
			if (coin.Identity == csCoinInfo.CoinIdentityKind.DL) _spriteSaleTitle.spriteName = kSPRITENAME_SALETITLE_DAYLIMIT;
			
			_spriteSaleTitleShadow.spriteName = _spriteSaleTitle.spriteName;
			// Both sprites are resized to the native size of the chosen sprite.
			_spriteSaleTitle.MakePixelPerfect();
			_spriteSaleTitleShadow.MakePixelPerfect();
		}
	}

	private void UpdateLockView()
	{
		_panelLock.alpha = 1; // ロックパネル表示しとく
		_textureMonotoneThumbnail.alpha = 1; // 未入手のコンテンツは上のレイヤーでモノクロで描写したいので表示しておく

		_spriteBG.spriteName                = BGSpriteName(_currentData);
		// These alpha settings override what UpdateView has just shown.
		_textureThumbnail.alpha             = 0;
		_textureContents.alpha              = 0;
		_spriteBodyThumbnail.alpha          = 0;
		_spriteStatus.alpha                 = 0;
		_spriteBodyName.alpha               = 0;
		_panelSale.alpha                    = 0;

		// The two condition messages go on separate lines; C# string concatenation treats a null
		// message as empty.
		_labelLockMessages.text = _currentData.Condition01Message + "\n" + _currentData.Condition02Message;

		if (_currentData.Status == DetectClearStatus.Lock)
		{
			// The lock image replaces the Contents texture and is made visible; if it fails to
			// load, the null check below hides it again.
			Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + StageContentsLockThumbnailTextureName(_currentData));
			_textureContents.mainTexture = tex;
			_textureContents.alpha = 1;
		}

		if (_textureThumbnail.mainTexture == null)
		{
			_textureThumbnail.alpha = 0;
		}

		if (_textureMonotoneThumbnail.mainTexture == null)
		{
			_textureMonotoneThumbnail.alpha = 0;
		}

		if (_textureContents.mainTexture == null)
		{
			_textureContents.alpha = 0;
		}
	}

	void OnDestroy()
	{
		// Same reason as in the detail tile: no listener stays referenced after destroy.
		evItemSelect = null;
	}
	
	private void Init(DetectStageData data, float delay)
	{
		_currentData = data;
		_delay = delay;
	}


	public void OnItemSelect()
	{
		// Locked cards ignore taps, and with no subscriber nothing happens.
		if (_currentData.Status != DetectClearStatus.Lock && evItemSelect != null)
		{
			evItemSelect(_currentData);
		}
	}


}
