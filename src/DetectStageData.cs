/*
 * Holds one stage's master values together with per-user state that is refreshed later. The
 * constructor copies the master fields, maps one-letter page and progress codes to enums, and
 * splits the stage ID into numeric season, route and stage parts. setStageUserState then stores
 * the HP costs and purchase flag, sets focus, checks both movement conditions, derives the clear
 * status and sets the next type. Checking the conditions also fills the two failure messages.
 * BuyComplete zeroes every HP cost and marks the stage as purchased.
 */
using System.Collections.Generic;

public class DetectStageData {
	private string _sceStageId;      //SceMasterのstage_noに設定されているキー
	private string _title;           //舞台のタイトル
	private string _subTitle;        //舞台のサブタイトル
	private string _fileNo;          //FileNo
	private string _thumbnail;       //シチュエーションやセリフ使用画像のcsAddress
	private string _contents;        //放置時のコンテンツ画像
	private string _contentsLock;    //放置時のLock画像
	private string _condition01;     //移動制限
	private string _condition02;     //移動制限
	private int _difficulLevel;      //舞台の難易度
	private int _ownerUCharNo;       //キャラクタの時の所有者ID
	private int _bodyUCharNo;        //キャラクタの時の憑依体ID
	private int _consumedHp = 1;     //ケータイ捜査による初回プレイ時の消費hp数
	private int _sort = 1;         //プレイ不可リストの位置。
	private int _isVisible = 1;    //表示可能か否か
	private DetectPageGroupKind _pageGroup;          //ページグループ。M:メイン S:サブ T:チュートリアル
	private DetectProgressKind _progressGroup;       //PG専用処理分岐
	private string _coinid;          //課金用ID

	/// <summary>
	/// These -1 values are always replaced in the constructor by the numbers parsed from the stage
	/// ID.
	/// </summary>
	private int _sceSeasonIdNum = -1;
	private int _sceRouteIdNum = -1;
	private int _sceStageIdNum = -1;
	private bool _isFocus = false;          // フォーカスさされているか

	private string _condition01Message = string.Empty;  // 移動制限条件を満たさなかった時のメッセージ

	private string _condition02Message = string.Empty;  // 移動制限条件を満たさなかった時のメッセージ

	/// <summary>
	/// setStageUserState only writes this when both movement conditions pass, so a stage that fails
	/// them keeps its earlier status, which is Unread if it has never passed.
	/// </summary>
	private DetectClearStatus _status = DetectClearStatus.Unread;  //Unread未読 Reading途中で離脱 Unsolving未解決 Clear解決済み(GG)

	private DetectNextType _nextType;    // 放置捜査後に出るのは、容疑者か？

	/// <summary>
	/// Starts as the first-play consumption from the constructor, is replaced by setStageUserState
	/// and is set to 0 by BuyComplete.
	/// </summary>
	private int _needHp = 0;

	private int _needInitHp = 0;

	/// <summary>
	/// Stays 0 until setStageUserState supplies a value, because the constructor does not set it.
	/// </summary>
	private int _needReinvestigationHp = 0;

    private bool _isPurchased = false;

