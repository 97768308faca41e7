/*
 * Base for the coin and point shop lists. Awake subscribes to the purchase manager's close,
 * invalid and complete events, lets the subclass fill the item slots, and registers OnClose with
 * the Android back-button handler; OnDestroy undoes all of these. A buy tap on an item reaches
 * evBuyCoin, which checks the age limit and the billing allowance before it starts a purchase.
 * When _isPage is set, the list skips the fade-in, ignores back and close, and shows no completion
 * popup.
 */
using UnityEngine;

/// <summary>
/// Base class for coin lists
/// <para>If not using page, can make component of coin list popup by using this class</para>
/// </summary>
public class csCoinListBase : csPopupComponentBase
{
    protected ClosePopup _evClosePopup;
    public UIButton BackButton;

    [SerializeField]
    protected csCoinListItem[] _items;
    [SerializeField]
    protected bool _isPage;

    protected override void Awake()
    {
        base.Awake();

        if (_isPage)
        {
            setGM();
        }
        else
        {
            base.Awake();
        }

        // Cancel and invalid-buy both go to the empty evBuyCancel, so only a completed purchase
        // gets a reaction here.
        GM.BuyCoin.evClose += evBuyCancel;
        GM.BuyCoin.evInvalidBuyPop += evBuyCancel;
        GM.BuyCoin.evCompleteBuyPop += evBuyComplete;

        setCoinDataToItem();

        if (!_isPage)
        {
            // Alpha and scale start at 0.01. iTween then drives updateVal up to 1 over 0.3 s, so
            // the popup fades in and grows in together.
            updateVal(0.01f);
            iTweenManager.PlayWithHashTable("alpha", 0.01f, 1f, 0.3f, "updateVal", iTween.EaseType.easeOutSine.ToString(), gameObject);
        }

        SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(OnClose);
    }

    protected void OnDestroy()
    {
        GM.BuyCoin.evClose -= evBuyCancel;
        GM.BuyCoin.evInvalidBuyPop -= evBuyCancel;
        GM.BuyCoin.evCompleteBuyPop -= evBuyComplete;

        if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
            SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(OnClose);
    }

    public void OnClose()
    {
        if (_isPage) return;

        if (_evClosePopup != null)
        {
            _evClosePopup(this, false);
        }
        OnBack();
    }

    protected void evBuyCoin(csCoinInfo info)
    {
        // Taps are ignored while the close-button animation is running.
        if (csThiefCloseButton.IsAnimating) return;

        if (GameHandler.checkAgeAndLimit(info.Price) == false)
        {
            return;
        }

        var instance = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        instance.addEventAtButtonTap(GetType().ToString(), csAdjustManager.EventTapName.buy, info.CoinId.ToString());

        // A negative allowance lets every purchase through. Otherwise the pack's coin count must
        // fit within it: an allowance of 100 and a 120-coin pack shows the refusal popup instead.
        if ((GM.GameInfo.StatusInfo.canBillingCoin < 0) || ((GM.GameInfo.StatusInfo.canBillingCoin) >= (info.CoinCnt)))
        {
            GM.BuyCoin.buyCoin(info.Price, info.CoinId);
        }
        else
        {
            csPopup.showPopup(ePOPUP_TYPE.OK, "", csGameManager.GetString("SH000026"));
        }
    }

    protected void evBuyCancel()
    {
    }

    protected virtual void evBuyComplete()
    {
        if (_isPage) return;

        // Both buttons of the confirmation popup report the list as closed with isBought true.
        csPopup.showPopupOK(
            "",
            "",
            csGameManager.GetString("SH000019"),
            (string key) =>
            {
                if (_evClosePopup != null)
                {
                    _evClosePopup(this, true);
                }
                return;
            },
            (string key) =>
            {
                if (_evClosePopup != null)
                {
                    _evClosePopup(this, true);
                }
                return;
            });
    }

    public delegate void ClosePopup(csCoinListBase coinList, bool isBought);

    public void setData(ClosePopup ev)
    {
        _evClosePopup = ev;
    }

    protected virtual void setCoinDataToItem()
    {
    }

    /// <summary>
    /// Sets the panel's alpha and its X and Y scale to the same value, so one tweened number drives
    /// both.
    /// </summary>
    protected void updateVal(float val)
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        panel.alpha = val;
        csAssistFunc.ScaleformSetXAndY(gameObject.transform, val, val);
    }

}
