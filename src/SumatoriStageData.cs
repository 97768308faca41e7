/*
 * Holds one stage's master data and, once setStageUserState has run, the player's state for it.
 * The constructor stores the master fields, parses the page group and progress kind, splits the
 * stage id into season, route and stage numbers, and seeds the HP costs from consumedHp.
 * setStageUserState sets costs, purchase state and focus. It then evaluates the two unlock
 * conditions through CheckCondition to pick a clear status and the failure messages, and sets the
 * next type. BuyComplete zeroes the costs until the next setStageUserState call overwrites them.
 */
using UnityEngine;
using System.Collections.Generic;
using cpFunc.exData;

/// <summary>
/// ステージデータクラス
/// </summary>
public class SumatoriStageData
{

    #region プロパティ

    #region ----- 以下-[必要最低限のデータ]-

    private string _sceStageId;
    public string StageID
    {
        get { return _sceStageId; }
    }

    private string _title;
    public string Title
    {
        get { return _title; }
    }

    private string _subTitle;
    public string SubTitle
    {
        get { return _subTitle; }
    }

    private string _fileNo;
    public string FileNo
    {
        get { return _fileNo; }
    }

    private string _thumbnail;
    public string Thumbnail
    {
        get { return _thumbnail; }
    }

    private string _contents;
    public string Contents
    {
        get { return _contents; }
    }

    private string _contentsLock;
    public string ContentsLock
    {
        get { return _contentsLock; }
    }

    private string _condition01;
    public string Condition01
    {
        get { return _condition01; }
    }

    private string _condition02;
    public string Condition02
    {
        get { return _condition02; }
    }

    private int _difficulLevel;
    public int DifficulLevel
    {
        get { return _difficulLevel; }
    }

    private int _ownerUCharNo;
    public int OwnerUCharNo
    {
        get { return _ownerUCharNo; }
    }

    private int _bodyUCharNo;
    public int BodyUCharNo
    {
        get { return _bodyUCharNo; }
    }

    private int _consumedHp = 1;
    public int ConsumedHp
    {
        get { return _consumedHp; }
    }

    private int _sort = 1;
    public int Sort
    {
        get { return _sort; }
    }

    private int _isVisible = 1;
    public int IsVisible
    {
        get { return _isVisible; }
    }

    private DetectProgressKind _progressGroup;
    public DetectProgressKind ProgressKind
    {
        get { return _progressGroup; }
    }

    #endregion

    #region ----- 以下-[コイン関連]-

        private string _coinid;
    public string CoinId
    {
        get { return _coinid; }
    }

    private bool _isFocus;
    public bool IsFocus
    {
        get { return _isFocus; }
    }

    #endregion

    #region ----- 以下-[SumatoriStageData]-

    private int _sceSeasonIdNum = -1;
    public int SeasonIdNum
    {
        get { return _sceSeasonIdNum; }
    }
    
    private int _sceRouteIdNum = -1;
    public int RouteIdNum
    {
        get { return _sceRouteIdNum; }
    }
    
    private int _sceStageIdNum = -1;
    public int StageIdNum
    {
        get { return _sceStageIdNum; }
    }

    //条件文に書かれた値なので、存在するかどうか依存
    private string _condition01Message = string.Empty;
    /// <summary>
    /// Set on each setStageUserState call: empty when the condition passes, and a filled-in message
    /// when it fails.
    /// </summary>
    public string Condition01Message
    {
        get { return _condition01Message; }
    }
    private string _condition02Message = string.Empty;
    /// <summary>
    /// Refreshed only when condition 1 passes; otherwise it keeps the value from an earlier call.
    /// </summary>
    public string Condition02Message
    {
        get { return _condition02Message; }
    }

    /// <summary>
    /// Stays Unread until setStageUserState runs with passing conditions; a call with a failing
    /// condition leaves whatever status was already there.
    /// </summary>
    private DetectClearStatus _status = DetectClearStatus.Unread;
    public DetectClearStatus Status
    {
        get { return _status; }
    }

    private DetectNextType _nextType;
    public DetectNextType NextType
    {
        get { return _nextType; }
    }

    private int _needHp;
    public int NeedHp
    {
        get { return _needHp; }
    }

    private int _needInitHp;
    public int NeedInitHp
    {
        get { return _needInitHp; }
    }

    private int _needReinvestigationHp;
    public int NeedReinvestigationHp
    {
        get { return _needReinvestigationHp; }
    }

    private bool _isPurchased;          // 購入済みならtrue
    public bool IsPurchased
    {
        get { return _isPurchased; }
    }

