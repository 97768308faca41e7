/*
 * Extends the base story info with a door key requirement and the state of one running
 * investigation: the scene id, the end time string and whether the completion popup was shown.
 * Changing the investigation scene id resets the popup flag. clearData resets all of these before
 * the base data.
 */
using System;
using cpFunc.exData;


/// <summary>
/// ドロワー用基本データ管理クラス
/// </summary>
public class StoryInfoThief : StoryInfo
{

    

    #region メンバ変数

    //--------------
    // フィールド --
    //--------------
    /// <summary>
    /// 必要鍵情報最大値
    /// </summary>
    private int _needDoorKey = 0;
    public int NeedDoorKey
    {
        get { return this._needDoorKey; }
        set { this._needDoorKey = value; }
    }
    public bool IsNeedDoorKey
    {
        // Only positive counts mean keys are needed; zero or a negative value reads as none.
        get { return (this._needDoorKey > 0); }
    }
    /// <summary>
    /// 調査中のおもいでID
    /// </summary>
    private string _investigationSceMasterId = null;
    public string InvestigationSceMasterId
    {
        get { return this._investigationSceMasterId; }
        // The reset is skipped when the old id is null or empty. So "A" to "B" clears the popup
        // flag, but null to "B" leaves it as it was; assigning the same id also keeps it.
        set
        { 
            //前回値と不一致の場合ポップ表示フラグをリセットする
            if (!string.IsNullOrEmpty(_investigationSceMasterId) && !this._investigationSceMasterId.Equals(value))
            {
                this._isShowedInvestigationCompletePopup = false;
            }
            this._investigationSceMasterId = value; 
        }
    }
    /// <summary>
    /// 調査終了時刻文字列
    /// </summary>
    private string _investigationTime = null;
    public string InvestigationTimeStr
    {
        get { return this._investigationTime; }
        set { this._investigationTime = value; }
    }
    /// <summary>
    /// 調査完了ポップ表示済みフラグ
    /// </summary>
    private bool _isShowedInvestigationCompletePopup = false;
    public bool IsShowedInvestigationCompletePopup
    {
        get { return this._isShowedInvestigationCompletePopup; }
        set { this._isShowedInvestigationCompletePopup = value; }
    }

    /// <summary>
    /// 調査中かどうか判定する
    /// </summary>
    /// <returns>調査中フラグ</returns>
    public bool IsInvestigationNow
    {
        get
        {
            // Only checks that both strings are non-empty; the end time is neither parsed nor
            // compared with the clock here.
            if (string.IsNullOrEmpty(this.InvestigationSceMasterId) 
                || string.IsNullOrEmpty(this.InvestigationTimeStr))
            {
                return false;
            }

            return true;
        }
    }

    #endregion


    #region メソッド


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StoryInfoThief() : base()
    {
    }


    //-------------
    // クリア処理 -
    //-------------
    /// <summary>
    /// データクリア処理
    /// </summary>
    public override void clearData()
    {
        this._needDoorKey = 0;

        this._investigationTime = null;
        this._investigationSceMasterId = null;
        this._isShowedInvestigationCompletePopup = false;

        base.clearData();
    }

    #endregion
}
