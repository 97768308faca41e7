/*
 * Holds data records for seasons, stages, side stories, shop items, local push notifications,
 * memos and phone chat lines. Each record is built from string fields and turned into enums, flags
 * and numbers. Seasons, side entries and stages follow a two-step pattern. One constructor fills
 * master fields, another builds a status-only object from server values, and a merge method copies
 * those status fields into the existing master object with the same ID. Side entries read their
 * display fields from ThiefStageData through the stage manager, so stage data must be loaded
 * before seasons are built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//==============================
// テーブル情報管理
//==============================
#region
public class ThiefSideMasterData
{
	private string						_seasonId;			// ステージS情報とニュース情報が紐づいたシーズンID。
	private int							_charNo;			// タイトルに表示するキャラクターNo。
	private string						_stageId;			// シーズンID紐づいたステージID。
	private string						_stageTitle;		// シーズンに表示するタイトル名。
	private string						_stageSubTitle;		// シーズンに表示するタイトルのサブ名。
	private string						_thumbnailForSeasonMap;//mapと紐付いてるステージS用サムネイル
	private bool						_isLocked = true;	// ロック状態。
	private bool						_isUnRead = true;	// 未読状態。
	private bool						_isNew = false;		// NewIcon有効
	private int							_needCoin = 0;		// 購入のために必要なコイン。
	/// <summary>
	/// Kept at the time of construction only when the stage lookup below fails or the ID has the
	/// wrong length; otherwise it is replaced by the stage's date.
	/// </summary>
	private DateTime					_dateTime = DateTime.Now;
	private ThiefStageData.SideTypes	_sideType = ThiefStageData.SideTypes.None;

	/// <summary>
	/// Display fields are filled only for an 8-character ID shaped like "00_00_00". For any other
	/// ID, or when no stage data is found, every field keeps its initializer and _stageId stays
	/// null, so mergeSideStatus later ignores this object.
	/// </summary>
	public ThiefSideMasterData(string stageId)
	{
		if(!string.IsNullOrEmpty(stageId) && (stageId.Length == "00_00_00".Length))
		{
			ThiefStageData data = C.GM().StrMgr.SceStage.getThiefStageData(stageId);
			if(data == null)
			{
				MyDebug.Log("no stage data = " + stageId);
				return;
			}

			_stageTitle					= data.StageTitle;
			_stageSubTitle				= data.StageSubTitle;
			_thumbnailForSeasonMap		= data.Thumbnail;
			_charNo						= data.CharNo;
			// The season ID is the first two characters, e.g. "01_02_03" gives "01".
			_seasonId					= stageId.Substring(0, "00".Length);
			_stageId					= stageId;
			_sideType					= data.SideType;
			_dateTime					= data.SSDate;
		}
	}

	/// <summary>
	/// Builds a status-only object for mergeSideStatus. Each flag is true only for an exact,
	/// case-sensitive "Y", and titles, thumbnail, character and side type stay unset.
	/// </summary>
	public ThiefSideMasterData(string stageId, string isLocked, string isUnread, string isNew, string needCoin)
	{
		_stageId	= stageId;
		_isLocked	= isLocked.Equals("Y");
		_isUnRead	= isUnread.Equals("Y");
		_isNew		= isNew.Equals("Y");
		_needCoin	= csAssistFunc.ToInt(needCoin);
	}

	public string SeasonId				{ get { return this._seasonId; } }
	public int CharNo					{ get { return this._charNo; } }
	public string StageId				{ get { return this._stageId; } }
	public string StageTitle			{ get { return this._stageTitle; } }
	public string StageSubTitle			{ get { return this._stageSubTitle; } }
	public string ThumbnailForSeasonMap	{ get { return this._thumbnailForSeasonMap; } }
	public bool IsLocked				{ get { return this._isLocked; } }
	public bool IsUnRead				{ get { return this._isUnRead; } }
	public bool IsNew					{ get { return this._isNew; } }
	public int	NeedCoin				{ get { return this._needCoin; } }
	public DateTime SSDate				{ get { return this._dateTime; } }
	public ThiefStageData.SideTypes SideType	{ get { return _sideType; } }


	// オブジェクト生成済み情報にサーバー通信で取得したステータス情報をマージする。
	public void mergeSideStatus(ThiefSideMasterData other)
	{
		// Merging needs a non-null own ID equal to the other's ID. Only lock, unread, new and coin
		// values are copied, so the display fields from the master stay.
		if((null != _stageId) && (null != other) && _stageId.Equals(other.StageId))
		{
			this._isLocked	= other.IsLocked;
			this._isUnRead	= other.IsUnRead;
			this._isNew		= other.IsNew;
			this._needCoin	= other.NeedCoin;
		}
	}
}
/// <summary>
/// One season of stage S entries. Like the side and stage records, it is created once from master
/// data and then updated by merging a status-only instance built from server values.
/// </summary>
public class ThiefSeasonData
{
	public enum SceStatus
	{
		None	= 0,
		locked,		// ロック中
		unlock,		// ロック解除
	}

	private string				_sceSeasonId;		// Ss_master_8.ID
	private string				_title;				// ステージS名
	private string				_subTitle;			// ステージサブ名
	private string				_thumbnail;			// サムネイル画像
	private SceStatus			_status;			// 開放状態
	private bool				_isPublic;			// 最終シーズンに公開フラグ
	private bool				_isPurchased;		// ステージS購入フラグ
	private bool				_isLastSeason;		// 最終シーズンフラグ
	private float				_progress;			// 進捗率
	private int					_price;				// 開放に必要なゴールド(コイン)
	/// <summary>
	/// Starts as an empty list and the status constructor replaces it only with a non-null list, so
	/// SideList is never null.
	/// </summary>
	private List<ThiefSideMasterData> _sideList = new List<ThiefSideMasterData>();// 紐付いたステージS情報
	private List<ThiefStageData> _stageList;

	/// <summary>
	/// Master constructor. Status and progress stay at their defaults until mergeSeasonStatusData
	/// runs.
	/// </summary>
	public ThiefSeasonData(string sceSeasonId, string title, string subTitle, string thumbnail, string seasonType, bool isPublic, string[] sideStageIds, string price)
	{
		this._sceSeasonId	= sceSeasonId;
		this._title			= title;
		this._subTitle		= subTitle;
		this._thumbnail		= thumbnail;
		this._isPublic		= isPublic;

		if(null != sideStageIds)
		{
			foreach(string strStageId in sideStageIds)
			{
				// Null or empty IDs are skipped. Any other ID still adds an entry, even one of the
				// wrong length, which then has a null StageId.
				if(!string.IsNullOrEmpty(strStageId))
				{
					ThiefSideMasterData data = new ThiefSideMasterData(strStageId);
					_sideList.Add(data);
				}
			}
		}

		// Only an exact, case-sensitive "normal" marks a regular season. Any other value makes
		// this the last season.
		_isLastSeason	= !seasonType.Equals("normal");
		this._price		= csAssistFunc.ToInt(price);
	}

	/// <summary>
	/// Status-only constructor. Title, thumbnail, public flag and price stay unset, because only
	/// status, purchase, progress and side statuses are merged.
	/// </summary>
	public ThiefSeasonData(string sceSeasonId, string status, bool isPurchased, string progress, List<ThiefSideMasterData> sideList)
	{
		this._sceSeasonId = sceSeasonId;

		try
		{
			// Enum.Parse throws ArgumentException for an unknown name and ArgumentNullException, a
			// subclass, for null, so both end in None. Numeric strings such as "2" also parse.
			this._status = (SceStatus)Enum.Parse(typeof(SceStatus), status);
		}
		catch(ArgumentException)
		{
			this._status = SceStatus.None;
		}

		if(null != sideList)
		{
			this._sideList = sideList;
		}
		this._isPurchased = isPurchased;
		this._progress = csAssistFunc.ToFloat(progress);
	}

	public string SceSeasonId				{ get { return this._sceSeasonId; } }
	public string Title						{ get { return this._title; } }
	public string SubTitle					{ get { return this._subTitle; } }
	public string Thumbnail					{ get { return this._thumbnail; } }
	public SceStatus Status					{ get { return this._status; } }
	public bool IsPublic					{ get { return this._isPublic; } }
	public bool IsPurchased					{ get { return this._isPurchased; } }
	public float Progress					{ get { return this._progress; } }
	public int Price						{ get { return this._price; } }
	public List<ThiefSideMasterData> SideList	{ get { return _sideList; } }
	/// <summary>
	/// When no list has been set, a new empty list is returned on each call, so items added to it
	/// are not kept.
	/// </summary>
	public List<ThiefStageData> StageList	{ get { return _stageList != null ? _stageList : new List<ThiefStageData>(); } }
	public bool IsLastSeason				{ get { return _isLastSeason; } }

	// オブジェクト生成済み情報にサーバー通信で取得したステータス情報をマージする。
	public void mergeSeasonStatusData(ThiefSeasonData other)
	{
		// Seasons are matched by ID. Title, thumbnail, price and the public and last-season flags
		// are not touched.
		if(this._sceSeasonId.Equals(other.SceSeasonId))
		{
			this._status 		= other.Status;

			// シーズンID配下のステージS情報も更新する。
			foreach(ThiefSideMasterData orgData in _sideList)
			{
				// Each own side entry takes the first entry in other with the same stage ID.
				// Entries found only in other are ignored, and entries with a null ID never match.
				foreach(ThiefSideMasterData otherData in other.SideList)
				{
					if(orgData.StageId != null && otherData.StageId != null && orgData.StageId.Equals(otherData.StageId))
					{
						orgData.mergeSideStatus(otherData);
						break;
					}
				}
			}

			this._isPurchased	= other.IsPurchased;
			this._progress		= other.Progress;
		}
	}

	public void setStageList(List<ThiefStageData> list)
	{
		_stageList = list;
	}
}

/// <summary>
/// One stage. The master constructor sets IDs, titles and side type, while the status constructor,
/// setStatus and mergeStageStatus handle the server-side play state.
/// </summary>
public class ThiefStageData
{
	public enum StageStatus
	{
		None		= 0,
		locked,		// ロック中		// 非表示
		reading,	// 表示(読んでる途中)// 表示・リプレイ
		read,		// 表示(既読)		// 表示・リプレイ
		unlock,		// ロック解除		// 表示
		mission,	// お使い中		// 非表示
		preview,
	};

	public enum StageEndType
	{
		None	= 0,
		GG,
		GoodEnd,
		BB,
		BadEnd,
	}
	
	public enum StageNextType
	{
		None	= 0,
		SN,
		Normal,
		SR,
		FlashBack,
		PD,
		DoubtChoice,
		SD,
		DoubtChoiceEnd,
		PF,
		LiarSelect,
		SF,
		ScenarioEnd,
		PM,
		Mission,
	}
	
	public enum SideTypes
	{
		None = 0,
		L,
		Line,
		M,
		Monolog,
		S,
		Story,
		LM,
		LineMonolog,
		LS,
		LineStory,
		MS,
		MonologStory,
		LMS,
		LineMonologStory,
	}

	private string				_stageId;					// Ss_master_9.ID
	private string				_sceMasterId;				// Sc_master_9.ID
	private string				_seasonIdNoStr;				// ID内、シーズンNo
	private string				_routeIdNoStr;				// ID内、ルートNo
	private string				_stageIdNoStr;				// ID内、ステージNo
	private string				_stageTitle;				// ステージ名
	private string				_stageSubTitle;				// ステージサブ名
	private string				_thumbnail;					// ステージのサムネイル画像名
	private int					_sort;						// 表示順
	private StageStatus			_status;					// 解放状態
	private StageEndType		_endType;					// 終了タイプ
	private StageNextType		_nextType;					// 終了後に進むステージのタイプ
	private SideTypes			_sideType;					// サイドストーリー区別
	private int					_needCoin;					// 開放までに必要なコイン枚数
	private int					_charNo;					// キャラクターNo
	private string				_openStage;					// 前開放ステージ
	private bool				_isPurchased;				// 開放済みフラグ
	private int					_playCount;					// プレイ回数
	private string				_liarResult;				// 拷問結果
	private string				_targetId;
	private bool				_isCurrent;					// 現在のステージ
	private float				_progress;					// 進捗率
	private DateTime _dateTime = DateTime.Now;

	/// <summary>
	/// Master constructor. Status, end and next types stay None until the status is merged or set.
	/// </summary>
	public ThiefStageData(string stageId, string stageTitle,
	                      string stageSubTitle, string thumbnail,
	                      int sort, string charNo,
	                      string sideType, string ssDate)
	{
		this._stageId		= stageId;

		// "01_02_03" splits into "01", "02" and "03". Split always returns at least one element,
		// and an ID with fewer parts leaves the later number strings null.
		string[] strs = stageId.Split('_');
		if(strs.Length > 0)
		{
			this._seasonIdNoStr = strs[0];
		}
		if(strs.Length > 1)
		{
			this._routeIdNoStr	= strs[1];
		}
		if(strs.Length > 2)
		{
			this._stageIdNoStr	= strs[2];
		}

		this._stageTitle		= stageTitle;
		this._stageSubTitle		= stageSubTitle;
		this._thumbnail			= thumbnail;
		this._sort				= sort;
		this._charNo			= csAssistFunc.ToInt(charNo);
			
		try
		{
			this._sideType		= (SideTypes)Enum.Parse(typeof(SideTypes), sideType);
			// The parsed value is moved one member forward, so a short code maps to the long
			// member after it: "L" becomes Line and "LMS" becomes LineMonologStory.
			this._sideType++;
		}
		catch(ArgumentException)
		{
			this._sideType		= SideTypes.None;
		}

		// With a null provider the current culture is used. On failure the out field is set to
		// DateTime.MinValue, replacing the DateTime.Now initializer.
		DateTime.TryParseExact(ssDate,
		                       "yyyy-MM-dd HH:mm:ss",
		                       null,
		                       System.Globalization.DateTimeStyles.None,
		                       out this._dateTime);
	}

	/// <summary>
	/// Status-only constructor used as the source for mergeStageStatus. Titles, thumbnail, sort,
	/// character and side type stay unset.
	/// </summary>
	public ThiefStageData(string				stageId,

	                      string				sceMasterId,
	                      string				status,
	                      string				endType,
	                      string				nextType,
	                      int					needCoin,
	                      string				openStage,
	                      string				isPurchase,
	                      int					playCount,
	                      string				liarResult,
	                      string				targetId,
	                      bool					isCurrent,
	                      string				progress)
	{
		this._stageId		= stageId;
		this._sceMasterId	= sceMasterId;

		// ステータス。
		try
		{
			this._status = (StageStatus)Enum.Parse(typeof(StageStatus), status);
		}
		catch(ArgumentException)
		{
			this._status = StageStatus.None;
		}

		// ステージエンドタイプ。
		try
		{
			this._endType = (StageEndType)Enum.Parse(typeof(StageEndType), endType);
			// Same shift as the side type: "GG" becomes GoodEnd and "BB" becomes BadEnd.
			this._endType++;
		}
		catch(ArgumentException)
		{
			this._endType = StageEndType.None;
		}

		// ネクストステージタイプ。
		try
		{
			this._nextType = (StageNextType)Enum.Parse(typeof(StageNextType), nextType);
			// "SN" becomes Normal and "PF" becomes LiarSelect. A parse failure falls back to
			// Normal rather than None.
			this._nextType++;
		}
		catch(ArgumentException)
		{
			this._nextType = StageNextType.Normal;
		}
		
		this._needCoin = needCoin;
		this._openStage = openStage;
		// Only an exact "Y" counts as purchased.
		this._isPurchased = isPurchase.Equals("Y");
		this._playCount = playCount;
		this._liarResult = liarResult;
		this._targetId = targetId;
		this._isCurrent = isCurrent;
		this._progress = csAssistFunc.ToFloat(progress);
	}


	public string StageId				{ get { return this._stageId; } }
	public string SceMasterId			{ get { return this._sceMasterId; } }
	/// <summary>
	/// When the master ID has at least 8 characters, its first 8 are used, e.g. "01_02_03_9" gives
	/// "01_02_03". Otherwise StageId is returned.
	/// </summary>
	public string StageIdFromMasterId	{ get { return (!string.IsNullOrEmpty(_sceMasterId) && _sceMasterId.Length >= "00_00_00".Length ? _sceMasterId.Substring(0, "00_00_00".Length) : StageId); } }	// SceMasterIdから同時解放されるSideStoryを考慮したステージIDを取得する
	public string SeasonIdNoStr			{ get { return this._seasonIdNoStr; } }
	public string RouteIdNoStr			{ get { return this._routeIdNoStr; } }
	public string StageIdNoStr			{ get { return this._stageIdNoStr; } }
	public string StageTitle			{ get { return this._stageTitle; } }
	public string StageSubTitle			{ get { return this._stageSubTitle; } }
	public string Thumbnail				{ get { return this._thumbnail; } }
	public int Sort						{ get { return this._sort; } }
	public StageStatus Status			{ get { return this._status; } }
	public StageEndType EndType			{ get { return this._endType; } }
	public StageNextType NextType		{ get { return this._nextType; } }
	public SideTypes SideType			{ get { return _sideType; } }
	public int NeedCoin					{ get { return this._needCoin; } }
	public int CharNo					{ get { return this._charNo; } }
	public string OpenStage				{ get { return this._openStage; } }
	public bool IsPurchased				{ get { return this._isPurchased; } }
	public int PlayCount				{ get { return this._playCount; } }
	public string LiarResult			{ get { return this._liarResult; } }
	public string TargetId				{ get { return this._targetId; } }
	public bool IsCurrent				{ get { return this._isCurrent; } }
	public float Progress				{ get { return this._progress; } }
	/// <summary>
	/// True for reading, read, unlock and preview. False for locked, mission and None.
	/// </summary>
	public bool IsCanRead				{ get { return (this._status != StageStatus.locked && this._status != StageStatus.mission &&this._status != StageStatus.None); } }
	public DateTime SSDate				{ get { return this._dateTime; } }
	


	// オブジェクト生成済み情報にサーバー通信で取得したステータス情報をマージする。
	public void mergeStageStatus(ThiefStageData other)
	{
		this._sceMasterId	= other.SceMasterId;
		this._status		= other.Status;
		this._endType		= other.EndType;
		this._nextType		= other.NextType;
		this._needCoin		= other.NeedCoin;
		this._openStage		= other.OpenStage;
		this._isPurchased	= other.IsPurchased;
		this._playCount		= other.PlayCount;
		this._liarResult	= other.LiarResult;
		this._targetId		= other.TargetId;
		this._isCurrent		= other.IsCurrent;
		this._progress		= other.Progress;
	}

	/// <summary>
	/// All three parses share one try block, so if any of them fails, all three are reset to None,
	/// None and Normal, including any value already parsed.
	/// </summary>
	public void setStatus(string sceMasterId, string stageStatus, string edType, string nextType)
	{
		this._sceMasterId = sceMasterId;

		// ステータス。
		try
		{
			this._status = (StageStatus)Enum.Parse(typeof(StageStatus), stageStatus);
			this._status++;

			// ステージエンドタイプ。
			this._endType = (StageEndType)Enum.Parse(typeof(StageEndType), edType);
			this._endType++;
			
			// ネクストステージタイプ。
			this._nextType = (StageNextType)Enum.Parse(typeof(StageNextType), nextType);
			this._nextType++;
		}
		catch(ArgumentException)
		{
			this._status = StageStatus.None;
			this._endType = StageEndType.None;
			this._nextType = StageNextType.Normal;
		}
	}
}

/// <summary>
/// Extra story entry holding only a title, a thumbnail and a date.
/// </summary>
public class ThiefAnotherData
{
	private string				_title;				// タイトル名
	private string				_thumbnail;			// サムネイル画像ファイル
	private DateTime			_dateTime = DateTime.Now;

	public ThiefAnotherData(string ssDate, string title, string thumbnail)
	{
		// A date that does not match the format leaves DateTime.MinValue rather than the
		// initializer.
		DateTime.TryParseExact(ssDate,
			"yyyy-MM-dd HH:mm:ss",
			null,
			System.Globalization.DateTimeStyles.None,
			out this._dateTime);
		
		this._title	  		= title;
		this._thumbnail		= thumbnail;
	}
	
	public DateTime SSDate	{ get { return this._dateTime; } }
	public string Title		{ get { return this._title; } }
	public string Thumbnail	{ get { return this._thumbnail; } }
}
#endregion

//==============================
// アイテムリスト管理
//==============================
public class ItemInfoThief : ItemInfo
{
	/// <summary>
	/// SerializeField lets Unity serialize this private field.
	/// </summary>
	[SerializeField] private int _stardustTicket;

	public ItemInfoThief()
	{}

	public int StardustTicket
	{
		// Negative values are clamped, e.g. setting -3 stores 0.
		set
		{
			this._stardustTicket = value;
			if(this._stardustTicket < 0) { this._stardustTicket = 0; }
		}
		get
		{
			return this._stardustTicket;
		}
	}

	// 各データをクリアする
	public override void clearData()
	{
		// The base data is cleared first, then the ticket count.
		base.clearData();

		this._stardustTicket = 0;
	}
}

//################################################################################
// csItemInfo
//################################################################################
public class csItemInfo
{
	public enum ItemStatusTypes
	{
		Yes,
		No,
		Paid,
	}
	public enum kIdentity
	{
		General,
		Direct,
		Package,
	}

	private string _saleId		= string.Empty;
	private string _itemId		= string.Empty;
	private string _state		= string.Empty;
	private string _kind		= string.Empty;
	private string _category	= string.Empty;
	private string _name		= string.Empty;
	private string _contents	= string.Empty;
	private string _thumbnail	= string.Empty;
	private string _saleStartDate		= string.Empty;
	private string _saleEndDate			= string.Empty;
	private string _discountStartDate	= string.Empty;
	private string _discountEndDate		= string.Empty;

	private string _identity	= string.Empty;

	private int _cnt			= 0;
	private int _coin			= 0;
	
	private bool _discountFlag	= false;
	private ItemStatusTypes _itemStatus = ItemStatusTypes.No;

	/// <summary>
	/// Sets the same values as the field initializers, with status No.
	/// </summary>
	public csItemInfo()
	{
		this._saleId		= string.Empty;
		this._itemId		= string.Empty;
		this._state			= string.Empty;
		this._kind			= string.Empty;
		this._category		= string.Empty;
		this._name			= string.Empty;
		this._contents		= string.Empty;
		this._cnt			= 0;
		this._thumbnail		= string.Empty;
		this._coin			= 0;
		this._saleStartDate	= string.Empty;
		this._saleEndDate	= string.Empty;
		this._discountStartDate	= string.Empty;
		this._discountEndDate	= string.Empty;
		this._identity		= string.Empty;
		this._discountFlag	= false;
		this._itemStatus	= ItemStatusTypes.No;

	}

	/// <summary>
	/// Full constructor with sale and discount dates. The discount flag stays false.
	/// </summary>
	public csItemInfo(string saleId,
	                  string itemId,
	                  string state,
	                  string kind,
	                  string category,
	                  string name,
	                  string contents,
	                  int cnt,
	                  string thumbnail,
	                  int coin,
	                  string saleStartDate,
	                  string saleEndDate,
	                  string discountStartDate,
	                  string discountEndDate,
	                  string itemStatus,
	                  string identity)
	{
		this._saleId		= saleId;
		this._itemId		= itemId;
		this._state			= state;
		this._kind			= kind;
		this._category		= category;
		this._name			= name;
		this._contents		= contents;
		this._cnt			= cnt;
		this._thumbnail		= thumbnail;
		this._coin			= coin;
		this._saleStartDate		= saleStartDate;
		this._saleEndDate		= saleEndDate;
		this._discountStartDate	= discountStartDate;
		this._discountEndDate	= discountEndDate;
		this._identity			= identity;

		// Case-sensitive mapping: "Y" is Yes, "P" is Paid, and anything else is No.
		if ( itemStatus.Equals("Y") )
		{
			this._itemStatus = ItemStatusTypes.Yes;
		}
		else if ( itemStatus.Equals("P") )
		{
			this._itemStatus = ItemStatusTypes.Paid;
		}
		else
		{
			this._itemStatus = ItemStatusTypes.No;
		}
	}

	/// <summary>
	/// Short constructor. The state and the four date strings keep their empty initializers, so
	/// isState is false.
	/// </summary>
	public csItemInfo(string			saleId,
	                  string			itemId,
	                  string			kind,
	                  string			category,
	                  string			name,
	                  string			contents,
	                  int				cnt,
	                  string 			thumbnail,
	                  int				coin,
	                  bool				discountFlag,
					  string			itemStatus,
					  string identity)
	{
		this._saleId		= saleId;
		this._itemId		= itemId;
		this._kind			= kind;
		this._category		= category;
		this._name			= name;
		this._contents		= contents;
		this._thumbnail	 	= thumbnail;
		this._cnt			= cnt;
		this._coin			= coin;
		this._discountFlag	= discountFlag;
		this._identity		= identity;

		if ( itemStatus.Equals("Y") )
		{
			this._itemStatus = ItemStatusTypes.Yes;
		}
		else if ( itemStatus.Equals("P") )
		{
			this._itemStatus = ItemStatusTypes.Paid;
		}
		else
		{
			this._itemStatus = ItemStatusTypes.No;
		}
	}
	
	//***************************************************************
	#region Properties

	public bool isState			{ get { return this._state.Equals("R"); } }
	public string Contents		{ get { return this._contents; } }
	public int Cnt				{ get { return this._cnt; } }
	public string SaleId		{ get { return this._saleId; } }
	public string ItemId		{ get { return this._itemId; } }
	public string Kind			{ get { return this._kind; } }
	public string Name			{ get { return this._name; } }
	public int Coin		{ get { return this._coin; } }

	public kIdentity Identity
	{
		get
		{
			// Unknown or empty codes fall back to General, the same result as "G".
			switch ( _identity )
			{
				case "D": return kIdentity.Direct;
				case "G": return kIdentity.General;
				case "P": return kIdentity.Package;
			}
			return kIdentity.General;
		}
	}

	public bool DiscountFlag	{ get { return this._discountFlag; } }
	public string Thumbnail		{ get { return this._thumbnail; } }
	public ItemStatusTypes ItemStatus	{ get { return this._itemStatus; } }

	#endregion
	//***************************************************************

	public void showItemInfo()
	{
		// The 15 @@ placeholders match the 15 arguments in order. Thumbnail and item status are
		// not logged.
		MyDebug.LogFotmat("saleId = @@, itemId = @@, state = @@, kind = @@, name = @@, category = @@, contents = @@, cnt = @@, coin = @@, saleStartDate = @@, saleEndDate = @@, discoundStartDate = @@, discountEndDate = @@, identity = @@, _discountFlag == @@",
		             this._saleId, this._itemId, this._state, this._kind, this._name, this._category, this._contents, this._cnt, this._coin, this._saleStartDate, this._saleEndDate, this._discountStartDate, this._discountEndDate, this._identity, this._discountFlag);
	
	}
}

/// <summary>
/// Local notification definition. FireDateTime turns a base time in epoch seconds into the moment
/// to fire, and UNIX_EPOCH means that nothing should be scheduled.
/// </summary>
public class csLocalPushInfo
{
	public enum PushType
	{
		install ,
		file ,
		lastplay ,
		ticket ,
		sale
	}

	public int idx;
	public PushType pushType;
	public string typeDetail;
	public int days;
	public string time;
	public int aheadScheadule;
	public string title;
	public string message;
	public bool isBeforeOnly;

	/// <summary>
	/// Returned by FireDateTime as the "do not fire" result and used as the origin for every
	/// seconds value.
	/// </summary>
	public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	/// <summary>
	/// Starts from BaseTime, adds whole days, optionally replaces the time of day, then subtracts
	/// aheadScheadule seconds. Times in the past, and for isBeforeOnly times not before the base,
	/// give the epoch.
	/// </summary>
	public DateTime FireDateTime()
	{
		long baseSecond = BaseTime();
		if(baseSecond == 0)
		{
			return UNIX_EPOCH;
		}
		DateTime ret;
		// For example, base 1000 and days 1 give 1000 + 86400 = 87400 seconds after the epoch.
		ret = UNIX_EPOCH.AddSeconds(baseSecond + (days * 60 * 60 * 24));

		// Only an exact "HH:MM" form with 5 characters and a colon sets the time of day. Any other
		// string keeps the computed time.
		if ( this.time.Length == "00:00".Length && this.time.Contains(":") )
		{
			int hour = csAssistFunc.ToInt(this.time.Split(':')[0]);
			int minute = csAssistFunc.ToInt(this.time.Split(':')[1]);
			// The date is kept and the time becomes hour:minute:00. The new value has unspecified
			// Kind, but subtraction ignores Kind, so these figures count as UTC below.
			ret = new DateTime(ret.Year,ret.Month,ret.Day,hour,minute,0);
		}
		// Moves the fire time earlier by aheadScheadule seconds. A negative value moves it later.
		ret = UNIX_EPOCH.AddSeconds(((ret - UNIX_EPOCH).TotalSeconds - aheadScheadule));
		
		// A time at or before the device clock cannot be scheduled.
		if ( ret <= csTimeChecker.getInstance.getDeviceDate() )
		{
			return UNIX_EPOCH;
		}
		DateTime lastPlayDate = UNIX_EPOCH.AddSeconds(baseSecond);
		
		// With days 0, no time and 3600 seconds ahead, the fire time is base minus 3600, which is
		// before the base and passes. Any fire time at or after the base is dropped.
		if ( this.isBeforeOnly && lastPlayDate <= ret )
		{
			return UNIX_EPOCH;
		}

		return ret;
	}

	/// <summary>
	/// Returns the base moment in epoch seconds for the push type. A result of 0 makes FireDateTime
	/// return the epoch.
	/// </summary>
	public long BaseTime()
	{
		switch( this.pushType )
		{
			case PushType.install:
				string installDate = C.GM().GameInfo.UserInfo.Registdate;
				return csAssistFunc.ToLong(installDate);
				
			case PushType.file:
				string lastPlay = C.GM().GameInfo.StatusInfo.LastPlayDate(this.typeDetail);
				return csAssistFunc.ToLong(lastPlay);

			case PushType.lastplay:
				// Uses the current UTC time, so lastplay notifications count from the moment of
				// scheduling.
				double tmpBaseTime = (double)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
				return (long)tmpBaseTime;

			case PushType.ticket:
				string freecoinTime = C.GM().GameInfo.StatusInfo.FreeCoinExpireDate;
				return csAssistFunc.ToLong(freecoinTime);
			case PushType.sale:
				StoryInfoDetect stoyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
				// Without current story info or a sale end string, the code breaks out to return 0
				// and no sale notification fires.
				if (stoyInfo != null && !string.IsNullOrEmpty(stoyInfo.StrSaleEndTime ))
				{
					DateTime stoyInfoTime = (DateTime)stoyInfo.SaleEndTime;
					return (long)(stoyInfoTime - UNIX_EPOCH).TotalSeconds;
				}
				break;
		}
		return 0;
	}

	/// <summary>
	/// Exact, case-sensitive names. Anything else, including null, becomes install.
	/// </summary>
	public static PushType ToPushType(string pushType)
	{
		switch(pushType) {
		case "install": return PushType.install;
		case "file": return PushType.file;
		case "lastplay": return PushType.lastplay;
		case "ticket": return PushType.ticket;
		case "sale": return PushType.sale;
		}
		return PushType.install;
	}
}

//################################################################################
// csMemoInfo
//################################################################################
public class csMemoInfo
{
	public enum MemoKind
	{
		Evidence,
		Recall,
	}

	private MemoKind	_memoType;
	private string		_sceSeasonId;
	private string		_unlockStageId;
	private string		_thumbnail;
	private string		_sceStageId;
	private string		_infoText;
	private int			_sort;

	/// <summary>
	/// An unknown memoType leaves the default Evidence, the member with value 0.
	/// </summary>
	public csMemoInfo(string memoType, string	sceSeasonId, string unlockStageId, string thumbnail, string	sceStageId, string	infoText, int sort)
	{
		switch(memoType)
		{
		case "evidence"	: this._memoType = MemoKind.Evidence; break;
		case "recall"	: this._memoType = MemoKind.Recall	; break;
		}

		this._sceSeasonId	= sceSeasonId;
		this._unlockStageId	= unlockStageId;
		this._thumbnail		= thumbnail;
		this._sceStageId	= sceStageId;
		this._infoText		= infoText;
		this._sort			= sort;
	}
	
	//***************************************************************
	#region Properties

	public MemoKind MemoType		{ get { return this._memoType; } }
	public string SceSeasonId		{ get { return this._sceSeasonId; } }
	public string UnlockStageId		{ get { return this._unlockStageId; } }
	public string Thumbnail			{ get { return this._thumbnail; } }
	public string SceStageId		{ get { return this._sceStageId; } }
	public string InfoText			{ get { return this._infoText; } }
	public int Sort					{ get { return this._sort; } }

	#endregion
	//***************************************************************
}

//################################################################################
// csMoePhoneInfo
//################################################################################
public class csMoePhoneInfo
{
	public enum TalkTypeKind
	{
		NONE				= 0,
		Waiting				= 1,
		Ready				= 2,
		Investigating		= 3,
		Cake				= 4,
		Success				= 5,
		Great				= 6,
		Working				= 7,
		Reinvestigate		= 8,
	}
	
	public enum ContentTypeKind
	{
		talk				= 0,
		send				= 1,
		stamp				= 2,
		investigating		= 3,
		progress			= 4,
		image				= 5,
	}
	
	private int				_idx		= 0;
	private TalkTypeKind	_talkType	= TalkTypeKind.NONE;
	private int				_talkGroup	= 0;
	private int				_charNo		= 0;
	private ContentTypeKind	_contentType= ContentTypeKind.talk;
	private string			_content	= string.Empty;

	private float _delay			= 1.0f;
	private float _readDelay		= 1.0f;

	/// <summary>
	/// Delay values are always taken from the arguments, so the field defaults of 1.0 are
	/// overwritten.
	/// </summary>
	public csMoePhoneInfo(int idx, string talkType, int talkGroup, int charNo, string contentType, string content, float delay, float readDelay)
	{
		this._idx				= idx;
		this._talkGroup			= talkGroup;
		this._charNo			= charNo;
		this._content			= content;
		this._delay				= delay;
		this._readDelay			= readDelay;

		// Unmatched talk or content names leave the initializers NONE and talk.
		switch(talkType)
		{
		case "NONE"				: this._talkType	= TalkTypeKind.NONE; break;
		case "Waiting"			: this._talkType	= TalkTypeKind.Waiting; break;
		case "Ready"			: this._talkType	= TalkTypeKind.Ready; break;
		case "Investigating"	: this._talkType	= TalkTypeKind.Investigating; break;
		case "Cake"				: this._talkType	= TalkTypeKind.Cake; break;
		case "Success"			: this._talkType	= TalkTypeKind.Success; break;
		case "Great"			: this._talkType	= TalkTypeKind.Great; break;
		case "Working"			: this._talkType	= TalkTypeKind.Working; break;
		case "Reinvestigate"	: this._talkType	= TalkTypeKind.Reinvestigate; break;
		}

		switch(contentType)
		{
		case "talk"				: this._contentType	= ContentTypeKind.talk; break;
		case "send"				: this._contentType	= ContentTypeKind.send; break;
		case "stamp"			: this._contentType	= ContentTypeKind.stamp; break;
		case "investigating"	: this._contentType	= ContentTypeKind.investigating; break;
		case "progress"			: this._contentType	= ContentTypeKind.progress; break;
		case "image"			: this._contentType	= ContentTypeKind.image; break;
		}
	}


	//***************************************************************
	#region Properties

	public int Idx						{ get { return this._idx; } }
	public TalkTypeKind TalkType		{ get { return this._talkType; } }
	public int TalkGroup				{ get { return this._talkGroup; } }
	public int CharNo					{ get { return this._charNo; } }
	public ContentTypeKind ContentType	{ get { return this._contentType; } }
	public string Content				{ get { return this._content; } }
	public  float Delay					{ get { return _delay; } }
	public float ReadDelay				{ get { return _readDelay; } }

	#endregion
	//***************************************************************

}
