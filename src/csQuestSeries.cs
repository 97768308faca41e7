/*
 * Full-screen view of one quest series. It shows the title, message, reward id and a reward
 * button, plus a grid of the series' items cloned from a template. Start builds the list, and item
 * taps open the detail popup. The reward button sends a receive request, and its response marks
 * the reward received in the shared series info. Opening and closing play the same animation clip,
 * forward to open and in reverse to close.
 */
using System;
using UnityEngine;

public class csQuestSeries : csFullSCComponentBase
{
	[SerializeField]
	private UILabel _labelTitle = null;
	[SerializeField]
	private UILabel _labelMessage = null;
	[SerializeField]
	private UILabel _labelReward = null;
	[SerializeField]
	private UIButton _buttonReward = null;
	[SerializeField]
	private UIGrid _grid = null;

	[SerializeField]
	private csQuestSeriesItem _templateItem = null;

	/// <summary>
	/// 終了時のコールバック.
	/// </summary>
	public Action OnClose = null;

    /// <summary>
    /// シリーズ情報.
    /// </summary>
    private csQuestSeriesInfo seriesInfo = null;

    /// <summary>
    /// インスタンスを作成する.
    /// </summary>
    public static csQuestSeries createInstanceFromPrefab(csQuestSeriesInfo seriesInfo)
    {
        var instance = csAssistFunc.LoadTargetProjectPrefab<csQuestSeries>(C.MAINROOT(), "Quest", "QuestSeries");
        instance.seriesInfo = seriesInfo;
        return instance;
    }

    private void Start()
    {
        _labelTitle.text = seriesInfo.title;
        _labelMessage.text = seriesInfo.message;
        _labelReward.text = "報酬:" + seriesInfo.rewardSceStageId;
        // Receiving is possible only when the series is complete and the reward has not been
        // taken; otherwise the button is disabled.
        bool enabled = ( seriesInfo.IsComplete() && !seriesInfo.isReceivedReward );
        _buttonReward.enabled = enabled;
        // The caption reflects only the received flag, so an incomplete series shows "GET" on a
        // disabled button.
        _buttonReward.GetComponentInChildren<UILabel>().text = (!seriesInfo.isReceivedReward) ? "GET" : "取得済み" ;

        // 先に、テンプレートだけ残して掃除する.
        var children = _grid.GetComponentsInChildren<csQuestSeriesItem>();
        // Items left from an earlier run are destroyed first so that the grid is not filled twice;
        // the template is kept for cloning.
        foreach (var child in children)
        {
            if (child != _templateItem)
            {
                Destroy(child.gameObject);
            }
        }

        // The template is active only while cloning, so the copies start active and the template
        // stays hidden.
        _templateItem.gameObject.SetActive(true);
        foreach (var itemInfo in seriesInfo.itemList)
        {
            var item = Instantiate(_templateItem) as csQuestSeriesItem;
            item.name = "SeriesItem " + itemInfo.itemId;
            item.Init(itemInfo);
            item.OnAction = this.OnSelectedItem;

            item.transform.SetParent(_grid.transform, false);
        }
        _templateItem.gameObject.SetActive(false);
        // Repositioning lays out the new children in the grid.
        _grid.Reposition();

        // 開く際のアニメーションを再生.
        this.PlayOpeningAnimation();
    }

	/// <summary>
	/// 戻るボタンタップ時の処理.
	/// </summary>
	public void OnBack()
    {
        // 閉じる際のアニメーションを再生.
        this.PlayHideAnimation();
        // Destruction waits 0.4 s so that the reverse animation can play. OnClose runs
        // immediately, before the object is gone.
        Destroy(this.gameObject, 0.4f);

        if (this.OnClose != null)
        {
            this.OnClose();
        }
	}

    public void OnReceive()  // ButtonClickより。
    {
        // Sends the reward request for the series this view was opened with.
        this.SendReceiveReward(seriesInfo);
    }

    /// <summary>
    /// アイテム選択時の処理.
    /// </summary>
    public void OnSelectedItem(csQuestItemInfo selectedItemInfo)
    {
        // Shown over this screen; the returned popup's OnClose is not used.
        csQuestItemDetailPopup.Show(selectedItemInfo);
    }

	/// <summary>
	/// 開く際のアニメーションを再生.
	/// </summary>
	public void PlayOpeningAnimation()
    {
        var anim = this.GetComponent<Animation>();
        // Skipped while any animation is playing, so a second open or close request during
        // playback does nothing.
        if (anim.isPlaying == false)
        {
            anim["SeriesOpening"].speed = 1.0f;
            anim["SeriesOpening"].time = 0.0f;
            anim.Play("SeriesOpening");
        }
    }

	/// <summary>
	/// 閉じる際のアニメーションを再生.
	/// </summary>
	public void PlayHideAnimation()
    {
        var anim = this.GetComponent<Animation>();

        if (anim.isPlaying == false)
        {
            // Negative speed from the clip's end plays the opening clip backwards as the close.
            anim["SeriesOpening"].speed = -1.0f;
            anim["SeriesOpening"].time = anim["SeriesOpening"].length;
            anim.Play("SeriesOpening");
        }
    }

    private void SendReceiveReward(csQuestSeriesInfo seriesInfo)
    {
        // サーバーへ報酬受け取りのリクエストを行う.
        var req = csNetRequest<string, csNetQuestReceiveRewardRequest>.GetRequest(this.gameObject);
        // The series is identified to the server only by its series id.
        req.AddParam("series_id", seriesInfo.seriesId);
        req.OnResult = this.OnReceiveReward;
        req.Send();
    }

    /// <summary>
    /// The response carries the reward stage id, which is not used here.
    /// </summary>
    private void OnReceiveReward(string rewardSceStageId)
    {
        // 報酬受け取り済にする.
        this.seriesInfo.isReceivedReward = true;

		// 受け取ったらボタンを無効にする.
		_buttonReward.enabled = false;
		// Matches the caption Start would show for a received reward.
		_buttonReward.GetComponentInChildren<UILabel>().text = "取得済み";
    }
}
