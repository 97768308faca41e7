/*
 * Offers two paths: setting a password for this device's ID through csMoveDevicePage, or entering
 * a code through csMoveDevicePopup. Either one opens on top while this popup stays open, and
 * Cancel closes it through OnBack.
 */
using UnityEngine;

public class csMoveDeviceSelectPopup : csPopupComponentBase
{
    public static csMoveDeviceSelectPopup Show()
    {
        var popup = csAssistFunc.LoadTargetProjectPrefab<csMoveDeviceSelectPopup> (C.MAINROOT (), "Common", "MoveDeviceSelectPopup");
        popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

        return popup;
    }

    public void OnPressedCancelButton()
    {
        OnBack();
    }

    public void OnPressedSetPasswordButton()
    {
        csMoveDevicePage.showPage(string.Empty);
    }

    public void OnPressedInputCodeButton()
    {
        csMoveDevicePopup.showPopup(string.Empty);
    }
}
