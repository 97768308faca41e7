/*
 * Popup shown when a quest series is completed. Show loads and scales in the prefab, keeps the
 * series and raises the depth, and Start shows the title. Closing runs OnClose and then the base
 * OnBack. The series button closes the popup the same way and then opens the full series screen
 * for that series.
 */
using System;
using UnityEngine;

/// <summary>
/// 調査シリーズ完了ポップアップ.
/// </summary>
public class csQuestSeriesCompletePopup : csPopupComponentBase
{
	// サムネイルテクスチャ.
	[SerializeField]
	private UITexture _textureThumbnail = null;
	// 名前ラベル.
	[SerializeField]
	private UILabel _labelName = null;

	/// <summary>
	/// 表示終了時に呼ばれるコールバック.
	/// </summary>
	public Action OnClose = null;
	/// <summary>
	/// シリーズ編集ページに遷移する際のコールバック.
	/// </summary>
	public Action OnSeries = null;

	/// <summary>
	/// 対象のシリーズ情報.
	/// </summary>
    private csQuestSeriesInfo seriesInfo = null;

    /// <summary>
    /// 表示.
    /// </summary>
    /// <param name="seriesInfo"></param>
    public static csQuestSeriesCompletePopup Show(csQuestSeriesInfo seriesInfo)
    {
        var instance = csAssistFunc.LoadTargetProjectPrefab<csQuestSeriesCompletePopup>(C.MAINROOT(), "Quest", "QuestSeriesCompletePopup");
        instance.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        csAssistFunc.ScaleAnimationShow(instance.gameObject);
        instance.seriesInfo = seriesInfo;

        // 深度
        int foreDepth = csAssistFunc.getForegroundDepth();
        // One above the current foreground depth, in the same way as the other quest popups.
        instance.GetComponent<UIPanel>().depth = ++foreDepth;

        return instance;
    }

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
    {
        _labelName.text = seriesInfo.title;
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

        this.OnBack();
    }

	/// <summary>
	/// シリーズボタンタップ時の処理.
	/// </summary>
	public void OnButtonSeries()
	{
        // Closing first also fires OnClose; on the quest page that reloads the list before the
        // series screen appears.
        OnButtonClose();
        // The series screen gets the same series info object, so a reward received there updates
        // it.
        csQuestSeries.createInstanceFromPrefab(this.seriesInfo);
    }
}
