/*
 * Writes loading progress text into three serialized NGUI labels: memory text, percent text and
 * process name each go to their own label. Each update is skipped when its label was not assigned,
 * so a page without some labels still accepts every call.
 */
using UnityEngine;


public class csLoadStoryPage : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelProcessName;

    [SerializeField]
    private UILabel _labelPercent;
    
    /// <summary>
    /// This label receives the text passed to UpdateProcMem, not the percent or name.
    /// </summary>
    [SerializeField]
    private UILabel _labelSerializeField;

    public UILabel LabelProcessName
    {
        get { return _labelProcessName; }
    }

    public UILabel LabelPercent
    {
        get { return _labelPercent; }
    }

    public UILabel LabelSerializeField
    {
        get { return _labelSerializeField; }
    }

    // Use this for initialization
    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    // ラベル更新
    public void UpdateProcMem(string mem)
    {
        if (LabelSerializeField != null)
        {
            LabelSerializeField.text = mem;
        }
    }

    /// <summary>
    /// 進捗　％ラベル　更新
    /// </summary>
    public void UpdateProcPer(string per)
    {
        if (LabelPercent != null)
        {
            LabelPercent.text = per;
        }
    }

    /// <summary>
    /// 進捗　名称ラベル　更新
    /// </summary>
    public void UpdateProcName(string name)
    {
        if (LabelProcessName != null)
        {
            LabelProcessName.text = name;
        }
    }
}
