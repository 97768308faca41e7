/*
 * Keeps Sumatori-wide story state on top of the detect story info: a list of season group entries
 * and the stage file list with lookups by stage id. It also holds one reusable record of a stage,
 * scene, coin cost and next type, the sale timing, and per-stage NEW flags persisted in
 * PlayerPrefs. clearData empties only the season list after the base reset. File and scenario
 * lookups scan FileDataList linearly and return the first match. The nested SceneGroupInfo is a
 * standalone record; ListGroup holds the StoryInfoDetect version of that type.
 */
using System.Collections.Generic;
using cpFunc.exData;


/// <summary>
/// シーズン情報.
/// シーズン毎の解決済み状態とオープン状態を保持する
/// </summary>
public class StoryInfoSumatori : StoryInfoDetect
{
    #region 解決済み状態/オープン状態格納クラス

    public class SceneGroupInfo
    {
        //シーズンID
        private string _groupId = string.Empty;
        public string GroupId
        {
            get { return _groupId; }
        }

        /// <summary>
        /// シーズン名
        /// </summary>
        private string _title = string.Empty;
        public string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// シーズンサムネイル
        /// </summary>
        private string _thumbnail = string.Empty;
        public string Thumbnail
        {
            get { return _thumbnail; }
        }

        /// <summary>
        /// シーズン詳細
        /// </summary>
        private string _contents = string.Empty;
        public string Contents
        {
            get { return _contents; }
        }


        private int _clearPt;
        public int clearPt
        {
            get { return _clearPt; }
        }
        /// <summary>
        /// シーズンオープンフラグ
        /// </summary>
        private bool _isOpenFlag = false;
        public bool IsOpen
        {
            get { return this._isOpenFlag; }
        }

        /// <summary>
        /// Open only when the flag string is exactly "Y"; "y", "N" or any other value leaves it
        /// closed.
        /// </summary>
        public SceneGroupInfo(string groupId, string title, string thumbnail, string contents, string clearPt, string strOpenFlag)
        {
            _groupId = groupId;
            _title = title;
            _thumbnail = thumbnail;
            _contents = contents;
            this._isOpenFlag = strOpenFlag.Equals("Y");
        }
    }

    #endregion

    private List<SumatoriFileData> _fileDataList;
    public List<SumatoriFileData> FileDataList
    {
        get { return _fileDataList; }
        set { _fileDataList = value; }
    }

    #region フィールド
    /// <summary>
    /// Properties are read-only from outside; setData writes all five at once, and clearData
    /// returns them to null, 0 and the None values.
    /// </summary>
    public class SumatoriSideBetweenMainReturnInfo
    {
        public string StageId { get; private set; }
        public string SceMasterId { get; private set; }
        public int ConsumedCoin { get; private set; }
        public SumatoriNextType NextType { get; private set; }
        public StoryType SceStoryType { get; private set; }

        public void setData(string stageId, string sceMasterId, int consumedCoin, SumatoriNextType nextType, StoryType storyType)
        {
            this.StageId = stageId;
            this.SceMasterId = sceMasterId;
            this.ConsumedCoin = consumedCoin;
            this.NextType = nextType;
            this.SceStoryType = storyType;
        }

        public void clearData()
        {
            this.StageId = null;
            this.SceMasterId = null;
            this.ConsumedCoin = 0;
            this.NextType = SumatoriNextType.None;
            this.SceStoryType = StoryType.None;
        }
    }

    /// <summary>
    /// シーズン毎の解決済み状態とオープン状態を格納
    /// </summary>
    private List<StoryInfoDetect.SceneGroupInfo> _list = new List<StoryInfoDetect.SceneGroupInfo>();
    public List<StoryInfoDetect.SceneGroupInfo> ListGroup
    {
        get { return _list; }
    }

    /// <summary>
    /// A single instance is created here and exposed only by reference, so callers update it in
    /// place through setData and clearData.
    /// </summary>
    private SumatoriSideBetweenMainReturnInfo _sideBetweenMainReturnInfo = new SumatoriSideBetweenMainReturnInfo();
    public SumatoriSideBetweenMainReturnInfo SideBetweenMainReturnInfo { get { return this._sideBetweenMainReturnInfo; } }

    private string _boughtFreeStageId;
    public string BoughtFreeStageId
    {
        get { return _boughtFreeStageId; }
        set { _boughtFreeStageId = value; }
    }

