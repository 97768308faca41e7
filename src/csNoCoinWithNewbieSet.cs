/*
 * Offers a fixed newbie coin set when the player lacks coins. show() loads the prefab above the
 * foreground popup and stores the two callbacks. The buy button checks the age limit and the
 * billing cap before asking the shared coin buyer to purchase. The buyer's completion event,
 * subscribed in Awake and removed in OnDestroy, shows a confirmation that runs _evChargedCoin and
 * closes the popup.
 */
using UnityEngine;

public class csNoCoinWithNewbieSet : csPopupComponentBase
{
    public delegate void ChargedCoin();
    public delegate void Cancel( bool isNeedRefresh );

    internal ChargedCoin _evChargedCoin;
    internal Cancel _evCancel;

    //-----------------------------------------------------------------------------------
    public static csNoCoinWithNewbieSet show( int needCoin, bool isSeasonPack, ChargedCoin evChargedCoin, Cancel evCancel  ) {
        csNoCoinWithNewbieSet prefab = csAssistFunc.LoadProjectPrefab<csNoCoinWithNewbieSet>("Common", "NoCoinPopupWithNewbieSet");
        prefab.transform.parent = C.MAINROOT().transform;
        prefab.transform.localScale = new Vector3(1, 1, 1);

        if (prefab != null) {
            UIPanel panel = prefab.GetComponent<UIPanel>();
            panel.depth = csPopup.getForegroundDepth() + 1;
            
            prefab._evChargedCoin = evChargedCoin;
            prefab._evCancel = evCancel;
        }

        return prefab;
    }

    //-----------------------------------------------------------------------------------
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        // Must stay paired with the removal in OnDestroy, or a completed purchase would call
        // evBuyComplete on a destroyed popup.
        GM.BuyCoin.evCompleteBuyPop += evBuyComplete;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    void OnDestroy()
    {
        GM.BuyCoin.evCompleteBuyPop -= evBuyComplete;
    }

    public void OnClose()
    {
        if( _evCancel != null ) {
            _evCancel( false );
        }
        OnBack();
    }

    public void OnPressedBuyButton()
    {
        // Only this one coin id is offered; its price and coin count come from the coin table.
        string key = "930002";
        csCoinInfo tItem = C.GM().StrMgr.Coin.getNewbieSetInfoWithCoinId( key );

        // 로컬연령 체크하기.
        if( GameHandler.checkAgeAndLimit( tItem.Price ) == false ){
            return;
        }

        csAdjustManager tAdjust = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        tAdjust.addEventAtButtonTap(GetType().ToString(), csAdjustManager.EventTapName.buy, tItem.CoinId.ToString());

        bool isCanBilling = false;
        // A negative canBillingCoin permits any purchase; otherwise the set's coin count must fit
        // under it. For example, a cap of 500 with 300 coins buys, while a cap of 200 shows the
        // refusal message.
        if( GM.GameInfo.StatusInfo.canBillingCoin < 0 || GM.GameInfo.StatusInfo.canBillingCoin >= tItem.CoinCnt ) {    
            isCanBilling = true;
        }

        if( isCanBilling == true ) {
            GM.BuyCoin.buyCoin( tItem.Price, tItem.CoinId );
        }
        else {
            csPopup.showPopup( ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("SH000026") );
        }
    }

    /// <summary>
    /// Only the first callback of the OK popup fires _evChargedCoin, and both callbacks close this
    /// popup.
    /// </summary>
    void evBuyComplete()
    {
        csPopup.showPopupOK( string.Empty, string.Empty, csGameManager.GetString("SH000019"), delegate(string key) {
            if( _evChargedCoin != null ) {
                _evChargedCoin();
            }

            OnBack();
        }, delegate(string key) {
            OnBack();
        }, null );
    }
}
