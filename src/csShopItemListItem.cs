/*
 * One row of the shop's item list. Init stores a csItemInfo before Start runs; Start then fills
 * the inherited name, contents, price and thumbnail widgets, branching on C.kPROJECT: the MONEY
 * build shows a yen price, a loaded thumbnail and lock state by purchase status, while the DETECT,
 * DETECT2 and SUMATORI builds show a localized gem price and a loupe sprite chosen by item count.
 * Every build then sets the sale badge and, for discounted items, appends a sale note to the
 * contents.
 */
using UnityEngine;
using System.Collections;


//--------------------------------------------------------------------------------
/// <summary>
/// ショップ＞アイテム：アイテムリスト アイテム情報
/// </summary>
//--------------------------------------------------------------------------------
public class csShopItemListItem : csShopListItemBase
{
    //=========================================================================
    // Variable.
    //=========================================================================
    [SerializeField] private UISprite _spriteThumbnailMonotone;		// イメージ(モノトーン)
    [SerializeField] private UISprite _spriteTitleBG;				// タイトル背景
    [SerializeField] private UISprite _spriteLock;					// 鍵のスプライト.
    [SerializeField] private UISprite _spriteLockBody;
    private csItemInfo _itemInfo;

    //=========================================================================
    // Const.
    //=========================================================================
    private const string kSPRITENAME_THUMBNAIL			= "img_shop_set";
    private const string kSPRITENAME_TITLEBG_ENABLE		= "img_shop_title";
    private const string kSPRITENAME_TITLEBG_DISABLE	= "img_shop_title_gray";

    private const string kKEY_SPRITENAME_LOUPE01    = "img_shop_loupe1";
    private const string kKEY_SPRITENAME_LOUPE02    = "img_shop_loupe2";
    private const int kVALUE_LOUPE01                = 1;
    private const int kVALUE_LOUPE02                = 3;

    [SerializeField] private Animation _aniOpenLock;
    [SerializeField] private GameObject _objOpenLockParticle;
    [SerializeField] private ParticleSystem _particle;

    //=========================================================================
    // Property.
    //=========================================================================
    public csItemInfo ItemInfo
    {
        get { return _itemInfo; }
    }

    //=========================================================================
    private static string GetLoupeSpriteName(int loupeCount)
    {
        // Counts of kVALUE_LOUPE02 (3) or more pick the second loupe sprite, anything lower, zero
        // included, picks the first: Cnt 5 gives img_shop_loupe2, Cnt 1 gives img_shop_loupe1.
        if (kVALUE_LOUPE02 <= loupeCount)
        {
            return kKEY_SPRITENAME_LOUPE02;
        }

        return kKEY_SPRITENAME_LOUPE01;
    }