	/// <summary>
	/// コンストラクター
	/// </summary>
	///
	/// <param name="sceStageId"> 					SceMasterのstage_noに設定されているキー</param>
    /// <param name="title"> 						舞台のタイトル</param>
    /// <param name="subTitle"> 					舞台のサブタイトル</param>
    /// <param name="fileNo"> 						FileNo</param>
    /// <param name="thumbnail"> 					シチュエーションやセリフ使用画像のcsAddress</param>
    /// <param name="contents"> 					放置時のコンテンツ画像</param>
    /// <param name="contentsLock"> 				放置時のLock画像</param>
    /// <param name="condition01"> 					移動制限1</param>
    /// <param name="condition02"> 					移動制限2</param>
	/// <param name="difficulLevel"> 				舞台の難易度</param>
	/// <param name="ownerUCharNo"> 				キャラクタの時の所有者ID</param>
	/// <param name="bodyUCharNo"> 					キャラクタの時の憑依体ID</param>	
	/// <param name="consumedHp"> 					ケータイ捜査による初回プレイ時の消費hp数</param>	
	/// <param name="sort"> 						プレイ不可リストの位置</param>
	/// <param name="pageGroup">	 				ページグループ。M:メイン S:サブ T:チュートリアル</param>
	/// <param name="progressGroup"> 				PG専用処理分岐指定</param>
	/// <param name="coinId"> 						課金用ID</param>
	/// <param name="isVisible"> 					表示可能か否か</param>
	public DetectStageData(string sceStageId, string title, string subTitle, string fileNo, string thumbnail,
            string contents, string contentsLock, string condition01, string condition02,
            int difficulLevel, int ownerUCharNo, int bodyUCharNo, int consumedHp, int sort, 
            string pageGroup, string progressGroup, string coinId, int isVisible = 1) {
		this._sceStageId = sceStageId;
		_title = title;
		_fileNo = fileNo;
        _subTitle = subTitle;
		_thumbnail = thumbnail;
        _contents = contents;       // 放置時のコンテンツ画像
        _contentsLock = contentsLock;       // 放置時のLock画像
        _condition01 = condition01; // 移動制限条件1
        _condition02 = condition02; // 移動制限条件2
		_difficulLevel = difficulLevel;
		_ownerUCharNo = ownerUCharNo;
		_bodyUCharNo = bodyUCharNo;
        _consumedHp = consumedHp;
        _sort = sort;
        _isVisible = isVisible;
		
		// A code outside M, S, T, P and C leaves the field at the enum's default zero value rather
		// than raising an error.
		switch (pageGroup){
        case "M":
				_pageGroup = DetectPageGroupKind.Main;
				break;
        case "S":
				_pageGroup = DetectPageGroupKind.Sub;
				break;
        case "T":
				_pageGroup = DetectPageGroupKind.Tutorial;
				break;
        case "P":
                _pageGroup = DetectPageGroupKind.Prologue;
                break;
        case "C":
                _pageGroup = DetectPageGroupKind.CommingSoon;
                break;
        }
		// Only "D" and "P" are mapped; any other code leaves the enum's default zero value.
		switch (progressGroup){
        case "D":
				_progressGroup = DetectProgressKind.Default;
				break;
        case "P":
				_progressGroup = DetectProgressKind.Package;
				break;
		}
							
		_coinid = coinId;

		// The ID must have at least three underscore-separated parts, or the indexing throws
		// IndexOutOfRangeException. For example, "1_2_3" gives season 1, route 2 and stage 3.
		string[] ids = _sceStageId.Split('_');
		_sceSeasonIdNum = csAssistFunc.ToInt(ids[0]);
		_sceRouteIdNum = csAssistFunc.ToInt(ids[1]);
		_sceStageIdNum = csAssistFunc.ToInt(ids[2]);

		// Until user data arrives, both the needed HP and the initial HP equal the first-play
		// consumption.
		_needHp = _consumedHp;
		_needInitHp = _consumedHp;
        _isFocus = false;
    }

	/// <summary>
	/// SceMasterのstage_noに設定されているキー
	/// </summary>
	public string StageID{
		get{return _sceStageId;}
	}

	/// <summary>
	/// 舞台のタイトル
	/// </summary>
	public string Title{
		get{return _title;}
	}

    /// <summary>
    /// 舞台のサブタイトル
    /// </summary>
    public string SubTitle
    {
        get { return _subTitle; }
    }

	/// <summary>
	/// FileNo
	/// </summary>
	public string FileNo{
		get{return _fileNo;}
	}

	/// <summary>
	/// シチュエーションやセリフ使用画像のcsAddress
	/// </summary>
	public string Thumbnail{
		get{return _thumbnail;}
	}

    /// <summary>
    /// 放置時のコンテンツ画像
    /// </summary>
    public string Contents
    {
        get { return _contents; }
    }

