/*
 * Runs the thief gacha main page. It enables the ten-ticket and one-ticket stardust buttons from
 * the current ticket count and shows a badge with the mission count. The panel starts transparent
 * in Awake and fades in during Start, unless setNeedCallSatusApi was called before Start. In that
 * case a mission-status request is sent and the fade runs when its response arrives. Button
 * handlers do nothing while csThiefCloseButton.IsAnimating is set. They fade the screen out, open
 * the mission page or the stardust popup, and refresh this view when that closes or completes.
 */
using System.Collections;
using UnityEngine;

public class csGachaThiefMainPage : csFullSCComponentBase {

	/// <summary>
	/// Minimum stardust tickets needed for the multi and single buttons.
	/// </summary>
	private const int kVALUE_MULTI_STARDUST = 10;
	private const int kVALUE_SINGLE_STARDUST = 1;

	[SerializeField] private UIButton _buttonMulti;
	[SerializeField] private UISprite _spriteButtonMulti;
	[SerializeField] private UIButton _buttonSingle;
	[SerializeField] private UISprite _spriteButtonSingle;
	
	[SerializeField] private csStoryMapThiefMenuBadge _badge;
	
	
	private int _gachaMissionCnt = 0;
	public int GachaMissionCnt
	{
		get { return _gachaMissionCnt; }
		set { _gachaMissionCnt = value; }
	}

	private bool _isFirstViewMissionPage = false;
	private bool _isNeedCallStatusApi = false;

	protected override void Awake()
	{
		base.Awake();
		UIPanel pan = base.gameObject.GetComponent<UIPanel>();
		// The panel starts hidden so showAnimation can fade it in.
		pan.alpha = 0f;
	}
		
	protected override void Start()
	{
		base.Start();
				
		UpdateView();

		if ( _isFirstViewMissionPage == false && _isNeedCallStatusApi == false )
		{
			StartCoroutine( showAnimation() );
		}

		if ( _isNeedCallStatusApi == true )
		{
			sendGetMissionStatus();
		}
	}

	public void setNeedCallSatusApi()
	{
		_isNeedCallStatusApi = true;
	}
		
	IEnumerator showAnimation()
	{
		UIPanel pan = base.gameObject.GetComponent<UIPanel>();
		float alpha = pan.alpha;
		while( alpha < 1f ) {
			// Alpha rises by 3 per second, so the fade from 0 takes about a third of a second, and
			// the final assignment pins it at exactly 1.
			alpha += 3f * Time.deltaTime;
			pan.alpha = alpha;
			yield return null;
		}
		pan.alpha = 1f;
	}
	
	private void UpdateView()
	{
		ItemInfoThief itemInfo = C.GM().GameInfo.getItemInfo< ItemInfoThief >();
		
		// StarDust Multi
		if ( kVALUE_MULTI_STARDUST <= itemInfo.StardustTicket )
		{
			_buttonMulti.isEnabled = true;
			_spriteButtonMulti.color = Color.white;
		}
		else
		{
			_buttonMulti.isEnabled = false;
			_spriteButtonMulti.color = Color.gray;
		}
		
		// StarDust Single
		if ( kVALUE_SINGLE_STARDUST <= itemInfo.StardustTicket )
		{
			_buttonSingle.isEnabled = true;
			_spriteButtonSingle.color = Color.white;
		}
		else
		{
			_buttonSingle.isEnabled = false;
			_spriteButtonSingle.color = Color.gray;
		}

		_badge.setCount( GachaMissionCnt );
	}
	
	public void OnClose()
	{
		if ( csThiefCloseButton.IsAnimating )
			return;
		
		GM.MoveSceneHome();
	}
	
	public void OnAddTicket()
	{
		if ( csThiefCloseButton.IsAnimating )
			return;
		
		csMoveSceneAnimation.FadeOutAlpha( ( csMoveSceneAnimation anim ) =>
		{
			csGachaThiefMissionPage gachaMissionPage = csGachaThiefMissionPage.createInstanceFromPrefab();
			// When the mission page closes, its mission count is copied here, which updates the
			// badge through UpdateView.
			gachaMissionPage.evMissionClose += ( csGachaThiefMissionPage missionPage ) =>
			{
				GachaMissionCnt = missionPage.GachaMissionCnt;
				UpdateView();
			};
			csMoveSceneAnimation.FadeInAlpha( null );

			// Removes the fade-out animation object after the fade-in has been requested.
			if ( anim != null )
				anim.Remove();
		} );


	}

