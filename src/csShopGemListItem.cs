/*
 * List item for one coin pack in the gem tab. GetItem loads the prefab under a parent, stores the
 * coin info and hooks the click, then Start fills the name, contents, price, thumbnail and sale
 * badge from that info. The DETECT2 and SUMATORI builds run identical code. In those builds,
 * values from the locally loaded coin table take priority over the server's, with a fallback per
 * field when the id is not found.
 */
using UnityEngine;

public class csShopGemListItem : csShopListItemBase {

	const string kKEY_SPRITENAME_GEM01				= "img_shop_gem1";
	const string kKEY_SPRITENAME_GEM02				= "img_shop_gem2";
	const string kKEY_SPRITENAME_GEM03				= "img_shop_gem3";
	const string kKEY_SPRITENAME_GEM04				= "img_shop_gem4";
	const string kKEY_SPRITENAME_GEM05				= "img_shop_gem5";
	const string kKEY_SPRITENAME_GEM06				= "img_shop_gem6";
	const int kVALUE_GEM01							= 1;
	const int kVALUE_GEM02							= 3;
	const int kVALUE_GEM03							= 5;
	const int kVALUE_GEM04							= 10;
	const int kVALUE_GEM05							= 30;
	const int kVALUE_GEM06							= 50;

	private csCoinInfo _coinInfo;
	public csCoinInfo CoinInfo
	{
		get { return _coinInfo; }
	}

	public static csShopGemListItem GetItem(GameObject parent, csCoinInfo info, EventDelegate.Callback callback)
	{
		csShopGemListItem item = csAssistFunc.LoadTargetProjectPrefab(parent, "Shop", "ShopGemListItem").GetComponent<csShopGemListItem>();
		item.Init(info);
		item.AddOnclick(callback);
		return item;
	}

	/// <summary>
	/// Picks the largest threshold the count reaches. For example, 12 reaches 10 but not 30 and
	/// gets the fourth sprite, while counts below 3, including zero or negative ones, get the
	/// first.
	/// </summary>
	private static string GetThumbnailSpriteName(int coin)
	{
		if(kVALUE_GEM06 <= coin)		{	return kKEY_SPRITENAME_GEM06;		}
		else if(kVALUE_GEM05 <= coin)	{	return kKEY_SPRITENAME_GEM05;		}
		else if(kVALUE_GEM04 <= coin)	{	return kKEY_SPRITENAME_GEM04;		}
		else if(kVALUE_GEM03 <= coin)	{	return kKEY_SPRITENAME_GEM03;		}
		else if(kVALUE_GEM02 <= coin)	{	return kKEY_SPRITENAME_GEM02;		}		
		return kKEY_SPRITENAME_GEM01;
	}
	
	// Use this for initialization
	void Start ()
	{
		// With no coin info, as when Init was not called before Start, the labels keep their
		// prefab values.
		if(_coinInfo != null)
		{
			if(C.kPROJECT == C.PROJECT.DETECT2)
			{
				csCoinInfo info = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(_coinInfo.CoinId.ToString());
				_labelName.text = info == null ? _coinInfo.Name : info.Name;
				_labelContents.text = info == null ? _coinInfo.Contents : info.Contents;
				// Visibility follows the server contents even when the label text came from the
				// local table.
				_objContents.SetActive(!string.IsNullOrEmpty(_coinInfo.Contents));
				
				if(info != null)
					_labelPrice.text = csGameManager.GetString("SH000005").Replace("@s", info.Price.ToString());
				else
					_labelPrice.text = csGameManager.GetString("SH000005").Replace("@s", _coinInfo.Price.ToString());
				// The thumbnail depends on the server's coin count, not on the local table entry.
				_spriteThumbnail.spriteName = GetThumbnailSpriteName(_coinInfo.CoinCnt);
				_spriteSale.gameObject.SetActive(_coinInfo.DiscountFlag);
				if(_coinInfo.DiscountFlag)
				{
					// For discounted packs, the sale note is appended on its own line after the
					// contents.
					_labelContents.text += "\n" + csGameManager.GetString("SH000002");	
				}
			}
			else if (C.kPROJECT == C.PROJECT.SUMATORI)
			{
				csCoinInfo info = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(_coinInfo.CoinId.ToString());
				_labelName.text = info == null ? _coinInfo.Name : info.Name;
				_labelContents.text = info == null ? _coinInfo.Contents : info.Contents;
				_objContents.SetActive(!string.IsNullOrEmpty(_coinInfo.Contents));
				
				if(info != null)
					_labelPrice.text = csGameManager.GetString("SH000005").Replace("@s", info.Price.ToString());
				else
					_labelPrice.text = csGameManager.GetString("SH000005").Replace("@s", _coinInfo.Price.ToString());
				_spriteThumbnail.spriteName = GetThumbnailSpriteName(_coinInfo.CoinCnt);
				_spriteSale.gameObject.SetActive(_coinInfo.DiscountFlag);
				if(_coinInfo.DiscountFlag)
				{
					_labelContents.text += "\n" + csGameManager.GetString("SH000002");
				}
			}
			else
			{
				_labelName.text = _coinInfo.Name;
				_labelContents.text = _coinInfo.Contents;
				_objContents.SetActive(!string.IsNullOrEmpty(_coinInfo.Contents));
				_labelPrice.text = csGameManager.GetString("SH000005").Replace("@s", _coinInfo.Price.ToString());
				_spriteThumbnail.spriteName = GetThumbnailSpriteName(_coinInfo.CoinCnt);
				_spriteSale.gameObject.SetActive(_coinInfo.DiscountFlag);
				if(_coinInfo.DiscountFlag)
				{
					_labelContents.text += "\n" + csGameManager.GetString("SH000002");
				}
			}
		}
	}

	/// <summary>
	/// Must be called before Start, which reads the stored info only once.
	/// </summary>
	public void Init(csCoinInfo info)
	{
		_coinInfo = info;
	}
}
