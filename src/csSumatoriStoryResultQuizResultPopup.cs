/*
 * Popup that shows the player's coin and point totals before and after the quiz reward. Show loads
 * it, starts it at near-zero scale with a scale-in animation, stores the server reply and puts its
 * panel above the current foreground depth. Start treats the current status totals as the after
 * values and subtracts the rewards to get the before values. OnButtonClose runs the optional
 * OnClose callback and then closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class csSumatoriStoryResultQuizResultPopup : csPopupComponentBase
{
    private const string kKEY_SPRITENAME_WHITE = "quiz_txt_@dw";
    private const string kKEY_SPRITENAME_GREEN = "quiz_txt_@dg";

    [SerializeField]
    private List<UISprite> _spriteTicketsBeforeList = new List<UISprite>();
    [SerializeField]
    private List<UISprite> _spritePointsBeforeList = new List<UISprite>();
    [SerializeField]
    private List<UISprite> _spriteTicketsAfterList = new List<UISprite>();
    [SerializeField]
    private List<UISprite> _spritePointsAfterList = new List<UISprite>();
    [SerializeField]
    private UILabel _labelBeforeCoin = null;
    [SerializeField]
    private UILabel _labelAfterCoin = null;
    [SerializeField]
    private UILabel _labelBeforePoint = null;
    [SerializeField]
    private UILabel _labelAfterPoint = null;

    /// <summary>
    /// Optional; when null, closing only calls OnBack.
    /// </summary>
    public Action OnClose;

    private csSumatoriQuizResultInfo _quizResultInfo = null;

    public static csSumatoriStoryResultQuizResultPopup Show(csSumatoriQuizResultInfo quizResultInfo)
    {
        csSumatoriStoryResultQuizResultPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultQuizResultPopup>(C.MAINROOT(), "StoryResult", "StoryResultSumatoriQuizResultPopup");

        // Starts almost invisible so ScaleAnimationShow can grow it to full size.
        popup.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        csAssistFunc.ScaleAnimationShow(popup.gameObject);

        popup._quizResultInfo = quizResultInfo;

        // One above the foreground depth, e.g. a foreground of 20 gives the panel 21, so the popup
        // draws on top.
        int depth;
        depth = csAssistFunc.getForegroundDepth();
        popup.GetComponent<UIPanel>().depth = ++depth;

        return popup;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        int statusBeforeCointmp = C.GM().GameInfo.StatusInfo.Coin;
        int statusBeforePoint = C.GM().GameInfo.StatusInfo.AsPoint;

        // Before values are current minus reward, clamped to 0–999 coins and 0–99999 points; e.g.
        // 120 coins and a reward of 30 show 90, while 10 coins and a reward of 30 show 0.
        int statusCoinTmp = Mathf.Clamp(statusBeforeCointmp - this._quizResultInfo.ticketsReward, 0, 999);
        int statusPointTmp = Mathf.Clamp(statusBeforePoint - this._quizResultInfo.pointsReward, 0, 99999);

        // After values are the current totals clamped to the same ranges, so 1200 coins show as
        // 999.
        int statusAfterCoinTmp = Mathf.Clamp(statusBeforeCointmp, 0, 999);
        int statusAfterPointTmp = Mathf.Clamp(statusBeforePoint, 0, 99999);

        this._labelBeforeCoin.text = statusCoinTmp.ToString();
        this._labelAfterCoin.text = statusAfterCoinTmp.ToString();

        this._labelBeforePoint.text = statusPointTmp.ToString();
        this._labelAfterPoint.text = statusAfterPointTmp.ToString();
    }

    /// <summary>
    /// OK ボタン
    /// </summary>
    public void OnButtonClose()
    {
        // The callback runs before OnBack closes the popup.
        if(this.OnClose != null)
        {
            this.OnClose();
        }

        this.OnBack();
    }
}
