/*
 * Tells the player how many more points they need and offers the point shop. Show stores the
 * shortfall, and Start shows it beside the current balance. A purchase in the shop closes both
 * popups and runs OnComplete.
 */
using UnityEngine;
using System;

public class csSumatoriYouHaveNoPoint : csPopupComponentBase
{
	[Header("Label")]
	public UILabel TitleLabel;
	public UILabel userPointLabel;
	public UILabel usePointLabel;
	public System.Action OnComplete;
	
	private int requiredPoint;
	
	protected override void Start() {
		base.Start();	
		refreshLabel();
	}
	
	private void refreshLabel() {
		userPointLabel.text = C.GM().GameInfo.StatusInfo.AsPoint.ToString ();
		usePointLabel.text  = requiredPoint.ToString ();
		
	}
	
	public static csSumatoriYouHaveNoPoint Show(int needPoint, System.Action confirmCallback)
	{
		csSumatoriYouHaveNoPoint popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriYouHaveNoPoint>(C.MAINROOT(), "Popup", "SumatoriYouHaveNoPoint");

		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		popup.OnComplete = confirmCallback;
		// The shortfall is computed here: needing 30 points while holding 12 gives 18.
		popup.requiredPoint = needPoint - C.GM().GameInfo.StatusInfo.AsPoint;
		
		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = ++depth;
		return popup;
	}
	
	public void OnPressedCancelButton()
	{
		OnBack();
	}
	
	public void OnPressedShopButton()
	{
		// Without a purchase, the callback does nothing and this popup stays open.
		csCoinListPopup.createInstanceFromPrefab(csCoinListPopup.ShopType.POINT, (popup,isBought )=>{
			if(isBought)
			{
				if ( popup != null )
					popup.OnBack();
				if(OnComplete != null) OnComplete();
				OnBack();
			}
		});
	}
}
