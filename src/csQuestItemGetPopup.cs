/*
 * Shows the popup that announces an item gained from a finished quest. Show loads and scales in
 * the prefab, stores the item and the new-item flag, and sets the panel depth above the
 * foreground. Start then switches the layout on that flag. New items are marked checked and show
 * the detail button and the new marker. Repeat items show the message label instead. The detail
 * button opens csQuestItemDetailPopup, and closing that popup also closes this one.
 */
using System;

using UnityEngine;

/// <summary>
/// 調査アイテム獲得ポップアップ.
/// </summary>
public class csQuestItemGetPopup : csPopupComponentBase
{
	// サムネイルテクスチャ.
	[SerializeField]
	private UITexture _textureThumbnail = null;
	// 名前ラベル.
	[SerializeField]
	private UILabel _labelName = null;
	// メッセージラベル.
	[SerializeField]
	private UILabel _labelMessage = null;
	// 詳細ボタン.
	[SerializeField]
	private UIButton _buttonDetail = null;
	// newオブジェクト.
	[SerializeField]
	private GameObject _objectIsNew = null;
	/// <summary>
	/// 表示終了時に呼ばれるコールバック.
	/// </summary>
	public Action OnClose = null;

	/// <summary>
	/// 対象のアイテム情報.
	/// </summary>
	private csQuestItemInfo itemInfo = null;
	/// <summary>
	/// 入手したアイテムが新規かどうか.
	/// </summary>
	private bool isNewItem = false;

    /// <summary>
    /// 表示.
    /// </summary>
    /// <param name="itemInfo"></param>
    public static csQuestItemGetPopup Show(csQuestItemInfo itemInfo, bool isNewItem)
    {
        var instance = csAssistFunc.LoadTargetProjectPrefab<csQuestItemGetPopup>(C.MAINROOT(), "Quest", "QuestItemGetPopup");
        instance.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        csAssistFunc.ScaleAnimationShow(instance.gameObject);
        instance.itemInfo = itemInfo;
        // Read by Start to pick the layout, so it must be set before the first frame, as it is
        // here.
        instance.isNewItem = isNewItem;

        // 深度
        int foreDepth = csAssistFunc.getForegroundDepth();
        instance.GetComponent<UIPanel>().depth = ++foreDepth;

        return instance;
    }
	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
    {
        if (this.isNewItem)
        {
            // Only new items are checked here; the repeat case leaves the item's checked state
            // alone.
            this.itemInfo.Checked();
            _labelName.text = this.itemInfo.itemName;
            _labelMessage.gameObject.SetActive(false);
            _buttonDetail.gameObject.SetActive(true);
            _objectIsNew.SetActive(true);
        }
        else
        {
            _labelName.text = this.itemInfo.itemName;
            // The message label and the detail button are mutually exclusive, so a repeat item
            // offers no way into the detail popup.
            _labelMessage.gameObject.SetActive(true);
            _buttonDetail.gameObject.SetActive(false);
            _objectIsNew.SetActive(false);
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

        // OnClose runs first, which is what lets csQuestPage chain the series-complete step after
        // this popup.
        this.OnBack();
    }
	/// <summary>
	/// 詳細ボタンタップ時の処理.
	/// </summary>
	public void OnButtonDetail()
    {
        var instance = csQuestItemDetailPopup.Show(this.itemInfo);
        // Chaining the detail popup's close to OnButtonClose closes both popups together and still
        // fires this popup's OnClose once.
        instance.OnClose = ()=>
        {
            this.OnButtonClose();
        };
    }
}
