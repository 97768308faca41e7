using System;
using cpFunc.exData;
using UnityEngine;


/// <summary>
/// ドロワー用ミッション情報
/// </summary>
public class ThiefMissionData
{

    #region メンバ変数
    /// <summary>
    /// ステージID
    /// </summary>
    private string _stageId;
    public string StageId
    {
        get { return _stageId; }
    }
    /// <summary>
    /// ラベル
    /// </summary>
    private string _label;
    public string Label
    {
        get { return this._label; }
    }
    /// <summary>
    /// ミッションで必要となるアイテム
    /// </summary>
    private string _needItemId;
    public string NeedItemId
    {
        get { return this._needItemId; }
    }
    /// <summary>
    /// ミッション開始時の説明文
    /// </summary>
    private string[] _startContent;
    public string[] StartContent
    {
        get { return _startContent; }
    }
    /// <summary>
    /// ミッション開始時の説明文画像
    /// </summary>
    private string _startImg;
    public string StartImg
    {
        get { return _startImg; }
    }

    /// <summary>
    /// ミッション終了時の説明文
    /// </summary>
    private string _endContent;
    public string EndContent
    {
        get { return _endContent; }
    }
    /// <summary>
    /// ミッション終了時の説明文画像
    /// </summary>
    private string _endImg;
    public string EndImg
    {
        get { return _endImg; }
    }
    /// <summary>
    /// 必要な鍵の数
    /// </summary>
    private int _needDoorKey = 0;
    /// <summary>
    /// Stays 0 until setNeedDoorKey is called, since the constructor does not set it.
    /// </summary>
    public int NeedDoorKey
    {
        get { return this._needDoorKey; }
    }

    #endregion


    #region メソッド

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="stageId"></param>
    /// <param name="label"></param>
    /// <param name="requireItemId"></param>
    /// <param name="startContent"></param>
    /// <param name="startImg"></param>
    /// <param name="endContent"></param>
    /// <param name="endImg"></param>
    public ThiefMissionData(string stageId, string label, string requireItemId, string startContent, string startImg, string endContent, string endImg)
    {
        _stageId = stageId;
        _label = label;
        _needItemId = requireItemId;
        _startContent = startContent.Split(':');
        _startImg = startImg;
        _endContent = endContent;
        _endImg = endImg;
    }
    /// <summary>
    /// 必要な鍵のセット
    /// </summary>
    /// <param name="needDoorKey"></param>
    public void setNeedDoorKey(int needDoorKey)
    {
        this._needDoorKey = needDoorKey;
    }

    #endregion
}
