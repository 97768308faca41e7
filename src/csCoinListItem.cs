/*
 * One shop slot. setCoinInfo stores the product and the tap callback, and UpdateContent draws the
 * slot or hides it when no product is set. For a non-consumable or a capped package, UpdateContent
 * also decides whether the buy button or the purchased mark shows. It sets _isPurchased, which
 * makes OnTouchItem ignore taps; otherwise a tap passes the stored info to the callback.
 */
using UnityEngine;

public class csCoinListItem : MonoBehaviour
{
    #region const valiable(s)

    private readonly string TICKET_PRODUCT_SPRITE = "item_ticket_01";
    private readonly string POINT_PRODUCT_SPRITE = "item_point_01";

    private readonly string TICKET_MEASURE = "枚";
    private readonly string POINT_MEASURE = "Pt";

    #endregion
    //-------------------------------------

    #region delegate

    public delegate void TouchItem(csCoinInfo info);
    private TouchItem _evTouchItem;

    #endregion

    #region UI items

    [HeaderAttribute("Product")]
    [SerializeField]
    private UISprite _productSprite;
    [SerializeField]
    private UITexture _textureThumbnail;
    [HeaderAttribute("Label")]
    [SerializeField]
    private UILabel _labelCoinName;
    [SerializeField]
    private UILabel _labelCoinCount;
    [SerializeField]
    private UILabel _labelMeasure;
    [SerializeField]
    private UILabel _labelPrice;
    [HeaderAttribute("Advantage")]
    [SerializeField]
    private GameObject _eventGameobject;
    [SerializeField]
    private UILabel _eventLabel;
    [HeaderAttribute("Others")]
    [SerializeField]
    private GameObject _objBtnBuy;
    [SerializeField]
    private GameObject _objSpritePurchased;
    #endregion

    #region member variables

    private csCoinInfo _info;
    private bool _isPurchased = false;

    #endregion

    /// <summary>
    /// Only stores the values; nothing is drawn until UpdateContent is called.
    /// </summary>
    public void setCoinInfo(csCoinInfo info, TouchItem evFunc)
    {
        _info = info;
        _evTouchItem = evFunc;
    }


    public void UpdateContent()
    {
        if (_info == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Contents is read as an integer bonus count and joined with the name and the unit into
        // the event label text.
        int ticketAdvantage = csAssistFunc.ToInt(_info.Contents);

        int totalCoinCount = _info.CoinCnt - ticketAdvantage;
        string measure = TICKET_MEASURE;

        _textureThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _info.Thumbnail);
        _textureThumbnail.MakePixelPerfect();
        _labelCoinName.text = _info.Name;
        _labelCoinCount.text = string.Empty;
        _labelMeasure.text = string.Empty;
        _eventGameobject.SetActive(false);
        _eventLabel.text = _info.Name + ticketAdvantage + measure + csGameManager.GetString("SH000022");

        // The price is formatted with thousands separators and substituted for "@s" in the
        // localized template, so 1200 becomes "1,200".
        string priceText = csGameManager.GetString("SH000005").Replace("@s", string.Format("{0:#,##0}", _info.Price)) + csGameManager.GetString("SH000021");
        _labelPrice.text = priceText;

        // Purchase state is only worked out when both the buy button and the purchased sprite are
        // wired.
        if (_objBtnBuy != null && _objSpritePurchased != null)
        {
            if (_info.IsConsumable == false)
            {
                // A non-consumable counts as owned when its id is in the player's non-consumable
                // list. _isPurchased is only ever set true in this method and is never cleared.
                if (C.GM().GameInfo.ItemInfo.NonConsumableItemsForCheck.Contains(_info.CoinId.ToString()))
                {
                    _isPurchased = true;
                }

                _objBtnBuy.SetActive(!_isPurchased);
                _objSpritePurchased.SetActive(_isPurchased);
            }
            else if (_info.Type == csCoinInfo.CoinType.Package)
            {
                int itemCount = C.GM().GameInfo.ItemInfo.getPackageItemCount(_info.CoinId.ToString());
                bool buyable = false;

                // A MaxPurchase of zero or less means there is no cap. With a cap of 3 and 3
                // already held, the slot shows the purchased mark and blocks taps.
                if (_info.MaxPurchase <= 0)
                {
                    buyable = true;
                }
                else if (itemCount < _info.MaxPurchase)
                {
                    buyable = true;
                }
                else
                {
                    _isPurchased = true;
                }

                _objSpritePurchased.SetActive(!buyable);
                _objBtnBuy.SetActive(buyable);
            }
            else
            {
                // Other consumables can always be bought.
                _objSpritePurchased.SetActive(false);
                _objBtnBuy.SetActive(true);
            }
        }
    }

    public void OnTouchItem()
    {
        if (_isPurchased)
        {
            return;
        }

        if (_evTouchItem != null && _info != null)
        {
            _evTouchItem(_info);
        }
    }
}
