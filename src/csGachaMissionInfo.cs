/*
 * Holds one gacha mission row converted from strings: a status letter, a mission type name and Y
 * flags become enums and bools, and sort becomes an int. The first constructor also records clear
 * and received state and derives CellType from them, which CellTypeName turns into a cell name.
 * The second constructor leaves both flags false, so its CellType stays NotClear, and it sets
 * SnsRate instead.
 */
using System;

/// <summary>
/// ガチャミッション情報クラス
/// </summary>
public class csGachaMissionInfo {
    private string _missionId     = null;
    private string _title         = null; 
    private string _content       = null; 
    private StatusTypes _status   = StatusTypes.Z; 
    private GachaMissionType _missionType = GachaMissionType.None;
    private string _missionDetail = null;
    private string _rewardCnt     = null;
    private int _sort             = 0;
    private bool _clearStatus     = false;
    private bool _isReceived      = false;
    private CellTypes _cellType   = CellTypes.NotClear;

    /// <summary>
    /// ガチャ解放ステータス
    /// </summary>
    public enum StatusTypes : int {
        R = 0,
        Z = 1,
        C = 2
    }

    /// <summary>
    /// ガチャミッション解放条件
    /// </summary>
    public enum GachaMissionType : int {
        SeasonSScompleted = 0,
        FriendInvited = 1,
        SeasonRead = 2,
        TutorialCompleted = 3,
        SSRead = 4,
        DoubtPerfect = 5,
        LoginContinue = 6,
        LoginTotal = 7,
        SNSShare = 8,
        Review = 9,
        PopSRead = 10,
        PopSPayStar = 11,
        PopLoginStar = 12,
        PopReread = 13,
        None
    }

    /// <summary>
    /// ミッション達成セルの種別
    /// </summary>
    public enum CellTypes {
        NotClear,
        Clear,
        Received,
    }

    public csGachaMissionInfo(string missionId, 
                              string title, 
                              string content,
                              string status,
                              string missionType,
                              string missionDetail,
                              string rewardCnt,
                              string sort,
                              string clearStatus,
                              string isReceived) {
        _missionId     = missionId;
        _title         = title;
        _content       = content;

        // A status other than "R", "Z" or "C" leaves _status at its Z default.
        if (status.Equals("R")) { _status = StatusTypes.R; }
        else if (status.Equals("Z")) { _status = StatusTypes.Z; }
        else if (status.Equals("C")) { _status = StatusTypes.C; }

        // Enum.Parse accepts a member name such as "SNSShare" or a numeric string such as "8", and
        // both give SNSShare. A string that is neither throws ArgumentException and falls back to
        // None.
        try { _missionType = (GachaMissionType)System.Enum.Parse(typeof(GachaMissionType), missionType); }
        catch(ArgumentException) { _missionType = GachaMissionType.None; }

        _missionDetail = missionDetail;
        _rewardCnt     = rewardCnt;
        _sort          = csAssistFunc.ToInt(sort);
        // Only an exact "Y" counts as true for either flag.
        _clearStatus   = clearStatus.Equals("Y");
        _isReceived    = isReceived.Equals("Y");

        // Received needs both flags. Clear "Y" with received "Y" gives Received, and clear "Y"
        // alone gives Clear. Received "Y" without clear stays NotClear.
        _cellType = CellTypes.NotClear;
        if (_clearStatus) {
            _cellType = CellTypes.Clear;
            if (_isReceived) {_cellType = CellTypes.Received;}
        }
    }

    public csGachaMissionInfo(
        string missionId,
        string status,
        string title,
        string content,
        string missionType,
        string missionDetail,
        string rewardCount,
        string sort,
        string snsRate) {

        _missionId = missionId;
        _title = title;
        _content = content;
        // Uses the same status and mission type parsing as the first constructor. There is no
        // clear or received input here; snsRate is converted instead, so SnsRate stays 0 for rows
        // built by the first constructor.
        if (status.Equals("R")) { _status = StatusTypes.R; }
        else if (status.Equals("Z")) { _status = StatusTypes.Z; }
        else if (status.Equals("C")) { _status = StatusTypes.C; }

        try { _missionType = (GachaMissionType)System.Enum.Parse(typeof(GachaMissionType), missionType); }
        catch(ArgumentException) { _missionType = GachaMissionType.None; }

        _missionDetail = missionDetail;
        _rewardCnt     = rewardCount;
        _sort          = csAssistFunc.ToInt(sort);
        SnsRate        = csAssistFunc.ToInt(snsRate);
    }
   
    public string MissionId {
        get { return _missionId; }
    }

    public string Title {
        get { return _title; }
    }

    public string Content {
        get { return _content; }
    }

    public StatusTypes Status {
        get { return _status; }
    }

    public GachaMissionType MissionType {
        get { return _missionType; }
    }

    public string MissionDetail {
        get { return _missionDetail; }
    }

    public string RewardCnt {
        get { return _rewardCnt; }
    }

    public int Sort {
        get { return _sort; }
    }

    public bool ClearStatus {
        get { return _clearStatus; }
    }

    public bool IsReceived {
        get { return _isReceived; }
    }

    public int SnsRate { get; private set; }

    public CellTypes CellType {
        get { return _cellType; }
    }

    /// <summary>
    /// セル種別の名称を取得
    /// </summary>
    /// <returns>セル種別の名称</returns>
    public string CellTypeName() {
        // NotClear and Received share the name "Cell01" and only Clear gets "Cell00", so callers
        // get the same name before clearing and after receiving.
        switch (_cellType) {
            case CellTypes.NotClear:
                return "Cell01";
            case CellTypes.Clear:
                return "Cell00";
            case CellTypes.Received:
                return "Cell01";
        }
        // Reached only for a value outside the three defined members.
        return string.Empty;
    }
}
