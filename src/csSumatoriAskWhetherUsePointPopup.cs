/*
 * Builds and runs a popup asking whether to spend points to buy a story file. Show loads the
 * prefab, keeps the callbacks and the SumatoriFileData, and raises the panel above the foreground.
 * Awake hooks the cancel handler to the Android back button, and OnDestroy removes it again. On
 * confirm, a player short of points gets a no-point popup whose callback refreshes the labels.
 * Otherwise the stage id is posted to the server, and receiveData finishes the purchase on a good
 * reply.
 */
using UnityEngine;
using System;

//포인트를 사용할 것인지 물어보는 팝업

public class csSumatoriAskWhetherUsePointPopup : csPopupComponentBase	
{
	[Header("Label")]
	public UILabel TitleLabel;
	public UILabel userPointLabel;
	public UILabel usePointLabel;
	
	public Action OnComplete;
	
	private SumatoriFileData fileData;

	public static csSumatoriAskWhetherUsePointPopup Show(SumatoriFileData fileData, Action confirmCallback = null, Action CancelCallback = null)
	{
		csSumatoriAskWhetherUsePointPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriAskWhetherUsePointPopup>(C.MAINROOT(), "Popup", "SumatoriAskWhetherUsePointPopup");
		
		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		popup.OnComplete = confirmCallback;
		popup.te = CancelCallback;
		popup.fileData = fileData;
		
		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = depth += 1;
		return popup;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// The hardware back button goes through the same cancel path, so te runs and OnBack is
		// called exactly as with the on-screen cancel button.
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(OnPressedCancelButton);
	}
	
	protected override void Start()
	{
		base.Start();
		refreshLabel();
	}
	
	private void OnDestroy()
	{
		// The handler is removed only if the singleton instance still exists at destroy time.
		if(SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(OnPressedCancelButton);
	}
	
	//라벨 리프레쉬
	private void refreshLabel()
	{
		userPointLabel.text = C.GM().GameInfo.StatusInfo.AsPoint.ToString();
		usePointLabel.text = fileData.NeedCoin.ToString();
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
		// The test is strict: with NeedCoin 30 and 20 points the no-point popup opens, but with
		// exactly 30 points the purchase goes ahead.
		if(fileData.NeedCoin > C.GM().GameInfo.StatusInfo.AsPoint)
		{
			csSumatoriYouHaveNoPoint.Show( fileData.NeedCoin, () =>
			                              {
				refreshLabel();
			});
		}
		else
		{
			sendUsePoint(fileData.SceStageId);
		}
	}
	#endregion
	
	private void sendUsePoint( string stageId )
	{
		// The post body is a flat key/value array: the field name followed by the stage id.
		string[] strPost = { "sce_stage_id", stageId };
		
		GM.NetMgr.SendPacket(strPost, csNetManager.Url_Type.STUserPointToAnotherStory, this.gameObject, receiveData);
	}
	
	//수신시 처리
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// A null or empty reply returns false. Any other reply returns true even if the result
		// check fails, and only a passing check reaches the purchase handling.
		if((null == jsonStr) || jsonStr.Equals(string.Empty))
		{
			return false;
		}
		
		JSONObject json = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(json))
		{
			switch(type)
			{
			case csNetManager.Url_Type.STUserPointToAnotherStory:
				{
					csGameManager.parsingCoin(json);
					if(OnComplete != null)
						OnComplete();
					// The success popup gets the same file data, and OnBack is called after it has
					// been shown.
					csSumatoriSucessBuyingAS.Show(fileData);
					OnBack();
				}
				break;
			}
		}
		
		
		return true;
	}
}
