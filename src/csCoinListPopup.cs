/*
 * Shop popup with ticket and point tabs over one shared set of item slots. Each tab handler swaps
 * the two tab sprites, refills every slot from the coin list or the point list, and redraws each
 * slot. The ShopType factory loads the prefab through the plain factory and then presses the
 * matching tab, so the chosen list shows from the start. A completed purchase also refreshes the
 * user info header created in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class csCoinListPopup : csCoinListBase
{
    public enum ShopType
    {
        TICKET,
        POINT
    }
    private readonly string TICKET_TAB_OFF = "shop_btn_taboff01";
    private readonly string TICKET_TAB_ON = "shop_btn_tabon01";
    private readonly string POINT_TAB_OFF = "shop_btn_taboff02";
    private readonly string POINT_TAB_ON = "shop_btn_tabon02";

    [SerializeField]
    private UISprite ticketTabSprite;
    [SerializeField]
    private UISprite pointTabSprite;
    [SerializeField]
    private Transform userInfoTransform;

    private csSumatoriUserInfo userInfo;

    /// <summary>
    /// Does not call base.Start; it only creates the label-only user info display at the given
    /// transform.
    /// </summary>
    protected override void Start()
    {
        userInfo = csSumatoriUserInfo.ShowOnlyLabel(userInfoTransform, Vector3.zero);
    }

    #region Button Event

    public void OnPressedTicketTab()
    {
        ticketTabSprite.spriteName = TICKET_TAB_ON;
        pointTabSprite.spriteName = POINT_TAB_OFF;
        setCoinDataToItem();
    }

    public void OnPressedPointTab()
    {
        ticketTabSprite.spriteName = TICKET_TAB_OFF;
        pointTabSprite.spriteName = POINT_TAB_ON;
        setPointDataToItem();
    }
    #endregion

    /// <summary>
    /// The base completion popup runs first, then the user info header is refreshed.
    /// </summary>
    protected override void evBuyComplete()
    {
        base.evBuyComplete();
        userInfo.UpdateInfo();
    }

    #region Instantiators

    public static csCoinListPopup createInstanceFromPrefab(ShopType shopType, ClosePopup ev = null)
    {
        csCoinListPopup component = createInstanceFromPrefab(ev);

        if (shopType == ShopType.TICKET)
        {
            component.OnPressedTicketTab();
        }
        else if (shopType == ShopType.POINT)
        {
            component.OnPressedPointTab();
        }

        return component;
    }

    public static csCoinListPopup createInstanceFromPrefab(ClosePopup ev = null)
    {
        csCoinListPopup component = csAssistFunc.LoadTargetProjectPrefab<csCoinListPopup>(C.MAINROOT(), "Shop", "CoinListPopup");
        if (component != null)
        {
            component.setData(ev);
        }

        // The panel goes one depth above the current foreground popup so it draws on top.
        int depth = csPopup.getForegroundDepth();
        UIPanel panel = component.GetComponent<UIPanel>();
        panel.depth = depth + 1;

        return component;
    }
    #endregion

    /// <summary>
    /// Slots beyond the end of the list get a null info, which UpdateContent turns into a hidden
    /// slot: 6 slots and 4 coins hide the last 2.
    /// </summary>
    protected override void setCoinDataToItem()
    {
        List<csCoinInfo> coins = GM.StrMgr.Coin.getCoinList();
        for (int i = 0; i < _items.Length; i++)
        {
            csCoinListItem item = _items[i];
            if (i < coins.Count)
            {
                item.setCoinInfo(coins[i], evBuyCoin);
            }
            else
            {
                item.setCoinInfo(null, evBuyCoin);
            }

            item.UpdateContent();
        }
    }

    /// <summary>
    /// Same binding as setCoinDataToItem, but from the point list. It is not virtual, so the base
    /// Awake always fills the slots from the coin list first.
    /// </summary>
    private void setPointDataToItem()
    {
        List<csCoinInfo> points = GM.StrMgr.Coin.getPointList();
        for (int i = 0; i < _items.Length; i++)
        {
            csCoinListItem item = _items[i];
            if (i < points.Count)
            {
                item.setCoinInfo(points[i], evBuyCoin);
            }
            else
            {
                item.setCoinInfo(null, evBuyCoin);
            }

            item.UpdateContent();
        }
    }
}
