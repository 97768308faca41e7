/*
 * Shows a quest item's detail popup. Show loads the prefab, starts its scale-in animation, stores
 * the item and raises the panel above the current foreground. Unity then runs Start, which fills
 * the labels from that item. Owned items are marked checked and show their number, name with
 * rarity, detail and quest id. Unowned items keep the number and quest id but show fixed "xxx"
 * text for name and detail. Closing invokes OnClose before the base class's OnBack.
 */
using System;

using UnityEngine;

/// <summary>
/// 調査アイテム詳細ポップアップ.
/// </summary>
public class csQuestItemDetailPopup : csPopupComponentBase
{
	/// <summary>
	/// サムネイルテクスチャ.
	/// </summary>
	[SerializeField]
	private UITexture _textureThumbnail = null;
	/// <summary>
	/// 番号ラベル.
	/// </summary>
	[SerializeField]
	private UILabel _labelNo = null;
	/// <summary>
	/// 名前ラベル.
	/// </summary>
	[SerializeField]
	private UILabel _labelName = null;
	/// <summary>
	/// 詳細ラベル.
	/// </summary>
	[SerializeField]
	private UILabel _labelDetail = null;
	/// <summary>
	/// 入手クエスト名ラベル.
	/// </summary>
	[SerializeField]
	private UILabel _labelQuestTitle = null;
	/// <summary>
	/// 入手クエストラベル.
	/// </summary>
	[SerializeField]
	private UILabel _labelQuest = null;

	/// <summary>
	/// 表示終了時に呼ばれるコールバック.
	/// </summary>
	public Action OnClose = null;

	/// <summary>
	/// 対象のアイテム情報.
	/// </summary>
	private csQuestItemInfo itemInfo = null;

    /// <summary>
    /// 表示.
    /// </summary>
    /// <param name="itemInfo"></param>
    public static csQuestItemDetailPopup Show(csQuestItemInfo itemInfo)
    {
        var instance = csAssistFunc.LoadTargetProjectPrefab<csQuestItemDetailPopup>(C.MAINROOT(), "Quest", "QuestItemDetailPopup");
        instance.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        csAssistFunc.ScaleAnimationShow(instance.gameObject);
        // Assigned after the prefab is loaded but before Unity calls Start, which reads this field
        // to fill the labels.
        instance.itemInfo = itemInfo;

        // 深度
        int foreDepth = csAssistFunc.getForegroundDepth();
        // Pre-increment places this panel one above the current foreground depth: a foreground
        // depth of 10 gives this popup 11.
        instance.GetComponent<UIPanel>().depth = ++foreDepth;

        return instance;
    }
	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
    {
        if (this.itemInfo.IsHave())
        {
            // Only owned items are marked checked here; csQuestSeriesItem does the same on tap.
            this.itemInfo.Checked();
            _labelNo.text = this.itemInfo.itemNo;
            _labelName.text = this.itemInfo.itemName + " / " + this.itemInfo.rare.ToString();
            _labelDetail.text = this.itemInfo.itemDetail;
            _labelQuest.text = this.itemInfo.questId;
        }
        else
        {
            _labelNo.text = this.itemInfo.itemNo;
            _labelName.text = "xxx / xxx";
            _labelDetail.text = "xxx";
            _labelQuest.text = this.itemInfo.questId;
        }
    }
	/// <summary>
	/// 閉じるボタンタップ時の処理.
	/// </summary>
	public void OnButtonClose()
    {
        if (this.OnClose != null)
        {
            this.OnClose();
        }

        // The caller's OnClose has already run by this point.
        this.OnBack();
    }
}
