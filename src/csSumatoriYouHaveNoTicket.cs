/*
 * Tells the player they lack tickets for a stage, shows how many coins the stage still needs, and
 * offers a recommended coin pack through a banner. Show may hand off to a tutorial instead;
 * otherwise it loads the prefab and stores the stage id and callbacks, which Start reads to fill
 * the labels and banner. Start also subscribes to the coin purchase events, and OnDestroy removes
 * the same handlers. A completed purchase shows an OK popup whose buttons both run
 * OnBuyedRecommandItem.
 */
using UnityEngine;
using System;

public class csSumatoriYouHaveNoTicket : csPopupComponentBase
{
	[Header("Banner")]
	public UITexture bannerTexture;

	[SerializeField]
	private UILabel labelStageTitle;

	[SerializeField]
	private UILabel labelNeededTicketToClear;
	
	public System.Action OnComplete;
	public System.Action OnBuyedRecommandItem;
	

	private string _coinId;
	internal string _sceMasterId;
	
	public static void Show(string currentMasterId, System.Action confirmCallback, System.Action confirmRecommandItemCallback, System.Action CancelCallback)
	{
		// When CheckTutorial returns true, the tutorial takes over and no popup is created; its
		// callback runs the recommend-item callback. Show returns nothing, so callers get no
		// reference in either case.
		if ( csTutorialManager.CheckTutorial( csTutorialMasterInfo.StartType.HPZero, Application.loadedLevelName, delegate(csTutorialMasterInfo tutorialMasterInfo){
			if ( confirmRecommandItemCallback != null )
				confirmRecommandItemCallback();
		} ) )
		{
			return;
		}
		
		csSumatoriYouHaveNoTicket popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriYouHaveNoTicket>(C.MAINROOT(), "Popup", "SumatoriYouHaveNoTicket");
		
		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

		popup.OnComplete = confirmCallback;
		popup.te = CancelCallback;
		popup.OnBuyedRecommandItem = confirmRecommandItemCallback;
		popup._sceMasterId = currentMasterId;
	
		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = ++depth;
		
	}
	
	protected override void Start() {
		base.Start();

		// An empty stage id blanks both labels, but the banner and event subscriptions below still
		// run.
		if(string.IsNullOrEmpty(_sceMasterId)) {
			this.labelStageTitle.text = string.Empty;
			this.labelNeededTicketToClear.text = string.Empty;
		}else{
			SumatoriSceneData tempScene = GM.StrMgr.SceMaster.getSumatoriMaster(_sceMasterId);
			
			string message = csGameManager.GetString("ST000046");
			message = message.Replace("@s",tempScene.SceneTitle); 
			labelStageTitle.text = tempScene.SceneTitle;
			
			int needCoin = GM.StrMgr.StageStep.getSumatoriNokoriNeedCoinSceMasterIdList(_sceMasterId);
			
			string message3 = csGameManager.GetString("ST000047");
			// With 3 coins still needed, @d in the ST000047 text becomes "3".
			message3 = message3.Replace("@d",needCoin.ToString());
			labelNeededTicketToClear.text =  message3;
		}
		
		
		// おすすめ情報表示
		csRecommandCoinDetectInfo recomInfo = GM.StrMgr.SceSubAttribute.getRecomandCoinNoTicket(null, null, GM.GameInfo.StatusInfo.isHavepurchaseHistory, GM.GameInfo.StatusInfo.isHavePurchaseHistoryToday);
		
		// Only a found recommendation sets _coinId and the banner image.
		if(recomInfo != null) {
			_coinId =  recomInfo.SpecialCoinId;
			bannerTexture.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + recomInfo.ImgNameBanner);
		}
		
		GM.BuyCoin.evClose += evBuyCancel;
		GM.BuyCoin.evInvalidBuyPop += evBuyCancel;
		GM.BuyCoin.evCompleteBuyPop += evBuyComplete;
		
	}
	
	private void OnDestroy()
	{
		GM.BuyCoin.evClose -= evBuyCancel;
		GM.BuyCoin.evInvalidBuyPop -= evBuyCancel;
		GM.BuyCoin.evCompleteBuyPop -= evBuyComplete;
	}
	
	protected void evBuyCancel() 
	{
		
	}
	
	protected virtual void evBuyComplete() {
		csPopup.showPopupOK(string.Empty,
		                    "",
		                    csGameManager.GetString("SH000019"),
		                    (string key) => {
		if(OnBuyedRecommandItem != null) OnBuyedRecommandItem();
		},
		(string key) => {
		if(OnBuyedRecommandItem != null) OnBuyedRecommandItem();
		});
	}
	
	public void OnPressedCancelButton()
	{
		if(te != null) te();
		OnBack();
	}
	
	public void OnPressedConfirmButton()
	{
		if(OnComplete != null) OnComplete();
		OnBack();
	}
	
	public void OnPressedBannerButton()
	{
		csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(_coinId);
		
		// Buys when canBillingCoin is negative or at least the pack's coin count. For a 300-coin
		// pack, 500 buys and 100 shows the SH000026 message.
		if(GM.GameInfo.StatusInfo.canBillingCoin < 0 || GM.GameInfo.StatusInfo.canBillingCoin >= coinInfo.CoinCnt) {
			GM.BuyCoin.buyCoin(coinInfo.Price, coinInfo.CoinId);
		} else {
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("SH000026"));
		}
	}
}
