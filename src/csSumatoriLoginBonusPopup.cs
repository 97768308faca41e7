/*
 * Popup that reports the login bonus just received. Show loads it at 1% scale, stores the bonus
 * data and the completion action, and lifts its panel above the foreground. Start then fills the
 * labels from that data, so the data must be set before Start, as Show does. Confirming runs the
 * action and closes the popup.
 */
using DG.Tweening;
using UnityEngine;

public class csSumatoriLoginBonusPopup : csPopupComponentBase
{
    [SerializeField, Header("Label")]
    UILabel TitleLabel;

    [SerializeField]
    UILabel MessageLabel;
    [SerializeField]
    UILabel MessageLabelItemName;
    [SerializeField]
    UILabel MessageLabelPoint;
    [SerializeField]
    UILabel nextLabel;
    [SerializeField]
    UILabel _label1Line;
    [SerializeField]
    UILabel _label2Line;

    public System.Action OnComplete;

    csSumatoriLoginBonusChecker.LoginBonusData loginBonusData;


    protected override void Start()
    {
        base.Start();
        UpdateLabels();
    }

    public void OnPressedConfirmButton()
    {
        if (OnComplete != null)
        {
            OnComplete();
        }

        OnBack();
    }

    #region static Show
    public static csSumatoriLoginBonusPopup Show(
                csSumatoriLoginBonusChecker.LoginBonusData loginBonusData,
                System.Action onCompletedCallback = null
                )
    {
        csSumatoriLoginBonusPopup page = csAssistFunc.LoadTargetProjectPrefab<csSumatoriLoginBonusPopup>(C.MAINROOT(), "Popup", "SumatoriLoginBonusPopup");
        page.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        page.loginBonusData = loginBonusData;
        page.OnComplete = onCompletedCallback;
        int depth = csAssistFunc.getForegroundDepth();
        page.GetComponent<UIPanel>().depth = ++depth;

        return page;
    }
    #endregion

    private void UpdateLabels()
    {
        string tmp = csGameManager.GetString("CM000165");    //「明日8:00からでるフリーコインは@dコインです」
        // The @d placeholder becomes the next point amount, converted to an integer.
        tmp = tmp.Replace("@d", csAssistFunc.ToInt(loginBonusData.next_add_free_as_point).ToString(""));
        nextLabel.text = tmp;

        MessageLabelItemName.text = csGameManager.GetString("CM000166"); // 「ログインボーナス」
        MessageLabelPoint.text = csAssistFunc.ToInt(loginBonusData.add_free_as_point).ToString("");
        _label1Line.text = csGameManager.GetString("CM000167"); // 「から"
        _label2Line.text = csGameManager.GetString("CM000168"); // 「ポイントを取得しました！"

        // Width is read after MakePixelPerfect so it matches the number's text. The second line
        // then starts 5 units to its right: an x of 100 and a width of 40 give 145.
        MessageLabelPoint.MakePixelPerfect();
        float inPoint = MessageLabelPoint.transform.localPosition.x + MessageLabelPoint.width + 5f;
        csAssistFunc.LocalTransformSetX(_label2Line.transform, inPoint);
    }
}