	public void setFirstViewAddTicket()
	{
		csGachaThiefMissionPage gachaMissionPage = csGachaThiefMissionPage.createInstanceFromPrefab();
		// Creates the mission page directly with no fade. On close, it resets this panel's alpha
		// to 0 and then refreshes the view.
		gachaMissionPage.evMissionClose += ( csGachaThiefMissionPage missionPage ) =>
		{
			GachaMissionCnt = missionPage.GachaMissionCnt;
			UIPanel pan = base.gameObject.GetComponent<UIPanel>();
			pan.alpha = 0f;
			UpdateView();
		};
	}
	
	public void OnPlayStardustMulti()
	{
		if ( csThiefCloseButton.IsAnimating )
			return;
		
		csPopup.showPopupYESNO("key", csGameManager.GetString("GH000037"), csGameManager.GetString("GH000034"),
            new csPopup.PopupActionYes( (string key) =>
            {
				// Runs only after the player confirms. The multi popup then uses the Multi ticket
				// type, and the view refreshes when the gacha finishes so the ticket count and
				// buttons are current.
				csMoveSceneAnimation.FadeOutAlpha( ( csMoveSceneAnimation anim ) =>
				{
					csThiefGachaStardustPopop stardustGachaMulti = csThiefGachaStardustPopop.showPopup(csThiefGachaStardustPopop.TicketTypes.Multi);
					stardustGachaMulti.evGachaComplete += () =>
					{
						UpdateView();
					};
					csMoveSceneAnimation.FadeInAlpha( null );

					if ( anim != null )
						anim.Remove();
				} );
            }), 
			new csPopup.PopupActionNo( (string KeyCode) => {}),
			null, null);
	}
	
	public void OnPlayStardustSingle()
	{
		if ( csThiefCloseButton.IsAnimating )
			return;
		
		csPopup.showPopupYESNO("key", csGameManager.GetString("GH000036"), csGameManager.GetString("GH000033"),
            new csPopup.PopupActionYes( (string key) =>
            {
				csMoveSceneAnimation.FadeOutAlpha( ( csMoveSceneAnimation anim ) =>
				{
					csThiefGachaStardustPopop stardustGachaSingle = csThiefGachaStardustPopop.showPopup(csThiefGachaStardustPopop.TicketTypes.Single);
					stardustGachaSingle.evGachaComplete += () =>
					{
						UpdateView();
					};
					csMoveSceneAnimation.FadeInAlpha( null );

					if ( anim != null )
						anim.Remove();
				} );
            }), 
			new csPopup.PopupActionNo( (string KeyCode) => {}),
			null, null);
	}

	void sendGetMissionStatus()
	{
		var strArg = new string[0]{};

		// The request has no arguments, and its response is handled by receiveData.
		GM.NetMgr.SendPacket( strArg, csNetManager.Url_Type.MyGetMissionUserState, this.gameObject, receiveData );
	}

	bool receiveData( csNetManager.Url_Type type, string jsonStr )
	{
		if ( jsonStr == null || jsonStr.Equals(string.Empty) == true )
		{
			// An empty or null response returns false before any parsing. Any other response
			// returns true, even when the result check fails and nothing is shown.
			return false;
		}

		JSONObject jsonObj = new JSONObject( jsonStr );
		if ( jsoUtil.jsoResultCheck( jsonObj ) )
		{
			switch ( type )
			{
			case csNetManager.Url_Type.MyGetMissionUserState:
			{
					// The fade-in that Start skipped when a status call was needed runs here.
					StartCoroutine( showAnimation() );

					int count = jsoUtil.jsoIntRead(jsonObj, "res_data", "badge_gacha_mission_cnt");
					GachaMissionCnt = count;
					UpdateView();
				
					// The mission popup's callback opens the ticket mission page through
					// OnAddTicket.
					GameHandlerThief.showMissionPopup(jsonObj, () =>
					{
						OnAddTicket();
					});
			}
			break;
			}
		}
		return true;
	}
}
