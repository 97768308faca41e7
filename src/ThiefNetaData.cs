/*
 * Holds one neta entry: ids, title, thumbnail, exam time and open condition stored as given, with
 * the success rate and investigation count converted to int in the constructor. The constructor
 * does not set the status, so it reads None, the enum's first member, until setStatus is called
 * with either a member or its name.
 */
using System;


public class ThiefNetaData
{
    #region Enum

	public enum NetaStatus
	{
		None,
		unacquired,			// 未解放
		acquire,			// 解放済み
		examine,			// 調査済み
		complete,			// 解決済み
	}

    #endregion

	#region フィールド

    private string _netaId;
	/// <summary>
	/// ネタ指令書ID
	/// </summary>
    public string NetaId
    {
        get { return this._netaId; }
    }

	private string _stageId;

	public string StageId
	{
		get { return _stageId; }
	}

    private string _title;
	/// <summary>
	/// タイトル
	/// </summary>
    public string Title
    {
        get { return this._title; }
    }

    private string _thumbnail;
	/// <summary>
	/// サムネイル
	/// </summary>
	public string Thumbnail
    {
        get { return this._thumbnail; }
    }

    private string _examTime;
	/// <summary>
	/// 調査終了時刻文字列
	/// </summary>
    public string ExamTime
    {
        get { return this._examTime; }
    }

    private string _openCondition;
	/// <summary>
	/// 開放条件
	/// </summary>
    public string OpenCondition
    {
        get { return this._openCondition; }
    }

	private int _successRate;
	/// <summary>
	/// 調査達成度
	/// </summary>
    public int SuccessRate
    {
        get { return this._successRate; }
    }

    private int _investigationCnt;
	/// <summary>
	/// 発見数
	/// </summary>
    public int InvestigationCnt
    {
        get { return _investigationCnt; }
    }

	private NetaStatus _status;

	public NetaStatus Status
	{
		get { return _status; }
	}

	#endregion


    #region メソッド

    public ThiefNetaData(string netaId, string stageId, string title, string thumbnail, string examTime,
        string openCondition, string successRate, string investigationCnt)
    {
        _netaId = netaId;
		_stageId = stageId;
        _title = title;
        _thumbnail = thumbnail;
        _examTime = examTime;
        _openCondition = openCondition;

        _successRate = csAssistFunc.ToInt(successRate);
        _investigationCnt = csAssistFunc.ToInt(investigationCnt);
    }

    public void setStatus(NetaStatus status)
	{
		_status = status;
	}

	public void setStatus(string status)
	{
		try
		{
			// Parses by member name, case-sensitively, so "acquire" works but "Acquire" fails; a
			// numeric string such as "2" also parses, here to acquire. A null or unknown name
			// throws an exception derived from ArgumentException and becomes None.
			_status = (NetaStatus)Enum.Parse(typeof(NetaStatus), status);
		}
		//キャスト出来ない場合は初期値を返す
		catch (ArgumentException)
		{
			_status = NetaStatus.None;
		}
	}
    #endregion
}
