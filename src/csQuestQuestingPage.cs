/*
 * Shows the countdown for a running quest and lets the player pay points to finish it now. Update
 * rebuilds the remaining-time text and the point cost every frame until the finish date passes. It
 * then fires OnFinished and destroys the page. OnShorten compares the cost with the player's
 * points, then shows either a yes/no confirm or an OK notice. Confirming sends a shorten request,
 * and a successful response also fires OnFinished and destroys the page. Remaining time comes from
 * the quest's finish date minus the device time.
 */
using System;
using UnityEngine;

/// <summary>
/// 調査中ページ.
/// </summary>
public class csQuestQuestingPage: MonoBehaviour
{
	/// <summary>
	/// 待ち時間短縮に必要なポイントへの、1時間あたりの変換値.
	/// </summary>
	private const int kConsumeAsPointPerHour = 10;

	/// <summary>
	/// 残り時間表示ラベル.
	/// </summary>
	[SerializeField]
	private UILabel _labelTimeLeft = null;
	/// <summary>
	/// 短縮ボタン.
	/// </summary>
	[SerializeField]
	private UIButton _buttonShorten = null;

	/// <summary>
	/// 調査情報.
	/// </summary>
	private csQuestInfo questInfo = null;
	/// <summary>
	/// ポップアップ.
	/// </summary>
	private csPopup popup = null;

	/// <summary>
	/// 終了時に呼ばれるコールバック.
	/// </summary>
	public Action OnFinished = null;

    public static csQuestQuestingPage createInstanceFromPrefab(csQuestInfo questInfo)
    {
        var instance = csAssistFunc.LoadTargetProjectPrefab<csQuestQuestingPage>(C.MAINROOT(), "Quest", "QuestingPage");
        // Set before Update runs; Update skips all work while this is null, and HideQuestingPage
        // clears it.
        instance.questInfo = questInfo;

        return instance;
    }
	/// <summary>
	/// 毎フレーム実行される.
	/// </summary>
	private void Update()
    {
        // Null once HideQuestingPage has run, which stops Update during the frame before
        // destruction.
        if (questInfo == null) return;
        if (!this.IsFinished())
        {
            // 残り時間
            var spanLeft = questInfo.finishdate - csTimeChecker.getInstance.getDeviceDate();

            // 残り時間表示
            string strMes = "現在調査中です";
            strMes += "\n[残り]";
            // Hours, Minutes and Seconds are the TimeSpan components, not totals.
            strMes += spanLeft.Hours + "時間";
            strMes += spanLeft.Minutes + "分";
            strMes += spanLeft.Seconds + "秒";
            _labelTimeLeft.text = strMes;

            // 短縮ボタン
            var consumeAsPoint = GetConsumedAsPoint();
            string btnCaption = consumeAsPoint.ToString() + "ポイントで\n今すぐ完了させる";
            _buttonShorten.GetComponentInChildren<UILabel>().text = btnCaption;
        }
        else
        {
            // The finish path only runs when a callback is attached; the callback is invoked
            // before the page hides itself.
            if (OnFinished != null)
            {
                OnFinished();
                this.HideQuestingPage();
            }
        }
    }

    /// <summary>
    /// Cost is 10 points per started hour. For example, 1 h 30 min left is 5400 s, 1.5 hours rounds
    /// up to 2, and the cost is 20 points. 10 s left still rounds up to 1 hour, or 10 points.
    /// </summary>
    public int GetConsumedAsPoint()
    {
        // 残り時間
        var spanLeft = questInfo.finishdate - csTimeChecker.getInstance.getDeviceDate();

        // 表示用ポイントを計算（切り上げ）.
        var consumeAsPoint = kConsumeAsPointPerHour * Mathf.CeilToInt((float)spanLeft.TotalSeconds / 3600f);

        return consumeAsPoint;
    }

    /// <summary>
    /// Strict comparison: at the exact finish instant the quest is not yet finished.
    /// </summary>
    public bool IsFinished()
    {
        // 残り時間.
        return ( questInfo.finishdate < csTimeChecker.getInstance.getDeviceDate() );
    }
    public void HideQuestingPage()
    {
        // Any open confirm or notice popup is dismissed; popup is cleared either way.
        if(popup != null) popup.OnBack(); popup = null;
        questInfo = null;
        this.StopAnimation();
        Destroy(gameObject);
    }
    public void ShowQuestingPage()
    {
        this.StopAnimation();

        var colorUpdater = this.GetComponent<csColorUpdater>();
        // Alpha is set to 0 before the opening animation plays.
        colorUpdater.a = 0;

        this.PlayOpeningAnimation();
    }
	/// <summary>
	/// 開く際のアニメーションを再生する.
	/// </summary>
	public void PlayOpeningAnimation()
    {
        var anim = GetComponent<Animation>();
        anim.Play();
    }
	/// <summary>
	/// アニメーションを停止する.
	/// </summary>
	public void StopAnimation()
    {
        var anim = GetComponent<Animation>();
        anim.Stop();
    }
	/// <summary>
	/// 短縮ボタンタップ時の処理.
	/// </summary>
	public void OnShorten()
    {
        // サーバーへリクエスト
        var consumedAsPoint = GetConsumedAsPoint();
        // Less-than-or-equal: holding exactly the needed points is enough to shorten.
        if (consumedAsPoint <= C.GM().GameInfo.StatusInfo.AsPoint)
        {
            // Shown when the player's points cover the cost; the cost is read once at tap time and
            // can differ from the label if the hour boundary passes.
            string title = "今行っている調査を今すぐ完了させますか？";
            string mes;
            mes = "必要ポイント : " + consumedAsPoint + "\n";
            mes += "所持ポイント : " + C.GM().GameInfo.StatusInfo.AsPoint;

            // The yes callback sends the shorten request for the quest held by this page.
            popup = csPopup.showPopupYESNO(string.Empty, title, mes,
                    (string key) =>
                    {
                        this.SendQuestShorten(questInfo);
                    }).GetComponent<csPopup>();
        }
        else
        {
            string title = "ポイントが足りません。";
            string mes = "調査を今すぐ完了させるために必要なポイントが足りません。\n\n";
            mes += "必要ポイント : " + consumedAsPoint + "\n";
            mes += "所持ポイント : " + C.GM().GameInfo.StatusInfo.AsPoint;

            popup =csPopup.showPopup(ePOPUP_TYPE.OK, title, mes).GetComponent<csPopup>();
        }
    }
	/// <summary>
	/// 待ち時間短縮リクエストを行う.
	/// </summary>
	/// <param name="questInfo">リクエストを行うクエスト情報.</param>
	private void SendQuestShorten(csQuestInfo questInfo)
    {
        // The result type here is a string: the callback receives a quest id.
        var req = csNetRequest<string, csNetQuestShortenRequest>.GetRequest(this.gameObject);
        req.AddParam("quest_id", questInfo.questId);
        req.OnResult = this.OnQuestShorten;
        req.Send();
    }
	/// <summary>
	/// 待ち時間短縮処理完了時に呼ばれるコールバック.
	/// </summary>
	private void OnQuestShorten(string questId)
    {
        // Same finish path as Update: notify, then destroy the page.
        if (OnFinished != null)
        {
            OnFinished();
            this.HideQuestingPage();
        }
    }
}