	/// <summary>
	/// Main is only a field default; the constructor always overwrites it with the parsed group or
	/// None.
	/// </summary>
	private SumatoriPageGroupKind _pageGroup = SumatoriPageGroupKind.Main;
	public SumatoriPageGroupKind PageGroup
	{
		get { return _pageGroup; }
	}

    #endregion
    #endregion

        #region メソッド

    /// <summary>
    /// Labels the output DetectStageData and lists only the id, title, thumbnail and file number.
    /// </summary>
    public override string ToString()
    {
        return "DetectStageData, StageID: " + this.StageID + ", Title: " + this.Title + ", Thumbnail: " + this.Thumbnail + ", FileNo: " + this.FileNo;
    }

    /// <summary>
    /// ステージデータ初期化
    /// </summary>
    /// <param name="sceStageId"></param>
    /// <param name="title"></param>
    /// <param name="subTitle"></param>
    /// <param name="fileNo"></param>
    /// <param name="thumbnail"></param>
    /// <param name="contents"></param>
    /// <param name="contentsLock"></param>
    /// <param name="condition01"></param>
    /// <param name="condition02"></param>
    /// <param name="difficulLevel"></param>
    /// <param name="ownerUCharNo"></param>
    /// <param name="bodyUCharNo"></param>
    /// <param name="consumedHp"></param>
    /// <param name="sort"></param>
    /// <param name="isVisible"></param>
    /// <param name="pageGroup"></param>
    /// <param name="progressGroup"></param>
    /// <param name="coinId"></param>
	public SumatoriStageData(string sceStageId, string title, string subTitle, string fileNo, string thumbnail, string contents, string contentsLock,
        string condition01, string condition02, int difficulLevel, int ownerUCharNo, int bodyUCharNo, int consumedHp, int sort, string pageGroup, string progressGroup, string coinId, int isVisible = 1)
    {
        this._sceStageId = sceStageId;
        this._title = title;
        this._fileNo = fileNo;
        this._subTitle = subTitle;
        this._thumbnail = thumbnail;
        this._contents = contents;
        this._contentsLock = contentsLock;
        this._condition01 = condition01;
        this._condition02 = condition02;
        this._difficulLevel = difficulLevel;
        this._ownerUCharNo = ownerUCharNo;
        this._bodyUCharNo = bodyUCharNo;

        this._consumedHp = consumedHp;
        this._sort = sort;
        this._isVisible = isVisible;

        try
        {
            // As in SumatoriFileData.PageGroup, the parsed member is shifted up by one; an
            // unparseable or null name becomes None through the caught exception.
            this._pageGroup = (SumatoriPageGroupKind)System.Enum.Parse(typeof(SumatoriPageGroupKind), pageGroup);
            this._pageGroup += 1;
        }
        //キャスト出来ない場合は初期値を返す
        catch (System.ArgumentException)
        {
            this._pageGroup = SumatoriPageGroupKind.None;
        }

        // Only "D" and "P" are recognised; any other code leaves the kind at the enum's default
        // value.
        switch (progressGroup)
        {
            case "D":
                this._progressGroup = DetectProgressKind.Default;
                    break;
            case "P":
                    this._progressGroup = DetectProgressKind.Package;
                break;
        }

        this._coinid = coinId;
        // The stage id must have at least three '_' parts, otherwise indexing throws
        // IndexOutOfRangeException. For example, "2_1_5" gives season 2, route 1, stage 5.
        string[] splitId = this._sceStageId.Split('_');
        this._sceSeasonIdNum = csAssistFunc.ToInt(splitId[0]);
        this._sceRouteIdNum = csAssistFunc.ToInt(splitId[1]);
        this._sceStageIdNum = csAssistFunc.ToInt(splitId[2]);

        // Both costs start at consumedHp until setStageUserState supplies player values; the
        // reinvestigation cost stays 0 until then.
        this._needHp = this._consumedHp;
        this._needInitHp = this._consumedHp;

        this._isFocus = false;
	}
    