    private string _saleEndTime;
    public string StrSaleEndTime
    {
        get { return _saleEndTime; }
        set { _saleEndTime = value; }
    }

    public System.DateTime SaleEndTime
    {
        get
        {
            // Parsed from the string on every read through csTimeChecker; an empty string falls
            // back to the 1970 Unix epoch in UTC.
            if (!string.IsNullOrEmpty(StrSaleEndTime))
            {
                return csTimeChecker.getInstance.getDateTimeFromStr(StrSaleEndTime);
            }
            else
            {
                return new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            }
        }
    }

    public bool IsNowSaleTime
    {
        get
        {
            // A sale counts as running only while its end time is later than the device clock and
            // the player's FreeCoin is exactly zero. With no end time set, the epoch fallback
            // keeps this false.
            return SaleEndTime > csTimeChecker.getInstance.getDeviceDate() && C.GM().GameInfo.StatusInfo.FreeCoin == 0;
        }
    }

    private string _nowSaleStageId;
    public string NowSaleStageId
    {
        get { return _nowSaleStageId; }
        set { _nowSaleStageId = value; }
    }

    #endregion

    #region 解決済み状態とオープン状態格納クラスの追加
    /// <summary>
    /// 解決済み状態、オープン状態を格納した情報を追加
    /// </summary>
    /// <param name="data"></param>
    public void addSceneGroupData(StoryInfoDetect.SceneGroupInfo data)
    {
        // Null entries are ignored; duplicates are appended as they are.
        if (data != null)
        {
            _list.Add(data);
        }
    }
    #endregion

    #region データクリア
    /// <summary>
    /// 解決済み状態、オープン状態を削除する
    /// </summary>
    public override void clearData()
    {
        base.clearData();
        // Only the season list is emptied here; FileDataList, the sale fields and the return
        // record keep their values.
        _list.Clear();
    }
    #endregion

    #region StageNew取得・格納

    /// <summary>
    /// StageNew表示のチェック
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns>ステージIDから、そのステージ情報にて、NEWを取得する</returns>
    public bool getCheckStageItem(string stageId)
    {
        if (string.IsNullOrEmpty(stageId))
        {
            return false;
        }

        // The PlayerPrefs key is the fixed prefix plus the stage id, passed through
        // csAssistFunc.EncriptString. setCheckStageItem builds it the same way, so changing either
        // side orphans flags already stored.
        string key = csAssistFunc.EncriptString("kuserkeydetectnewstage" + stageId);
        // A missing key, or any stored value other than 1, reads as false.
        if (UnityEngine.PlayerPrefs.HasKey(key) && UnityEngine.PlayerPrefs.GetInt(key) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// StageNew表示する設定
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns>ステージIDから、そのステージ情報にて、NEWを記録する</returns>
    public void setCheckStageItem(string stageId)
    {
        if (string.IsNullOrEmpty(stageId))
        {
            return;
        }

        string key = csAssistFunc.EncriptString("kuserkeydetectnewstage" + stageId);
        // Only ever writes 1; nothing in this class removes or resets the flag.
        UnityEngine.PlayerPrefs.SetInt(key, 1);
    }

    #endregion

    #region SumatoriFileData取得
    /// <summary>
    /// ステージIDがマッチするSumatoriFileDataを返す
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public SumatoriFileData GetFileData(string stageId)
    {

        // A null list yields null instead of throwing; otherwise the first file whose stage id
        // matches is returned.
        if (null == _fileDataList)
        {
            return null;
        }

        for (int i = 0; i < _fileDataList.Count; i++)
        {
            if (_fileDataList[i].SceStageId.Equals(stageId))
            {
                return _fileDataList[i];
            }
        }

        return null;
    }
    #endregion

    public SumatoriScenarioData GetScenarioData(string stageId, SumatoriScenarioType type)
    {
        // Unlike GetFileData, this scans every file. If a file with the stage id has no scenario
        // of the type, later files with the same id are still searched; the result is null when
        // none matches.
        for(int i = 0;i < _fileDataList.Count;++i)
        {
            if(_fileDataList[i].SceStageId.Equals(stageId))
            {
                for(int j = 0;j < _fileDataList[i].ScenarioList.Length;++j)
                {
                    if(_fileDataList[i].ScenarioList[j].Type == type)
                    {
                        return _fileDataList[i].ScenarioList[j];
                    }
                }
            }
        }

        return null;
    }
}
