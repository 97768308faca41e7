/*
 * Purchase-detail popup for one shop item. showPopup creates the prefab under the object tagged
 * MainRoot, stores the item through Init and records the instance in the static current; Start
 * later fills price, title, contents and thumbnail and sets the thumbnail, alert and buy button by
 * the item's purchase status. Tapping buy raises evShopItemDetailPopupBuy with the popup itself,
 * and OnClose clears current before going back, which csShopPage relies on when it closes the
 * popup after a purchase or a move to the gem tab.
 */
using UnityEngine;
using MiniJSON;

//--------------------------------------------------------------------------------
/// <summary>
/// ショップ アイテム詳細ポップアップ
/// </summary>
//--------------------------------------------------------------------------------
public class csShopItemDetailPopup : csPopupComponentBase
{
    //----------------------------------------------------------------------------
    // Public.
    //----------------------------------------------------------------------------
    public	delegate void ShopItemDetailPopupBuy(csShopItemDetailPopup itemDetailPopup);
    /// <summary>
    /// Raised by OnBuyCoin; subscribers are dropped in OnDestroy so handlers don't outlive the
    /// popup.
    /// </summary>
    public	event ShopItemDetailPopupBuy	evShopItemDetailPopupBuy;
    
    //=========================================================================
    // Const.
    //=========================================================================
    private const string kSPRITENAME_THUMBNAIL			= "img_shop_thumbnail_";
    private const string kSPRITENAME_BTNBUY_ENABLE		= "bg_btn_pink";
    private const string kSPRITENAME_BTNBUY_DISABLE		= "bg_btn_gray";
    
    //=========================================================================
    // Variable.
    //=========================================================================
    [SerializeField] private GameObject	_objContens;
    [SerializeField] private UILabel	_labelPrice;
    [SerializeField] private UILabel	_labelTitle;
    [SerializeField] private UILabel	_labelContents;
    [SerializeField] private UITexture	_textureThumbnail;
    [SerializeField] private UITexture	_textureThumbnailMono;
    [SerializeField] private UIButton	_buttonBuy;
    [SerializeField] private UISprite	_spriteBuyButtonBG;
    [SerializeField] private UILabel	_labelBuyButtonTitle;
    [SerializeField] private UILabel	_labelAlert;
    
    private	csItemInfo	_itemInfo	= null;


    /// <summary>
    /// Contents offsets used by Start: the cannot-buy layout lifts the contents block 24 units on
    /// y, and every other status puts it back at the origin.
    /// </summary>
    Vector3 kPOS_CONTENTS_ALERT = new Vector3(0, 24f, 0);
    Vector3 kPOS_CONTENTS_DEFAULT = new Vector3(0, 0, 0);


    /// <summary>
    /// The popup most recently opened by showPopup, reset by OnClose; csShopPage checks it to close
    /// the open detail after a successful purchase or when sending the player to the gem tab.
    /// </summary>
    public static	csShopItemDetailPopup	current	= null;
    
    //=========================================================================
    public static	csShopItemDetailPopup	showPopup(csItemInfo itemInfo)
    {
        GameObject objPopup = getPopup();
        
        if (objPopup != null)
        {
            csShopItemDetailPopup popup = objPopup.GetComponent<csShopItemDetailPopup>();
            
            // Init runs here, before Unity calls Start on the new instance, because Start reads
            // every display value from _itemInfo.
            popup.Init(itemInfo);
            
            current	= popup;
        }
        
        return objPopup.GetComponent<csShopItemDetailPopup>();
    }

    //=========================================================================
    private static	GameObject	getPopup()
    {
        GameObject baseObject = GameObject.FindWithTag("MainRoot");
        string prefabPath = C.STR_PATH_PREFABS_PROJECT + "/Shop/ShopItemDetailPopup";
        
        // The parent is the MainRoot-tagged object, and the prefab path is the project prefab root
        // plus the Shop folder.
        return csPopupComponentBase.createInstance(baseObject, prefabPath, -300);
    }
    
    //=========================================================================
    // Property.
    //=========================================================================
    public csItemInfo	ItemInfo
    {
        get{ return _itemInfo;	}
    }
    
    //=========================================================================
    void	OnDestroy()
    {
        evShopItemDetailPopupBuy	= null;
    }
    
    //=========================================================================
    protected override void	Start()
    {
        base.Start();

        _labelPrice.text		= "¥" + _itemInfo.Coin.ToString();
        _labelTitle.text		= _itemInfo.Name;
        _labelContents.text		= _itemInfo.Contents;
        // Both thumbnails share the one texture loaded by SaleId; which of the two objects is
        // active decides how it appears.
        _textureThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/img_shop_set_" + _itemInfo.SaleId);
        _textureThumbnailMono.mainTexture	= _textureThumbnail.mainTexture;
        
        // No shows the mono thumbnail, lifts the contents and shows the alert; Yes and Paid show
        // the normal thumbnail with the alert hidden. No and Yes share one button caption key,
        // Paid uses its own.
        switch (_itemInfo.ItemStatus)
        {
            case csItemInfo.ItemStatusTypes.No:	// 購入出来ない.
                _textureThumbnail.gameObject.SetActive(false);
                _textureThumbnailMono.gameObject.SetActive(true);

                _objContens.transform.localPosition = kPOS_CONTENTS_ALERT;

                _labelAlert.gameObject.SetActive(true);

                _labelBuyButtonTitle.text	= csGameManager.GetString("SH000012");
                break;

            case csItemInfo.ItemStatusTypes.Yes:	// 購入可能.
                _textureThumbnail.gameObject.SetActive(true);
                _textureThumbnailMono.gameObject.SetActive(false);

                _objContens.transform.localPosition = kPOS_CONTENTS_DEFAULT;

                _labelAlert.gameObject.SetActive(false);

                _labelBuyButtonTitle.text	= csGameManager.GetString("SH000012");
                break;

            case csItemInfo.ItemStatusTypes.Paid:	// 購入済み.
                _textureThumbnail.gameObject.SetActive(true);
                _textureThumbnailMono.gameObject.SetActive(false);

                _objContens.transform.localPosition = kPOS_CONTENTS_DEFAULT;

                _labelAlert.gameObject.SetActive(false);

                _labelBuyButtonTitle.text	= csGameManager.GetString("SH000009");
                break;
        }

        // Only a purchasable item gets the pink sprite and an enabled UIButton; No and Paid both
        // get the gray sprite on the button and its background, and a disabled UIButton.
        bool enableButton = (_itemInfo.ItemStatus == csItemInfo.ItemStatusTypes.Yes);

        _buttonBuy.normalSprite         = (enableButton ? kSPRITENAME_BTNBUY_ENABLE : kSPRITENAME_BTNBUY_DISABLE);
        _spriteBuyButtonBG.spriteName	= (enableButton ? kSPRITENAME_BTNBUY_ENABLE : kSPRITENAME_BTNBUY_DISABLE);

        _buttonBuy.enabled = enableButton;
    }
    
    //=========================================================================
    private	void	Init(csItemInfo itemInfo)
    {
        _itemInfo	= itemInfo;
    }

    //=========================================================================
    public	void	OnBuyCoin()
    {
        // With no subscriber the tap does nothing.
        if (evShopItemDetailPopupBuy != null)
        {
            evShopItemDetailPopupBuy(this);
        }
    }
    
    //=========================================================================
    public	void	OnClose()
    {
        // current is cleared first so later csShopPage callbacks don't try to close a popup that
        // is already going away.
        current	= null;
        
        OnBack();
    }
}