    //=========================================================================
    void	Start()
    {
        // Keeps the particle system from starting by itself when its object is switched on, so it
        // plays only through startOpenLockAnimation.
        if (_particle != null)
        {
            _particle.playOnAwake = false;
        }

        // Without an item from Init the row keeps its prefab contents.
        if (_itemInfo != null)
        {
            _labelName.text			= _itemInfo.Name;
            _labelContents.text		= _itemInfo.Contents;

            if (C.kPROJECT == C.PROJECT.MONEY)
            {
                _labelPrice.text		= "¥" + _itemInfo.Coin.ToString();

                // MONEY rows hide the contents object; its text is still set above.
                _objContents.SetActive(false);

                _textureThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/img_shop_set_" + _itemInfo.SaleId);
                _textureThumbnailMono.mainTexture = _textureThumbnail.mainTexture;
                // Lock sprites show for both No and Yes and hide only once Paid; No also gets the
                // gray title background and the mono thumbnail. _spriteLockBody may be unassigned,
                // hence its null checks.
                switch (_itemInfo.ItemStatus)
                {
                    case csItemInfo.ItemStatusTypes.No:	// 購入出来ない.
                        _textureThumbnail.gameObject.SetActive(false);
                        _textureThumbnailMono.gameObject.SetActive(true);

                        _spriteTitleBG.spriteName = kSPRITENAME_TITLEBG_DISABLE;
                        _spriteLock.gameObject.SetActive(true);
                        if (_spriteLockBody != null)
                        {
                            _spriteLockBody.gameObject.SetActive(true);
                        }
                        break;

                    case csItemInfo.ItemStatusTypes.Yes:	// 購入可能.
                        _textureThumbnail.gameObject.SetActive(true);
                        _textureThumbnailMono.gameObject.SetActive(false);

                        _spriteTitleBG.spriteName = kSPRITENAME_TITLEBG_ENABLE;
                        _spriteLock.gameObject.SetActive(true);
                        if (_spriteLockBody != null)
                        {
                            _spriteLockBody.gameObject.SetActive(true);
                        }
                        break;

                    case csItemInfo.ItemStatusTypes.Paid:	// 購入済み.
                        _textureThumbnail.gameObject.SetActive(true);
                        _textureThumbnailMono.gameObject.SetActive(false);

                        _spriteTitleBG.spriteName = kSPRITENAME_TITLEBG_ENABLE;
                        _spriteLock.gameObject.SetActive(false);
                        if (_spriteLockBody != null)
                        {
                            _spriteLockBody.gameObject.SetActive(false);
                        }
                        break;
                }
            }
            else if (C.kPROJECT == C.PROJECT.DETECT)
            {
                //ジェム5G
                _labelPrice.text		= csGameManager.GetString("SH000006").Replace("@s", _itemInfo.Coin.ToString());
                _spriteThumbnail.spriteName = GetLoupeSpriteName(_itemInfo.Cnt);

                // The contents object shows only when Contents has text; this test sees the raw
                // Contents, before the sale note below is appended.
                _objContents.SetActive(!string.IsNullOrEmpty(_itemInfo.Contents));
            }
            else if (C.kPROJECT == C.PROJECT.DETECT2)
            {
                // The three loupe builds run identical code: SH000006 with "@s" replaced by Coin,
                // so a Coin of 5 puts "5" where "@s" sits.
                _labelPrice.text		= csGameManager.GetString("SH000006").Replace("@s", _itemInfo.Coin.ToString());
                _spriteThumbnail.spriteName = GetLoupeSpriteName(_itemInfo.Cnt);

                _objContents.SetActive(!string.IsNullOrEmpty(_itemInfo.Contents));
            }
            else if (C.kPROJECT == C.PROJECT.SUMATORI)
            {
                _labelPrice.text = csGameManager.GetString("SH000006").Replace("@s", _itemInfo.Coin.ToString());
                _spriteThumbnail.spriteName = GetLoupeSpriteName(_itemInfo.Cnt);

                _objContents.SetActive(!string.IsNullOrEmpty(_itemInfo.Contents));
            }

            // Runs for every build, including any with no branch above, which then get only name,
            // contents and sale state.
            _spriteSale.gameObject.SetActive(_itemInfo.DiscountFlag);

            if (_itemInfo.DiscountFlag == true)
            {
                // Adds a line break and the SH000002 text after the existing contents.
                _labelContents.text += "\n" + csGameManager.GetString("SH000002");
            }
        }
    }

    //=========================================================================
    public	void	Init(csItemInfo info)
    {
        _itemInfo = info;
    }

    //=========================================================================
    public void startOpenLockAnimation()
    {
        // Both the animation and the particle object must be assigned; otherwise the call is
        // ignored.
        if (_aniOpenLock != null && _objOpenLockParticle != null)
        {
            _aniOpenLock.Play();
            _objOpenLockParticle.SetActive(true);
            // The particle system is started one frame after its object is switched on, through
            // delay.
            StartCoroutine(delay());
        }
    }

    private IEnumerator delay()
    {
        yield return null;
        _particle.Play();
    }
}