    /// <summary>
    /// 条件ステージ判定
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="goodStageIdList"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    private static bool CheckCondition(string condition, List<string> goodStageIdList, out string message)
    {
        // Conditions have the form "type:value". An empty condition, or one without ':', passes
        // with an empty message, and parts after the second are ignored.
        message = string.Empty;
        if (string.IsNullOrEmpty(condition))
        {
            return true;
        }
        // 条件達成確認
        string[] conditionDatas = condition.Split(':');
        if (conditionDatas.Length < 2)
        {
            return true;
        }

        string conditionType = conditionDatas[0];
        string conditionValue = conditionDatas[1];
        string stageTitle;
        switch (conditionType)
        {
            // Passes when the player level reaches the value. For example, "level:10" passes at
            // level 10 or 12 but fails at 9, with the value substituted for "@s" in message
            // SM000014.
            case "level":
                if (csAssistFunc.ToInt(conditionValue) <= C.GM().GameInfo.StatusInfo.Level)
                {
                    return true;
                }
                else
                {
                    message = csGameManager.GetString("SM000014").Replace("@s", conditionValue);
                    return false;
                }
            // The same test against KitaPoint, with message SM000015.
            case "point":
                if (csAssistFunc.ToInt(conditionValue) <= C.GM().GameInfo.StatusInfo.KitaPoint)
                {
                    return true;
                }
                else
                {
                    message = csGameManager.GetString("SM000015").Replace("@s", conditionValue);
                    return false;
                }
            // Passes when the value is in goodStageIdList; otherwise the message names the
            // required stage by the title of its detect stage data.
            case "clear":
                if (goodStageIdList.Find(x => x.Equals(conditionValue)) != null)
                {
                    return true;
                }
                else
                {
                    stageTitle = C.GM().StrMgr.SceStage.getDetectStageData(conditionValue).Title;
                    message = csGameManager.GetString("SM000016").Replace("@s", stageTitle);
                    return false;
                }
            // Unknown condition types never block the stage.
            default:
                return true;
        }
    }

    /// <summary>
    /// ステージ開始可能かどうか
    /// </summary>
    /// <param name="goodStageIdList"></param>
    /// <returns></returns>
    private bool IsPassCondition(List<string> goodStageIdList)
    {
        // Condition 1 is checked first and a failure returns at once, so in that case condition 2
        // and its message are not re-evaluated.
        if (!(CheckCondition(this.Condition01, goodStageIdList, out this._condition01Message)))
        {
            return false;
        }
        if (!CheckCondition(this.Condition02, goodStageIdList, out this._condition02Message))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 次の遷移先タイプ
    /// </summary>
    /// <param name="nextType"></param>
    public void setNextType(string nextType)
    {
        // Defaults to Scene; only the exact strings "suspect" and "liar" select another type, and
        // null or empty stays Scene.
        this._nextType = DetectNextType.Scene;
        if (!string.IsNullOrEmpty(nextType))
        {
            if (nextType.Equals("suspect"))
            {
                this._nextType = DetectNextType.Suspect;
            }
            else if (nextType.Equals("liar"))
            {
                this._nextType = DetectNextType.Liar;
            }
        }
    }
    
    /// <summary>
    /// 端末別データをセット
    /// </summary>
    /// <param name="focusStageId"></param>
    /// <param name="goodStageIdList"></param>
    /// <param name="edType"></param>
    /// <param name="nextType"></param>
    /// <param name="needHp"></param>
    /// <param name="needReinvestigationHp"></param>
    /// <param name="isUnread"></param>
    /// <param name="needInitHp"></param>
    /// <param name="isPurchased"></param>
    public void setStageUserState(string focusStageId, List<string> goodStageIdList, string edType, string nextType, int needHp, int needReinvestigationHp, bool isUnread, int needInitHp, bool isPurchased)
    {
        // The passed costs replace the constructor's and BuyComplete's values on every call.
        this._needHp = needHp;
        this._needInitHp = needInitHp;
        this._needReinvestigationHp = needReinvestigationHp;

        this._isPurchased = isPurchased;

        // Focused only when this stage's id equals focusStageId exactly.
        _isFocus = (this._sceStageId.Equals(focusStageId));

        // With the conditions passed, status is Unread if unread, else Reading; a non-empty edType
        // raises it to Unsolving, and "GG" raises it to Clear. For example, isUnread false with
        // edType "BB" gives Unsolving. With a failing condition the status is left unchanged.
        if (IsPassCondition(goodStageIdList))
        {
            this._status = DetectClearStatus.Unread;
            if (!isUnread)
            {
                this._status = DetectClearStatus.Reading;
                if (!string.IsNullOrEmpty(edType))
                {
                    this._status = DetectClearStatus.Unsolving;
                    if (edType.Equals("GG"))
                    {
                        this._status = DetectClearStatus.Clear;
                    }
                }
            }
        }
        
        // Runs whether or not the conditions pass.
        setNextType(nextType);
    }

    /// <summary>
    /// 購入完了時処理
    /// </summary>
    public void BuyComplete()
    {
        // Marks the stage bought and makes all costs zero; a later setStageUserState call replaces
        // these with its arguments.
        this._needHp = 0;
        this._needInitHp = 0;
        this._needReinvestigationHp = 0;
        this._isPurchased = true;
    }

    #endregion
}