    /// <summary>
    /// 放置時のLock画像
    /// </summary>
    public string ContentsLock
    {
        get { return _contentsLock; }
    }

    /// <summary>
    /// 移動制限条件1
    /// </summary>
    public string Condition01
    {
        get { return _condition01; }
    }

    /// <summary>
    /// 移動制限条件2
    /// </summary>
    public string Condition02
    {
        get { return _condition02; }
    }

	/// <summary>
	/// 舞台の難易度
	/// </summary>
	public int DifficulLevel{
		get{return _difficulLevel;}
	}

	/// <summary>
	/// キャラクタの時の所有者ID
	/// </summary>
	public int OwnerUCharNo{
		get{return _ownerUCharNo;}
	}

	/// <summary>
	/// キャラクタの時の憑依体ID
	/// </summary>
	public int BodyUCharNo{
		get{return _bodyUCharNo;}
	}

	/// <summary>
	/// ケータイ捜査による初回プレイ時の消費hp数
	/// </summary>
	public int ConsumedHp{
		get{return _consumedHp;}
	}

	/// <summary>
	/// プレイ不可時の位置指定
	/// </summary>
	public int Sort{
		get{return _sort;}
	}

	/// <summary>
	/// 表示可能か
	/// </summary>
	public int IsVisible{
		get{return _isVisible;}
	}

	/// <summary>
	/// ページグループ。M:メイン S:サブ T:チュートリアル
	/// </summary>
	public DetectPageGroupKind PageGroup{
		get{return _pageGroup;}
	}

	/// <summary>
	/// PG専用処理分岐
	/// </summary>
	public DetectProgressKind ProgressKind{
		get{return _progressGroup;}
	}

	/// <summary>
	/// 課金用ID getter
	/// </summary>
	public string CoinId{
		get{return _coinid;}
	}

	public override string ToString ()
	{
		return "DetectStageData, StageID: " + StageID + ", Title: " + Title + ", Thumbnail: " + Thumbnail + ", FileNo: " + FileNo;
	}

	/// <summary>
	/// SeasonのIDを数値型に変換したものを返す
	/// </summary>
	public int SeasonIdNum{
		get{ return _sceSeasonIdNum; }
	}
	
	/// <summary>
	/// RouteのIDを数値型に変換したものを返す
	/// </summary>
	public int RouteIdNum{
		get{ return _sceRouteIdNum;}
	}
	
	/// <summary>
	/// StageのIDを数値型に変換したものを返す
	/// </summary>
	/// <returns>The stage identifier number.</returns>
	public int StageIdNum{
		get{ return _sceStageIdNum;}
	}

	/// <summary>
	/// フォーカスされているか
	/// </summary>
	public bool IsFocus {
		get{ return _isFocus;}
	}

    public string Condition01Message
    {
        get{ return _condition01Message;}
    }

    public string Condition02Message
    {
        get { return _condition02Message; }
    }

	/// <summary>
	/// 状態
	/// </summary>
	public DetectClearStatus Status{
		get { return _status;}
	}

	/// <summary>
	/// 放置捜査後に、どこに進むのか
	/// </summary>
	public DetectNextType NextType{
		get { return _nextType;}
	}

	/// <summary>
	/// 必要HP数
	/// (1ページ目なら消費HP、2ページ目以降なら再捜査HP)
	/// </summary>
	public int NeedHp{
		get { return _needHp;}
	}

	/// <summary>
	/// 必要HP数
	/// 消費HPのみ、または未プレイ時を含めて1ページ目(HP表示切り替えの基準用)
	/// </summary>
	public int NeedInitHp{
		get { return _needInitHp;}
	}

	public int NeedReinvestigationHp{
		get { return _needReinvestigationHp;}
	}

    public bool IsPurchased
    {
        get { return _isPurchased; }
    }

