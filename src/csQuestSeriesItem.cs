using System;

using UnityEngine;

/// <summary>
/// 調査アイテム情報が結合しているシリーズアイテム.
/// </summary>
public class csQuestSeriesItem : MonoBehaviour
{
	/// <summary>
	/// New表示.
	/// </summary>
	[SerializeField]
	private GameObject _objectIsNew = null;
	/// <summary>
	/// 名前ラベル.
	/// </summary>
	[SerializeField]
	private UILabel _labelName = null;

	/// <summary>
	/// タップ時のコールバック.
	/// </summary>
	public Action<csQuestItemInfo> OnAction = null;

	/// <summary>
	/// 結合した調査アイテム情報.
	/// </summary>
	private csQuestItemInfo itemInfo = null;

	/// <summary>
	/// 初期化する.
	/// </summary>
	/// <param name="itemInfo">結合する調査アイテム情報.</param>
	public void Init(csQuestItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
    }

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
    {
        // The New mark follows the item's own new state when it starts.
        _objectIsNew.SetActive(this.itemInfo.IsNew());
        _labelName.text = this.itemInfo.itemName;
    }

	/// <summary>
	/// タップ時の処理.
	/// </summary>
	public void OnSelectedItem()
    {
        // Only owned items are marked checked and lose the New mark; any item still raises
        // OnAction.
        if (this.itemInfo.IsHave())
        {
            this.itemInfo.Checked();
            _objectIsNew.SetActive(false);
        }
        if (this.OnAction != null)
        {
            this.OnAction(this.itemInfo);
        }
    }
}
