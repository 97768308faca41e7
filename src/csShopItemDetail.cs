/*
 * Item detail tab of the shop: Init stores a csItemInfo, Reload copies its sale flag, name,
 * contents and price into the serialized widgets, and OnBuy hands the same item to the owning
 * csShopPage through the inherited ShopPage property.
 */
using UnityEngine;
using MiniJSON;


//--------------------------------------------------------------------------------
/// <summary>
/// ショップ アイテム詳細
/// </summary>
//--------------------------------------------------------------------------------
public class csShopItemDetail : csShopTabBase
{
    //=========================================================================
    void	Start()
    {
        base.Start();
    }
    
    //=========================================================================
    public virtual	void	Reload()
    {
        // Reload changes nothing until Init has supplied an item, so calling it first leaves the
        // widgets as they are.
        if (_itemInfo != null)
        {
            _spriteSale.gameObject.SetActive(_itemInfo.DiscountFlag);
            _labelName.text = _itemInfo.Name;
            _labelContents.text = _itemInfo.Contents;
            for (int i = 0; i < _lblsBuy.Length; i++)
            {
                // Every buy label gets the same one-unit text; with a Coin of 120 each label reads
                // "1個(120)".
                _lblsBuy[i].text = string.Empty + 1 + "個" + "(" + _itemInfo.Coin + ")";
            }
        }
    }
    
    //=========================================================================
    public	void	Init(csItemInfo info)
    {
        _itemInfo = info;
    }

    //=========================================================================
    public void OnBuy()
    {
        // The balance check and confirmation happen in csShopPage.BuyItem; this only forwards the
        // stored item, which is still null if Init was never called.
        this.ShopPage.BuyItem(_itemInfo);
    }

    //=========================================================================
    // Variable.
    //=========================================================================
    private csItemInfo _itemInfo = null;
    [SerializeField] private UISprite _spriteSale;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private UILabel _labelContents;
    [SerializeField] private UITexture _textureThumbnail;
    [SerializeField] private UIScrollView _scroll;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private UIButton[] _btnsBuy;
    [SerializeField] private UILabel[] _lblsBuy;

}
