/*
 * Describes one stage file as public string fields, with properties that convert them on each
 * read. Contents has its line markers expanded, page group and next type are parsed into enums,
 * the price is parsed to an int, and the lock and public flags are tested against "1". Setting
 * strNeedCoin raises evChangeNeedCoin. Each file carries an array of SumatoriScenarioData, whose
 * type comes from a text label via setScenarioType.
 */
using UnityEngine;
using cpFunc.exData;


/// <summary>
/// サマトリー用のファイルデータ
/// </summary>
public class SumatoriFileData
{
    public string SceStageId;           // ｽﾃｰｼﾞID 
    public string CurrentSceMasterId;   // ｼｰﾝID
    public string SceStageName;         // ﾌｧｲﾙ名
    public string StageTitle;           // ﾀｲﾄﾙ
    public string StageSubTitle;        // 副題
    public string Genre;                // ｼﾞｬﾝﾙ（未使用）
    public string fileNo;               // 申請NO
    public string Thumbnail;            // 画像URL
    public string StrContents;          // 概要
    public string Status;               // ステータス（未使用）
    public string Price;                // 金額
    public string CoinId;               // コインID
    public string LastPlayDate;         // 最終プレイ日（未使用）
    public string strNextType;          // 次の遷移先タイプ
    private string _strNeedCoin;        // 販売時の金額
    /// <summary>
    /// 購入時にコインの金額が変動したら発行するイベント
    /// </summary>
    public System.Action evChangeNeedCoin;

    public string Contents
    {
        // Each "@n" marker becomes a newline, e.g. "A@nB" shows as two lines.
        get { return StrContents.Replace("@n", "\n"); }
    }
    public string StrIsNew;             // 新着フラグ
    public string StrIsLock;            // ロックフラグ（キーアイテム用）
    public string StrIsPublic;          // 公開フラグ

    public string StrPageGroup;         // 頁ｸﾞﾙｰﾌﾟ
    public int PlayCount;               // ﾌﾟﾚｲｶｳﾝﾄ
    public SumatoriScenarioData[] ScenarioList;

    /// <summary>
    /// 販売時の金額. 変更時にevChangeNeedCoinを発行する
    /// </summary>
    public string strNeedCoin
    {
        get { return _strNeedCoin; }
        set
        {
            _strNeedCoin = value;
            // Raised on every assignment, even when the value is unchanged; with no subscriber
            // nothing is raised.
            if (null != evChangeNeedCoin)
            {
                evChangeNeedCoin();
            }
        }
    }

    /// <summary>
    /// 課金コインが有効かを判定する
    /// </summary>
    /// <returns></returns>
    public bool isHaveCoinId()
    {
        // コインIDがNULLの場合はfalse
        if (string.IsNullOrEmpty(this.CoinId))
        {
            return false;
        }
        // コインIDが-1の場合もfalse
        if (this.CoinId.Equals("-1"))
        {
            return false;
        }

        return true;
    }

    public SumatoriPageGroupKind PageGroup
    {
        get
        {
            SumatoriPageGroupKind ret;

            try
            {
                // The parsed member is shifted up by one, so the result is the member after the
                // one named; a numeric string such as "0" also parses. A null or unknown name
                // throws ArgumentException or its subclass ArgumentNullException, and both are
                // caught and mapped to None.
                ret = (SumatoriPageGroupKind)System.Enum.Parse(typeof(SumatoriPageGroupKind), StrPageGroup);
                ret += 1;
            }
            //キャスト出来ない場合は初期値を返す
            catch (System.ArgumentException)
            {
                ret = SumatoriPageGroupKind.None;
            }

            return ret;
        }
    }

    public SumatoriNextType NextType
    {
        get
        {
            // Parsed without the offset PageGroup applies; null or unknown text becomes None.
            try
            {
                //キャスト
                return (SumatoriNextType)System.Enum.Parse(typeof(SumatoriNextType), this.strNextType);
            }
            //キャスト出来ない場合は初期値を返す
            catch (System.ArgumentException)
            {
                return SumatoriNextType.None;
            }
        }
    }

    public int NeedCoin
    {
        // Converted from the stored price string on each read.
        get { return csAssistFunc.ToInt(_strNeedCoin); }
    }

    public bool IsLock
    {
        // Only the exact string "1" counts as locked.
        get { return this.StrIsLock.Equals("1"); }
    }

    public bool IsPublic
    {
        get { return this.StrIsPublic.Equals("1"); }
    }
}

public class SumatoriScenarioData
{
    public int Sort;
    public string StrIsLock;

    public SumatoriScenarioType Type;
    public string SceMasterId;
    public string SceStageTitle;
    public string SceThumbnail;
    public string SceStatus;

    public void setScenarioType(string type)
    {
        // The Japanese labels map to the five main scenario types and "AS" maps to AnotherStory;
        // any other label gives None.
        switch(type)
        {
            case "事件発生":　Type = SumatoriScenarioType.MainRequest; 	break;
            case "調査": 　　Type = SumatoriScenarioType.MainInvestigate; break;
            case "推理": 　　Type = SumatoriScenarioType.MainReasoning; 	break;
            case "解決": 　　Type = SumatoriScenarioType.MainEnd; 		break;
            case "未解決": 　Type = SumatoriScenarioType.MainEndAnother; break;
            case "AS": 　　Type = SumatoriScenarioType.AnotherStory; break;
            default:　　　Type = SumatoriScenarioType.None;		break;
        }
    }
}
