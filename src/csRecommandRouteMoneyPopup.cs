/*
 * Shows a popup that either blocks a route selection or passes it on, depending on a lock flag
 * taken from an item type. setLock must run before Start, because Start picks the button label
 * once from that flag. OnMoveNext then either shows a notice while locked, or closes the popup and
 * raises evSelectRouteItem.
 */
using UnityEngine;

public class csRecommandRouteMoneyPopup : csRecommandCoinMoneyPopup
{
    public delegate void SelectRouteItem();

    [SerializeField]
    private UILabel _labelNext;

    private bool _isLock = false;

    public static csRecommandRouteMoneyPopup createInstanceFromPrefab()
    {
        csRecommandRouteMoneyPopup sc = csAssistFunc.LoadTargetProjectPrefab<csRecommandRouteMoneyPopup>(C.MAINROOT(), "Story", "RecommandRoutePopup");
        return sc;
    }

    protected override void Start()
    {
        base.Start();
        _labelNext.text = _isLock ? csGameManager.GetString("ST000015") : csGameManager.GetString("ST000014");
    }
    public void setLock(csSelectItem.Type type)
    {
        // Any item type other than Normal locks the route. Only the label set in Start and the
        // behaviour of OnMoveNext depend on this flag.
        _isLock = (csSelectItem.Type.Normal != type);
    }

    public void OnMoveNext()
    {
        if (_isLock)
        {
            csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("ST000016"));
        }
        else
        {
            // When unlocked, the popup closes before the selection event fires, so subscribers run
            // after it has been dismissed.
            OnBack();
            if (evSelectRouteItem != null)
            {
                evSelectRouteItem();
            }
        }
    }

    public event SelectRouteItem evSelectRouteItem;
}