    private static bool CheckCondition(string condition, List<string> goodStageIdList, out string message) {
        message = string.Empty;

        if (string.IsNullOrEmpty(condition)) {
            return true;
        }

        string[] split = condition.Split(':');
        if (split.Length < 2) {
            return true;
        }

        string key = split[0];
        string conditionValue = split[1];
        switch (key) {
        // レベル条件
        case "level":
            // The condition passes when the player's level is at least the required value.
            if (csAssistFunc.ToInt (conditionValue) <= C.GM().GameInfo.StatusInfo.Level) {
                return true;
            }
            else {
                message = csGameManager.GetString("SM000014").Replace("@s", conditionValue);
                return false;
            }

        // 探偵力条件
        case "point":
            // Compares the required value with the player's KitaPoint in the same way, using the
            // SM000015 text on failure.
            if (csAssistFunc.ToInt (conditionValue) <= C.GM().GameInfo.StatusInfo.KitaPoint) {
                return true;
            }
            else {
                message = csGameManager.GetString("SM000015").Replace("@s", conditionValue);
                return false;
            }

        // チュートリアルクリア条件
        case "clear":
            // Passes only if the exact stage ID appears in the cleared list. On failure, the
            // required stage's title is looked up so the message can name it.
            if (goodStageIdList.Find (x => x.Equals (conditionValue)) != null) {
                return true;
            }
            else {
                string title = C.GM().StrMgr.SceStage.getDetectStageData (conditionValue).Title;
                message = csGameManager.GetString("SM000016").Replace("@s", title);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 移動制限条件を満たしているか
    /// </summary>
    /// <param name="goodStageIdList">クリア済みステージ一覧</param>
    /// <returns>true:満たしている</returns>
    private bool IsPassCondition (List<string> goodStageIdList)
    {
        // Because && short-circuits, when Condition01 fails Condition02 is not checked, and
        // _condition02Message keeps the value from the previous call.
        return CheckCondition(Condition01, goodStageIdList, out _condition01Message)
            && CheckCondition(Condition02, goodStageIdList, out _condition02Message);
    }

    /// <summary>
    /// The default is Scene. Only the exact, case-sensitive strings "suspect" and "liar" change it,
    /// and null, empty or any other text stays Scene.
    /// </summary>
    public void setNextType (string nextType)
    {
        _nextType = DetectNextType.Scene;
        if (!string.IsNullOrEmpty (nextType)) {
            if (nextType.Equals ("suspect")) {
                _nextType = DetectNextType.Suspect;
            }
            else if (nextType.Equals ("liar")) {
                _nextType = DetectNextType.Liar;
            }
        }
    }

    public void setStageUserState (string focusStageId, List<string> goodStageIdList
            , string edType, string nextType, int needHp, int needReinvestigationHp
            , bool isUnread, int needInitHp, bool isPurchased)
    {
        _needHp = needHp;
        _needInitHp = needInitHp;
        _needReinvestigationHp = needReinvestigationHp;
        _isPurchased = isPurchased;
        // Focus uses exact string equality with this stage's ID, so a null or different focus ID
        // clears it.
        _isFocus = _sceStageId.Equals (focusStageId);

        // The status rises step by step. With conditions passed and isUnread false, an empty
        // edType gives Reading, "BD" gives Unsolving and "GG" gives Clear. With isUnread true the
        // status stays Unread whatever edType is.
        if (IsPassCondition (goodStageIdList)) {
            _status = DetectClearStatus.Unread;

            if (! isUnread) {
                _status = DetectClearStatus.Reading;
                if (!string.IsNullOrEmpty (edType)) {
    				_status = DetectClearStatus.Unsolving;
                    if (edType.Equals ("GG")) {
                        _status = DetectClearStatus.Clear;
    				}
    			}
    		}
        }

        // The next type is set whether or not the conditions passed.
        setNextType (nextType);
    }

    /// <summary>
    /// After purchase all three HP costs become 0, and later setStageUserState calls overwrite them
    /// again with whatever values they are given.
    /// </summary>
    public void BuyComplete () {
        _needHp = 0;
        _needInitHp = 0;
        _needReinvestigationHp = 0;
        _isPurchased = true;
    }
}
