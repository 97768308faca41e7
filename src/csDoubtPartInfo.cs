/*
 * Holds one question of a doubt part and normalizes its raw inputs. Counters below 1 become 1, the
 * answer code becomes a door side and the hint code becomes a bool. The hint is the only value
 * that can change after construction.
 */
using UnityEngine;

public class csDoubtPartInfo {
    private int    _comboCount          = 0;
    private int    _consumedHp          = 0;
    private string _goodMessage         = null;
    private string _badMessage          = null;
    private int    _totalNumber         = 1;
    private int    _currentNumber       = 1;
    private DoorKind _answer            = DoorKind.None;
    private bool   _hint                = false;
    private string _doubtId             = null;
    private string _question            = null;

    public enum DoorKind
    {
        None,
        Left,
        Right
    }

    public csDoubtPartInfo(
        string doubtId,
        string question,
        string goodMessage,
        string badMessage,
        int comboCount,
        int consumedHp,
        int totalNumber,
        int currentNumber,
        string answer,
        string hint) {
        _doubtId = doubtId;
        _question = question;
        _goodMessage = goodMessage;
        _badMessage = badMessage;
        _comboCount = comboCount;
        _consumedHp = consumedHp;
        // Both counters are clamped to at least 1, so a zero or negative value such as -2 is
        // stored as 1.
        _totalNumber = totalNumber >= 1 ? totalNumber : 1;
        _currentNumber = currentNumber >= 1 ? currentNumber : 1;

        // Only the exact codes "T" (Left) and "D" (Right) are recognized. Anything else, including
        // lowercase letters or null, gives None.
        switch(answer) {
            case "T":
                _answer = DoorKind.Left;
                break;
            case "D":
                _answer = DoorKind.Right;
                break;
            default:
                _answer = DoorKind.None;
                break;
        }
        // Only an exact "Y" turns the hint on.
        _hint = hint.Equals("Y");
    }

    public string DoubtId {
        get { return _doubtId; }
    }

    public string Question {
        get { return _question; }
    }

    public string GoodMessage {
        get { return _goodMessage; }
    }

    public string BadMessage {
        get { return _badMessage; }
    }

    public int ComboCount {
        // Negative combo counts are clamped when read, so a stored -3 reads as 0 while the field
        // keeps -3.
        get { return Mathf.Max(_comboCount, 0); }
    }

    public int ConsumedHp {
        get { return _consumedHp; }
    }

    public int TotalNumber {
        get { return _totalNumber; }
    }

    public int CurrentNumber {
        get { return _currentNumber; }
    }

    public DoorKind Answer {
        get { return _answer; }
    }

    public bool Hint {
        get { return _hint; }
        set { _hint = value; }
    }
}
