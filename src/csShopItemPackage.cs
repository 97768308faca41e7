/*
 * Package tab of the shop. Init stores the item and Reload writes its sale flag, name, contents, a
 * fixed special-contents text and a one-unit price label. OnBuy compares the player's coins with
 * the price and opens a yes/no popup: too few coins offers a jump to the gem tab through ShopPage,
 * enough coins confirms the spend and lets sendBuyPackageItem post the request, whose reply
 * receiveData turns into a purchase message.
 */
using UnityEngine;
using MiniJSON;


//--------------------------------------------------------------------------------
/// <summary>
/// ショップ＞パッケージ
/// </summary>
//--------------------------------------------------------------------------------
public class csShopItemPackage : csShopTabBase 
{
	//=========================================================================
	// Variable.
	//=========================================================================
	private csItemInfo _itemInfo = null;
	[SerializeField] private UISprite _spriteSale;
	[SerializeField] private UILabel _labelName;
	[SerializeField] private UILabel _labelContents;
	[SerializeField] private UILabel _labelSpecialContents;
	[SerializeField] private UITexture _textureThumbnail;
	[SerializeField] private UIButton _btnBuy;
	[SerializeField] private UILabel _lblBuy;

	//=========================================================================
	void	Start()
	{
		base.Start();
	}
	
	//=========================================================================
	public virtual	void	Reload()
	{
		// Without an item from Init, Reload changes nothing.
		if (_itemInfo != null)
		{
			_spriteSale.gameObject.SetActive(_itemInfo.DiscountFlag);
			_labelName.text 		= _itemInfo.Name;
			_labelContents.text 	= _itemInfo.Contents;
            _labelSpecialContents.text = "very otoku";
            // With a Coin of 200 the buy label reads "1個(200)".
            _lblBuy.text            = string.Empty + 1 + "個" + "(" + _itemInfo.Coin + ")";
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
		// タップしたボタンを取得.
		UIButton	currentUIButton = UIButton.current;

		// Coins come from GM, which base Start fetches, so OnBuy needs Start to have run and Init
		// to have supplied an item.
		if(GM.GameInfo.StatusInfo.Coin < _itemInfo.Coin){
			string	msg = "ジェムがありません\n現在保有" + GM.GameInfo.StatusInfo.Coin + "G";
			csPopup.showPopupYESNO("key","",msg,(string key)=>{return;}, (string key)=>{ShopPage.SelectTab(csShop.ShopPageTab.Gem);} ,"戻る","ジェムを購入" );
		}else{
			// The confirmation shows the balance before and after: 300 coins and a price of 100
			// give "ジェム300→200消費" after the red color tag.
			string	msg = _itemInfo.Name + "を購入します" 
				+ "[ff0000]"
				+ "ジェム" + GM.GameInfo.StatusInfo.Coin + "→" + (GM.GameInfo.StatusInfo.Coin - _itemInfo.Coin) + "消費";
			// Of the two callbacks one does nothing and the other requests one unit.
			csPopup.showPopupYESNO("key","",msg,(string key)=>{return;}, (string key)=>{sendBuyPackageItem(_itemInfo,1);} ,"戻る","OK" );
		}
		
		
		
	}
	//他職ショップ　アイテム購入
	private void sendBuyPackageItem(csItemInfo info,  int cnt ){
		// Flat key/value pairs of sale_id and the count; unlike csShopPage's package request, no
		// item_id is sent.
		string[] param = {
			"sale_id",info.SaleId,
			"cnt",		cnt.ToString(),
		};
		
		// Only a success handler is registered for this request.
		GM.NetMgr.SendPacket( param,  csNetManager.Url_Type.ShopBuyPackageItem, gameObject, receiveData );
	}


	
	//--------------------------------------------------------------------------------
    /// <summary>
	/// パッケージアイテム購入のリスポンス.
	/// </summary>
    /// <param name="jsonStr">JSONデータ文字列.</param>
	/// <returns>処理を続行する場合は true を、中止する場合は falesを返す</returns>
    //--------------------------------------------------------------------------------
    private bool	receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // json文字列チェック.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

		// jsonデータ作成.
        JSONObject jsoData = new JSONObject(jsonStr);
        
        // The OK popup appears only when the result check passes and the type is
        // ShopBuyPackageItem; true is still returned after a failed check, false only for a null
        // or empty reply.
        if (jsoUtil.jsoResultCheck(jsoData) == true)	// データの正常性をチェック.
        {
			switch (type)
			{
			case csNetManager.Url_Type.ShopBuyPackageItem:
				// レスポンスデータのパース.
				string mycoin	= jsoUtil.jsoStringRead(jsoData, "res_data", "my_coin");
				string usecoin	= jsoUtil.jsoStringRead(jsoData, "res_data", "use_coin");
				string saleid	= jsoUtil.jsoStringRead(jsoData, "res_data", "sale_id");
				
				string msg = "購入しました\n" + this._itemInfo.Name;
				
				csPopup.showPopupOK("key","",msg,null );
				break;
			}
        }
        return true;
    }
}
