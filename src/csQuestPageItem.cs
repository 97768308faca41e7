/*
 * A tappable quest on the map. SetQuestInfo stores the quest and places the item at the quest's x,
 * y and a fixed Z of 350, and Start applies that position again. A tap passes the item itself to
 * OnAction.
 */
using System;

using UnityEngine;

/// <summary>
/// 調査ページアイテム.
/// </summary>
public class csQuestPageItem : MonoBehaviour
{
    /// <summary>
    /// タップ時のコールバック.
    /// </summary>
    public Action<csQuestPageItem> OnAction = null;

    public csQuestInfo questInfo
    {
        get;
        // Private setter: only SetQuestInfo assigns this, and Start requires it to be set before
        // the first frame.
        private set;
    }

    /// <summary>
    /// Z座標のデフォルト位置.
    /// </summary>
    private static readonly float kDEFAULT_POS_Z = 350f;

    public void SetQuestInfo(csQuestInfo questInfo)
    {
        this.questInfo = questInfo;
        this.transform.localPosition = new Vector3(questInfo.x, questInfo.y, kDEFAULT_POS_Z);
    }

    private void Start()
    {
        // Re-applies the same position as SetQuestInfo when Unity starts the object.
        this.transform.localPosition = new Vector3(questInfo.x, questInfo.y, kDEFAULT_POS_Z);
    }

	/// <summary>
	/// タップ時の処理.
	/// </summary>
	public void OnSelectedItem()
    {
        if (this.OnAction != null)
        {
            this.OnAction(this);
        }
    }
}
