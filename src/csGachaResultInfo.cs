/*
 * Holds one gacha draw result: a tarot id, a text and a coin value. It adds two derived reads and
 * a ShowEffect flag that starts false and is set by callers.
 */
using UnityEngine;

/// <summary>
/// ガチャ結果データクラス
/// </summary>
public class csGachaResultInfo {

    private string _tarotId;
    private string _text;
    private int _coin;

    // Constructors
    public csGachaResultInfo(string tarotId, string text, int coin) {
        _tarotId     = tarotId;
        _text        = text;
        _coin        = coin;
        ShowEffect   = false;
    }

    // Properties

    public string TarotId {
        get { return _tarotId; }
    }

    public int TargetIndex
    {
        get { return csAssistFunc.ToInt(_tarotId);}
    }

    public int CardNumber
    {
        // One more than the coin value, so a coin of 0 gives card number 1.
        get { return _coin + 1; }
    }

    public string Text {
        get { return _text; }
    }
    public int Coin {
        get { return _coin; }
    }


    public bool ShowEffect {
        get;
        set;
    }
}
