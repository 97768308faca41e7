/*
 * Entry popup for moving a device: showPopup loads it above every open panel at 1% scale, and
 * Start fills the alert label. Each button closes this popup through OnBack before opening
 * csMoveDevicePopup or csMoveDevicePage.
 */
using UnityEngine;

public class csMoveDeviceTop : csPopupComponentBase
{
    private const string kKEY_ALERT_IOS = "CM000111";
    private const string kKEY_ALERT_ANDROID = "CM000131";

    [SerializeField]
    private UILabel _labelAlert;

    #region public methods
    public static csMoveDeviceTop showPopup()
    {
        var popup = csAssistFunc.LoadTargetProjectPrefab<csMoveDeviceTop> (C.MAINROOT (), "Common", "MoveDeviceTop");

        var panel = popup.gameObject.GetComponent<UIPanel> ();
        panel.depth = csAssistFunc.getForegroundDepth () + 1;

        popup.transform.localScale = new Vector3 (0.01f, 0.01f, 1.0f);

        return popup;
    }

    #endregion

    #region protected interfaces
    protected override void Start()
    {
        base.Start();

        // The alert text always comes from the Android string key, with no platform check.
        _labelAlert.text = csGameManager.GetString (kKEY_ALERT_ANDROID);
    }

    #endregion
	
    #region events

    public void OnMoveDevicePopup()
    {
        OnBack();
        // 引き継ぎ設定表示
        csMoveDevicePopup.showPopup(string.Empty);
    }

    public void OnMoveDevicePage()
    {
        OnBack();
        csMoveDevicePage.showPage(string.Empty);
    }

    public void OnClose()
    {
        OnBack();
    }

    #endregion
}
