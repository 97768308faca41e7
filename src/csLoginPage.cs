/*
 * Runs the login screen. On Start it either takes the download skip path or, after an optional
 * terms popup, starts the resource download. When the download finishes, it logs in without an id
 * if the stored user id is invalid, and otherwise goes straight to tutorial sync. After that it
 * either fetches user state or finishes directly. The finish step may hold the top page behind a
 * payment retry popup, whose outcome comes back through the GM.BuyCoin events subscribed in Awake
 * and removed in OnDestroy. Every server reply arrives in receiveData and is handled by its
 * request type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csLoginPage : csFullSCComponentBase
{
	[SerializeField]
	private csResourcesDownload _resoucesDownload;

	private csTopProjectTopPage _topPage;

	public csLoginPage() : base()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		// Both handlers end in StartTopAnimation, so a payment retry started from the popup in
		// evLoginFinished is what lets the top page start.
		GM.BuyCoin.evCompleteBuyPop += evCompleteConsume;
		GM.BuyCoin.evInvalidBuyPop += evInvalidConsume;

		_resoucesDownload.evResourcesDownloadFinished += evResourcesDownloadFinished;

		GameObject topPageGO = csAssistFunc.LoadTargetProjectPrefab ( C.MAINROOT (), string.Empty, "TopPage" );

		_topPage = topPageGO.GetComponent<csTopProjectTopPage>();

		// The tap-to-start prompt stays hidden through download and login, and StartTopAnimation
		// shows it again.
		if ( _topPage != null )
		{
			_topPage.HideTapToStart ();
		}

		return;
	}

	protected override void Start()
	{
		base.Start();

		// With the skip flag set, neither the terms check nor StartDownload runs here.
		if ( C.IsResourceDownloadSkip == true )
		{
			_resoucesDownload.OnSkipDownload();
		}
		else
		{
			bool isNeedTerms = csCheckTermPopup.IsNeedTerms();
			// When terms are needed, the download starts only once the popup reports it closed.
			if ( isNeedTerms == true ) {
				var popup = csCheckTermPopup.createFromFrefab();
				popup.evClosedPopup += ()=> termsOk();
			}
			else {
				termsOk();
			}
		}
    }

	void termsOk(){
		_resoucesDownload.StartDownload();
	}

	void OnDestroy()
	{
		GM.BuyCoin.evCompleteBuyPop -= evCompleteConsume;
		GM.BuyCoin.evInvalidBuyPop -= evInvalidConsume;

		_resoucesDownload.evResourcesDownloadFinished -= evResourcesDownloadFinished;

		return;
	}

	/// <summary>
	/// An invalid id needs a server login that assigns one. That login's reply then calls
	/// sendMyEndTutorial, so both branches meet in the tutorial sync.
	/// </summary>
	private void evResourcesDownloadFinished(csResourcesDownload resoucesDownload)
	{
		if ( GM.GameInfo.UserInfo.IsInvalidUserId() == true )
		{
			sendLoginWithoutId();
		}
		else
		{
			sendMyEndTutorial();
		}

		return;
	}

	/// <summary>
	/// Hides the progress bar and shows the loading UI, which stays up until StartTopAnimation
	/// hides it.
	/// </summary>
	private void evLoginFinished()
	{
		if (GM.IsThisLaunchedByRemotePush)
		{
			SendRemotePushLaunchCountToServer(GM.RemotePushMessage);
		}

		_resoucesDownload.ResourcesDownloadPage.isHideProgress = true;
        _resoucesDownload.ResourcesDownloadPage.ShowLoadingUI();

		// Product info is checked before a suspended payment, and both checks are skipped while
		// BuyCoin is working. The OK and close handlers of each popup are the same retry call, so
		// the top animation then waits for a BuyCoin event.
		if ( PaymentChacker.ProductInfoCheck() == true && !GM.BuyCoin.IsWorking)
		{
			MyDebug.Log("have payment info");
			csPopup.showFitPopupOK(string.Empty, string.Empty, csGameManager.GetLocalString("ER000014"), evSendRetry, evSendRetry);
		}
		else if ((PaymentChacker.IsSuspendedPayment && !GM.BuyCoin.IsWorking))
		{
			MyDebug.Log("have payment");
			csPopup.showFitPopupOK(string.Empty, string.Empty, csGameManager.GetLocalString("ER000014"), evConsumeRetry, evConsumeRetry);
		}
		else
		{
			StartTopAnimation();
		}

		return;
	}

	private void evSendRetry( string key )
	{
		GM.BuyCoin.sendPopupRetry();

		return;
	}

	private void evConsumeRetry( string key )
	{
		GM.BuyCoin.consumeRetry();
		return;
	}

	/// <summary>
	/// A successful retry shows a bottom message before the top page starts. An invalid one starts
	/// it with no message.
	/// </summary>
	private void evCompleteConsume()
	{
		csBottomMessagePop.showMessage ( csBottomMessagePop.IconType.None, csGameManager.GetString ( "IT000022" ) );
		StartTopAnimation();
		return;
	}

	private void evInvalidConsume()
	{
		StartTopAnimation();
		return;
	}

	/// <summary>
	/// For the THIEF project the user state request is skipped and login finishes at once.
	/// </summary>
	private void evEndTutorialOK()
	{
		if ( C.kPROJECT != C.PROJECT.THIEF )
		{
			sendGetUserStates ();
		}
		else
		{
			evLoginFinished ();
		}

		return ;
	}



	/// <summary>
	/// DETECT2 sends one key/value pair, "missing_idfa_user" set to "Y" or "N" from
	/// csUUIDZeroProblem. Other projects send an empty array. Both replies reach receiveData.
	/// </summary>
	private void sendLoginWithoutId() 
	{
		if (C.kPROJECT == C.PROJECT.DETECT2)
		{
			csUUIDZeroProblem uuidZeroProblem = new csUUIDZeroProblem();	
			string[] data = new string[] {
				"missing_idfa_user",uuidZeroProblem.IsProblemUser == true ? "Y":"N"
			};
			GM.NetMgr.SendPacket(data, csNetManager.Url_Type.UserLoginWithoutId, this.gameObject, receiveData);

		}
		else
		{
			string[] data = new string[] 
			{
			};
			GM.NetMgr.SendPacket(data, csNetManager.Url_Type.UserLoginWithoutId, this.gameObject, receiveData);
		}
		return;
	}

	private void sendMyEndTutorial() 
	{
		// The first callback stores the returned tutorial list before continuing, and the second
		// continues without storing. When the call returns false, evEndTutorialOK runs here
		// instead, so the flow does not stall.
		bool oSendLogin = csTutorialManager.sendMyEndTutorial
			(
				  (string[] tempArray) => { GM.setEndedTutorials(tempArray); evEndTutorialOK(); }
				, evEndTutorialOK
			);

		if ( oSendLogin != true )
		{
			evEndTutorialOK ();
		}

		return ;
	}

	private void sendGetUserStates() 
	{
		string[] data = new string[] 
		{
		};
		GM.NetMgr.SendPacket(data, csNetManager.Url_Type.MyGetUserState, this.gameObject, receiveData);
		return;
	}

	private void SendRemotePushLaunchCountToServer(string message)
	{
		// 다시 초기화 
		GM.IsThisLaunchedByRemotePush = false;

		GM.GameInfo.UserInfo.RemotePushLaunchCount++;
		MyDebug.Log("SendRemotePushLaunchCountToServer Called!");
		MyDebug.Log("Remote Launch Count = " + GM.GameInfo.UserInfo.RemotePushLaunchCount);

		string[] data = new string[]
		{
			"appId", C.kAPPID,
			"deviceType", C.getDevice(),
			"version", Extras.GetAppVersion(),
			"uuid", GM.GameInfo.UserInfo.Uuid,
			"ud", message,
			"cnt", GM.GameInfo.UserInfo.RemotePushLaunchCount.ToString()
		};
		// Sent as a background packet with no callbacks, so the login flow never waits on this
		// reply.
		GM.NetMgr.SendBackgroundPacket(data, csNetManager.Url_Type.PushConnectUsers, null, null, null);
	}
	
	/// <summary>
	/// Returns false only for a null or empty body. A parsed reply returns true even when the
	/// result check fails, and in that case nothing else happens. Request types with no case are
	/// ignored.
	/// </summary>
	private bool receiveData(csNetManager.Url_Type type, string jsonStr) 
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty) == true)
		{
			return false;
		}

		JSONObject jsonResponse = new JSONObject(jsonStr);

		if (jsoUtil.jsoResultCheck(jsonResponse) == true)
		{
			switch (type)
			{
			case csNetManager.Url_Type.UserLoginWithoutId:
				{
					csGameManager.parsingCoin(jsonResponse);
					csLocalPushManager.Register();

					string userId 		= jsoUtil.jsoStringRead(jsonResponse, "res_data", "user_id");
					// Either flag set to "Y" marks a first play. For example, new_id "N" with
					// unread_flag "Y" gives IsFirstTimePlay true.
					bool isNewId 		= jsoUtil.jsoStringRead(jsonResponse, "res_data", "new_id").Equals("Y") ? true : false;
					bool isUnreadFlag	= jsoUtil.jsoStringRead(jsonResponse, "res_data", "unread_flag").Equals("Y") ? true : false;

					GM.GameInfo.UserInfo.IsFirstTimePlay = isNewId || isUnreadFlag;
					GM.GameInfo.UserInfo.UserID = userId;
					string registdate = jsoUtil.jsoStringRead(jsonResponse, "res_data", "registdate");;
					GM.GameInfo.UserInfo.Registdate = registdate;
					// Only "1" turns push on, and any other value gives false.
					bool push = jsoUtil.jsoStringRead(jsonResponse, "res_data", "push_status").Equals("1") ? true : false;
					GM.GameInfo.Push = push;
					string last_purchase_date = jsoUtil.jsoStringRead(jsonResponse, "res_data", "last_purchase_date");
					GM.GameInfo.StatusInfo.LastPurchaseDate = last_purchase_date;
					int can_billing_coin = jsoUtil.jsoIntRead(jsonResponse, "res_data", "can_billing_coin");
					GM.GameInfo.StatusInfo.canBillingCoin = can_billing_coin;

					GAManager.SendUserId(userId);
					// With the new id stored, the flow continues through the same tutorial sync
					// used for known users.
					sendMyEndTutorial();
					if (C.kPROJECT == C.PROJECT.DETECT2)
					{
						RemotePushManager.Instance.regist(C.kANDROID_GCM_KEY);

						Six.UserValuesManager.Instance.Sync();
					}
					else
					if ( C.kPROJECT == C.PROJECT.SUMATORI )
					{
						Six.UserValuesManager.Instance.Sync();
					}
				}
				break;

			case csNetManager.Url_Type.MyGetUserState:
				{
					csGameManager.jsoParsingUserStatus(jsonResponse);
					evLoginFinished();
				}
				break;

			default:
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Hides the loading UI shown in evLoginFinished.
	/// </summary>
	private void StartTopAnimation()
	{
		_resoucesDownload.ResourcesDownloadPage.HideLoadingUI();

		if ( C.kPROJECT == C.PROJECT.SUMATORI )
		{
			// 로컬 푸시 핸들러에 의해 타이틀로 리셋되기 때문에 시간을 어느정도 유예 해준다.
			StartCoroutine( delayShowTapToStart() );
		}
		else
		{
			_topPage.ShowTapToStart();
			_topPage.StartTopPageAnimation();
		}
	}

	IEnumerator delayShowTapToStart()
	{
		// Total wait is 0.3 s: remote push registration after 0.1 s, then the prompt and animation
		// after another 0.2 s.
		yield return new WaitForSeconds( 0.1f );

		RemotePushManager.Instance.regist( C.kANDROID_GCM_KEY );

		yield return new WaitForSeconds( 0.2f );

		_topPage.ShowTapToStart();
		_topPage.StartTopPageAnimation();
	}

}
