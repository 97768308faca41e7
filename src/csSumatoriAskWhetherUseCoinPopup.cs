/*
 * Builds and runs a confirmation popup asking whether to spend tickets to open a scene. Show loads
 * the prefab and stores the confirm callback in OnComplete and the cancel callback in the
 * inherited te field. It also puts the panel one depth above the current foreground and records
 * the scene id and cost. Start then chooses the title and message texts in order of priority:
 * login bonus coins first, then a story object present with auto-use on, otherwise the normal
 * case. It also shows the balance before and after spending. Each button runs its own callback, if
 * one is set, and then calls OnBack.
 */
using UnityEngine;
using System;

//티켓을 사용할 것인지 물어보는 팝업

public class csSumatoriAskWhetherUseCoinPopup : csPopupComponentBase
	
{
	private const string TICKET_COLOR = "088A4B";

	[Header("Label")]
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	public UILabel CountLabel;
	
	[Header("UserInfo")]
	[SerializeField]
	private GameObject freeTicketUserinfo;

	[SerializeField]
	private GameObject normalUserinfo;
	
	public Action OnComplete;

	internal int _needCoin;
	internal string _sceneId;

	public static csSumatoriAskWhetherUseCoinPopup Show(string sceneId, int needCoin, Action confirmCallback = null, Action CancelCallback = null)
	{
		csSumatoriAskWhetherUseCoinPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriAskWhetherUseCoinPopup>(C.MAINROOT(), "Popup", "SumatoriAskWhetherUseCoinPopup");

		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		popup.OnComplete = confirmCallback;
		popup.te = CancelCallback;

		int depth = csAssistFunc.getForegroundDepth();
		// The panel gets the foreground depth plus one, so with a foreground depth of 10 the
		// popup's panel is at 11.
		popup.GetComponent<UIPanel>().depth = depth += 1;
		
		// These fields are set right after loading but before Unity calls Start on a later frame,
		// so Start reads the values passed to Show.
		popup._sceneId = sceneId;
		popup._needCoin = needCoin;
		return popup;
	}
	
	protected override void Start()
	{
		base.Start();

		csStory story = FindObjectOfType<csStory>();

		// This starts as the ordinary coin balance and is replaced by LoginCoin in the bonus
		// branch, so the count label shows whichever balance will be spent.
		int coin = GM.GameInfo.StatusInfo.Coin;

		//로그인 보너스 티켓 사용?
		if ( GM.GameInfo.StatusInfo.LoginCoin > 0 )
		{
			freeTicketUserinfo.SetActive( true );
			normalUserinfo.SetActive( false );
			coin = GM.GameInfo.StatusInfo.LoginCoin;
			TitleLabel.text = csGameManager.GetString("ST000022");
			MessageLabel.text = csGameManager.GetString("ST000023");
		}
		//이벤트 챕터냐?
		else if ( story != null && GM.GameInfo.AutoUseTicket )
		{
			freeTicketUserinfo.SetActive( false );
			normalUserinfo.SetActive( true );
			TitleLabel.text = csGameManager.GetString("ST000041");
			MessageLabel.text = csGameManager.GetString("ST000040");
		}
		//일반 티켓 사용..
		else
		{
			freeTicketUserinfo.SetActive( false );
			normalUserinfo.SetActive( true );
			TitleLabel.text = csGameManager.GetString("ST000022");
			MessageLabel.text = csGameManager.GetString("ST000040");
		}		
		
		// With coin 5 and _needCoin 2 this gives bold NGUI markup showing "5->3", with the first
		// number tinted in the ticket colour.
		CountLabel.text = "[b][088A4B]"+coin+"[-]->"+(coin-_needCoin)+"[/b]";
	}
	
	public void setData(int needCoin)
	{
	}

	#region UI 이벤트
	/// <summary>
	/// 사용자 취소 버튼 입력
	/// </summary>
	public void OnPressedCancelButton()
	{
		if(te != null)
			te();
		OnBack();
	}

	/// <summary>
	/// 사용자 확인 버튼 입력
	/// </summary>
	public void OnPressedConfirmButton()
	{
		if(OnComplete != null)
			OnComplete();
		OnBack();
	}
	#endregion
}
