/*
 * Two Unity components run a round of two-door questions. csDoubtPartMessage fades a question card
 * in, turns it into a framed message with the two door labels, and can blink one label as a hint.
 * csDoubtPartPage asks the server for round data on Start and plays the opening once the response
 * arrives. It shows the question when the opening ends and enables the door keys when the message
 * finishes changing. A door choice hides the UI and sends the choice; the response plays the
 * result and loads the next question or an end type, which ResetDoubtPart then opens or routes to
 * retry or the ending action. iTween callbacks are named by strings passed to iTweenManager, so
 * those private handlers are found by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDoubtPartMessage : MonoBehaviour 
{
	#region CONSTANT VALUE DEFINITIONS
	
	/// <summary>
	/// CurrentNumber is appended to this prefix to pick the number sprite; question 3 gives
	/// "txt_doubt_question3".
	/// </summary>
	private static string kSPRITENAME_QUESTION_NUMBER = "txt_doubt_question";
	
	/// <summary>
	/// Final size of the message panel rect in evHideQuestionUpdate. The height is added on top of
	/// a 5-unit strip, so the full height is 164.
	/// </summary>
	private static float kVALUE_MESSAGEFRAME_WIDTH = 640.0f;
	private static float kVALUE_MESSAGEFRAME_HEIGHT = 159f;
	
	#endregion
	#region STATE VARIABLES
	[SerializeField] UIWidget				_widgetQuestion;
	[SerializeField] UIWidget				_widgetDoorMessage;
	[SerializeField] UIPanel				_panelMessage;
	[SerializeField] UILabel				_labelMessage;
	[SerializeField] UISprite				_spriteTrue;
	[SerializeField] UISprite				_spriteDoubt;
	
	[SerializeField]UIButton		_buttonNext;
	[SerializeField]UIWidget		_widgetNext;
	
	[SerializeField] ParticleSystem			_particleRing;
	[SerializeField] UISprite			_spriteQuestionNumber;
	
	/// <summary>
	/// Selects which label Update blinks: true writes _spriteTrue, false writes _spriteDoubt.
	/// </summary>
	private bool							_isBlinkLeft = false;
	private bool							_blinkEnable = false;
	/// <summary>
	/// Blink phase in seconds, kept in 0..2 by Update.
	/// </summary>
	private float							_blinkProgress = 0f;
	
	public delegate void DoubtPartMessage();
	/// <summary>
	/// Raised when the change from question to message ends; OnDestroy drops every subscriber.
	/// </summary>
	public event DoubtPartMessage evDoubtPartMessageHide;
	
	public UISprite SpriteTrue
	{
		get { return _spriteTrue; }
	}
	
	public UISprite SpriteDoubt
	{
		get { return _spriteDoubt; }
	}
	
	public bool IsBlink
	{
		get { return _blinkEnable; }
	}
	
	public float BlinkProgress
	{
		get { return _blinkProgress; }
	}

	//1.0f - 0.0f
	public float alphaQuestion
	{
		get { return _widgetQuestion.alpha; }
		set 
		{ 
			_widgetNext.alpha = value; 
			_widgetQuestion.alpha = value; 
		}
	}
	
	//0.0f - 1.0f
	public float alphaDoorMessage
	{
		get { return _widgetDoorMessage.alpha; }
		set { _widgetDoorMessage.alpha = value; }
	}
	
	//0.0f - 1.0f
	public float alphaMessage
	{
		get { return _panelMessage.alpha; }
		set { _panelMessage.alpha = value; }
	}
	
	#endregion
	#region MONO FUNCTIONS
	/// <summary>
	/// The phase advances one unit per second and wraps at 2, so alpha = 0.4 + 0.6·|1 − phase| goes
	/// 1.0 → 0.4 → 1.0 every two seconds. Phase 0.5 gives 0.7. Only the chosen label is written;
	/// the other keeps its current alpha.
	/// </summary>
	void Update()
	{
		if(_blinkEnable == true)
		{
			_blinkProgress = _blinkProgress + 1f * Time.deltaTime;
			if(2f<_blinkProgress)
			{
				_blinkProgress = _blinkProgress - 2f;
			}
			
			float v = 0.4f + 0.6f * Mathf.Clamp01(Mathf.Abs(1f - _blinkProgress));
			if(_isBlinkLeft == true)
			{
				_spriteTrue.alpha = v;
			}
			
			if(_isBlinkLeft == false)
			{
				_spriteDoubt.alpha = v;	
			}
		}
	}

	void OnDestroy()
	{
		evDoubtPartMessageHide = null;
	}
	
	#endregion
	#region INTERFACE

	/// <summary>
	/// Hides every part of the message and stops any blink. It also restarts the ring particle,
	/// which HideQuestion stops again.
	/// </summary>
	public void Reset()
	{
		_widgetQuestion.alpha = 0f;
		_widgetDoorMessage.alpha = 0f;
		_widgetNext.alpha = 0f;
		
		_spriteTrue.alpha = 0f;
		_spriteDoubt.alpha = 0f;
		StopHintBlink();
		
		_panelMessage.alpha = 0f;

		_particleRing.Play();
	}
	
	public void StopHintBlink()
	{
		_blinkProgress = 0f;
		_blinkEnable = false;
	}
	
	public void StartHintBlink(bool isBlinkLeft)
	{
		_blinkProgress = 0f;
		_blinkEnable = true;
		_isBlinkLeft = isBlinkLeft;
	}
	/// <summary>
	/// Sets the number sprite at its native size and the question text, then tweens 0→1 into the
	/// question and Next widgets. When that tween ends, evShowQuestionEnd calls HideQuestion at
	/// once, so the question leads straight into the message change.
	/// </summary>
	public void ShowQuestion(csDoubtPartInfo doubtPartInfo)
	{
		_spriteQuestionNumber.spriteName = kSPRITENAME_QUESTION_NUMBER + doubtPartInfo.CurrentNumber;
		_spriteQuestionNumber.MakePixelPerfect();
		_labelMessage.text = doubtPartInfo.Question;
		iTweenManager.PlayWithHashTable(0f, 1.0f, 1.0f, 0f , "evShowQuestionUpdate", iTween.EaseType.easeOutQuad.ToString(), iTween.LoopType.none, this.gameObject, "evShowQuestionEnd", this.gameObject);
		
	}
	
	private void evShowQuestionUpdate(float v)
	{
		_widgetQuestion.alpha = v;
		_widgetNext.alpha = v;
	}
	
	private void evShowQuestionEnd()
	{
		HideQuestion();
	}
	
	/// <summary>
	/// Stops the ring and disables Next so the card can't be pressed during the change. The tween's
	/// end raises evDoubtPartMessageHide.
	/// </summary>
	public void HideQuestion()
	{
		_particleRing.Stop();

		_buttonNext.enabled = false;
		
		iTweenManager.PlayWithHashTable(0f, 1.0f, 0.7f, 0.2f , "evHideQuestionUpdate", iTween.EaseType.easeOutQuad.ToString(), iTween.LoopType.none, this.gameObject, "evHideQuestionEnd", this.gameObject);
	}
	
	/// <summary>
	/// Crossfades the question (1 − v) against the door labels and door message (v). For v below
	/// 0.6 the panel rect widens to 640 at height 5; after that it stays full width and grows
	/// taller by 159·(v − 0.6)/0.4. For example, v = 0.3 gives width 320, and v = 0.8 gives height
	/// 5 + 159·0.5 = 84.5.
	/// </summary>
	private void evHideQuestionUpdate(float v)
	{
		float questionV = 1f - v;
		_widgetQuestion.alpha = questionV;
		_widgetNext.alpha = questionV;
		
		float messageV = v;
		_widgetDoorMessage.alpha = messageV;
		_spriteTrue.alpha = messageV;
		_spriteDoubt.alpha = messageV;
		
		// Reset left the panel at alpha 0, so it is forced to 1 here and the visible part is
		// bounded by the rect set below.
		_panelMessage.alpha = 1f;
		if(v < 0.6f)
		{
			float normalize = v / 0.6f;
			float width = kVALUE_MESSAGEFRAME_WIDTH * normalize;
			float height = 5f;
			_panelMessage.SetRect(0f, 0f, width, height);
		}else
		{
			float normalize = (v -0.6f) / 0.4f;
			float width = kVALUE_MESSAGEFRAME_WIDTH;
			float height = 5f + kVALUE_MESSAGEFRAME_HEIGHT * normalize;
			_panelMessage.SetRect(0f, 0f, width, height);
			
			// The label fades in only over the last tenth, v 0.9 → 1; v = 0.95 gives alpha 0.5.
			float fadeInV = Mathf.Clamp01((v -0.9f) / 0.1f);
			_labelMessage.alpha = fadeInV;
		}
	}
	
	private void evHideQuestionEnd()
	{
		if(evDoubtPartMessageHide != null)
		{
			evDoubtPartMessageHide();
		}
	}
	
	#endregion
}
/// <summary>
/// Round controller. It keeps the server's round state in _doubtPartInfo, which is null when no
/// next question exists, and in _strEdType, the end type.
/// </summary>
public class csDoubtPartPage : MonoBehaviour 
{
	#region CONSTANT VALUES
	/// <summary>
	/// End types compared with ed_type in EndDoubtPart. BB shows retry; GG and NN both play the
	/// ending action.
	/// </summary>
	private const string KEY_END_BAD = "BB", KEY_END_PERFECT = "GG", KEY_END_NORMAL = "NN";
	#endregion
	[SerializeField] csDoubtPart3DContent _doubtPart3DContent;
	[SerializeField] csDoubtPartBackgroundPage		_doubtPartBackgroundPage;
	
	#region STATE VARIABLES
	[SerializeField] UIWidget _widgetHeader;
	[SerializeField] UIWidget _widgetBG;
	
	/// <summary>
	/// Smoke emission at the start of a run; PlayOpening lowers it as questions advance.
	/// </summary>
	[SerializeField] float _smokeEmissionRate = 20f;
	[SerializeField] List<ParticleSystem> _particleSmokeList;
	
	[SerializeField] csDoubtPartMessage				_doubtPartMessage;
	[SerializeField] csDoubtPartKey					_doubtPartKey;
	[SerializeField] csDoubtPartResult				_doubtPartResult;
	[SerializeField] csDoubtPartAction				_doubtPartAction;
	
	[SerializeField] csDoubtPartDoor				_leftTrueDoor;
	[SerializeField] csDoubtPartDoor				_rightDoubtDoor;
	
	[SerializeField] csDoubtPartSound	_doubtPartSound;
	[SerializeField] csDoubtPartRetry				_doubtPartRetry;
	
	[SerializeField] csPlayProgressBar             _playProgressBar;

	[SerializeField] UITexture		_textureFadeIn;
	
	private string					_sceStageId;
	private csDoubtPartInfo			_doubtPartInfo;
	private string					_strEdType;

	/// <summary>
	/// Cleared in ResetDoubtPart and set when the 3D opening ends.
	/// </summary>
	private bool				_isPassOpening = false;
	/// <summary>
	/// Set on the start response and never cleared. ShowMessage needs both flags.
	/// </summary>
	private bool				_isPassNetworking = false;
	
	#endregion
	#region MONO FUNCTIONS
	
	/// <summary>
	/// Reads the stage id from the scene swap data and wires child events. It hides the progress
	/// bar; PlayOpening checks that zero alpha to initialise the bar only once.
	/// </summary>
	void Awake()
	{
		csDoubtPartKaitouSwapData swapData = C.GM().SwapData as csDoubtPartKaitouSwapData;
		_sceStageId = swapData.DoubtPartStageId;
		
		_doubtPartMessage.evDoubtPartMessageHide += HideMessage;
		_doubtPartKey.Init(_leftTrueDoor, _rightDoubtDoor, evDoubtPartKeySelected);
		
		_doubtPart3DContent.evDoubtPart3DContentOpeningEnd += evAnimOpeningEnd;
		_doubtPart3DContent.evDoubtPart3DContentLeftTrueEnd += evAnimSelectEnd;
		_doubtPart3DContent.evDoubtPart3DContentRightDoubtEnd += evAnimSelectEnd;
		
		
		_doubtPartResult.evDoubtPartResultEnd += evPlayResultMessageEnd;
		_doubtPartRetry.evDoubtPartRetry += evDoubtPartRetry;
		_doubtPartAction.Reset();
		_doubtPartAction.evDoubtPartActionFinish += evDoubtPartActionFinish;
		
		_playProgressBar.Init(0, 0);
		_playProgressBar.Widget.alpha = 0f;
	}
	
	/// <summary>
	/// Makes the fade texture opaque and dark before the start request, so the screen stays covered
	/// until FadeIn runs after the response.
	/// </summary>
	void Start()
	{
		_textureFadeIn.alpha = 1f;
		SetFadeIn(false);
		sendStartDoubt();
	}
	
	#endregion
	#region HELPER FUNCTIONS
	/// <summary>
	/// Runs after each result, either directly or after a ticket is used. It fades in, replays the
	/// header slide, resets the children, and then either opens the next question or hands over to
	/// EndDoubtPart.
	/// </summary>
	public void ResetDoubtPart()
	{
		FadeIn();
		
		_isPassOpening = false;
		
		//Header Move Effect
		_widgetHeader.alpha = 1f;
		csStoryTranslate[] translates = _widgetHeader.GetComponentsInChildren<csStoryTranslate>();
		foreach(csStoryTranslate translate in translates)
		{
			// Each header element is moved by −_toPos.y before Play.
			Vector3 offset = translate.transform.localPosition;
			offset.y = offset.y + -translate._toPos.y;
			translate.transform.localPosition =  offset;
			translate.Play();
		}
		
		_doubtPartResult.Reset();
		_doubtPartMessage.Reset();
		_doubtPartKey.Reset();
		_doubtPart3DContent.ResetDoubtPart();
		
		
		// True when no next question exists and an end type is set; the opening is then skipped.
		if(EndDoubtPart() == false)
		{
			PlayOpening(_doubtPartInfo.TotalNumber, _doubtPartInfo.CurrentNumber);
			_doubtPart3DContent.PlayOpening(_doubtPartInfo.TotalNumber, _doubtPartInfo.CurrentNumber);
			_doubtPartBackgroundPage.PlayOpening(_doubtPartInfo.TotalNumber, _doubtPartInfo.CurrentNumber);
		}
	}
	
	/// <summary>
	/// Smoke rate = rate·(1 − current/total). At rate 20, question 3 of 10 gives 14.
	/// </summary>
	private void PlayOpening(int totalNumber, int currentNumber)
	{
		foreach(ParticleSystem particle in _particleSmokeList)
		{
			particle.emissionRate = _smokeEmissionRate - _smokeEmissionRate * ((float) currentNumber / totalNumber);
		}

		// The bar is initialised only while still hidden, which is its state from Awake. Later
		// openings only update the value.
		if(_playProgressBar.Widget.alpha == 0f)
		{
			_playProgressBar.Init(currentNumber, totalNumber);
		}

		_playProgressBar.setValue(currentNumber, totalNumber);

		_playProgressBar.Widget.alpha = 1f;
	}
	public void evAnimOpeningEnd()
	{
		_isPassOpening = true;
		
		ShowMessage();
	}
	
	/// <summary>
	/// Runs only when both the opening and the start response have been seen. The first time ever,
	/// with no PlayerPrefs key, it shows a tutorial popup and locks door touch; the question
	/// appears when the popup raises its event. The key is written straight away, so later rounds
	/// go directly to ShowQuestion.
	/// </summary>
	private void ShowMessage()
	{
		if(_isPassOpening == true && _isPassNetworking == true)
		{
			bool firstDoor = !PlayerPrefs.HasKey("kuserkeythiefdoubtdoor");
			if(firstDoor == true)
			{
				_doubtPartKey.touchEnable = false;
				csDoubtPartDoorTutorialPopup tutorialPopup = csDoubtPartDoorTutorialPopup.showPopup();
				tutorialPopup.evDoubtPartDoorTutorialPopup += (csDoubtPartDoorTutorialPopup popup)=>
				{
					_doubtPartKey.touchEnable = true;
					this._doubtPartMessage.ShowQuestion(this._doubtPartInfo);
				};
				PlayerPrefs.SetString("kuserkeythiefdoubtdoor", "kuserkeythiefdoubtdoor");
				
			}else
			{
				_doubtPartMessage.ShowQuestion(_doubtPartInfo);
			}
		}
		
	}
	
	/// <summary>
	/// Blinks both the answer door and the matching message label, but only when Hint is set. An
	/// answer that is neither Left nor Right shows nothing.
	/// </summary>
	private void ShowHintEffect()
	{
		if(_doubtPartInfo.Hint == true)
			{
				if(_doubtPartInfo.Answer == csDoubtPartInfo.DoorKind.Left)
				{
					_leftTrueDoor.StartHintBlink();
					_doubtPartMessage.StartHintBlink(true);
				}else if(_doubtPartInfo.Answer == csDoubtPartInfo.DoorKind.Right)
				{
					_rightDoubtDoor.StartHintBlink();
					_doubtPartMessage.StartHintBlink(false);
				}
			}
	}
	
	/// <summary>
	/// Returns true whenever _doubtPartInfo is null and ed_type is non-empty, including unknown
	/// values, which then do nothing. BB locks door touch and shows retry only if it is not already
	/// shown.
	/// </summary>
	private bool EndDoubtPart()
	{
		if(_doubtPartInfo == null && string.IsNullOrEmpty(_strEdType) == false)
		{
			switch(_strEdType)
			{
			case KEY_END_BAD:
				if(_doubtPartRetry.IsShow == false)
				{
					_doubtPartKey.touchEnable = false;
					_doubtPartRetry.ShowRetry();					
				}
				break;
				
			case KEY_END_PERFECT:
				PlayDoubtPartAction();
				break;
				
			case KEY_END_NORMAL:
				PlayDoubtPartAction();
				break;
			}
			
			return true;
		}else{
			return false;	
		}
	}
	
	/// <summary>
	/// Hides the round UI and stops the smoke. It then starts the ending on the 3D, background and
	/// action components; the action's finish event leads to evDoubtPartActionFinish. BGM stops
	/// only when a game manager exists.
	/// </summary>
	private void PlayDoubtPartAction()
	{
		_doubtPartKey.gameObject.SetActive(false);
		_doubtPartMessage.gameObject.SetActive(false);
		_doubtPartResult.gameObject.SetActive(false);
		
		_doubtPart3DContent.PlayDoubtPartAction();
		
		_widgetBG.alpha = 0f;
		_widgetHeader.alpha = 0f;
		
		foreach(ParticleSystem particle in _particleSmokeList)
		{
			particle.Stop();
			particle.gameObject.SetActive(false);
		}
		
		_doubtPartBackgroundPage.PlayDoubtPartAction();
		_doubtPartAction.PlayDoubtPartAction(_sceStageId);
		
		if (C.GM () != null) {
			C.GM ().SoundMgr.StopBGM (true);
		}
	}
	#endregion
	#region LESFT,RIGHT SELECTOR EVENT FUNCTIONS
	/// <summary>
	/// Marks the door selected before anything else, because receiveData reads IsSelected to choose
	/// the 3D animation.
	/// </summary>
	private void evDoubtPartKeySelected(csDoubtPartDoor selectedDoor)
	{
		selectedDoor.FixSelected();
		HideUI();

		if(selectedDoor == _leftTrueDoor)
		{
			sendGetDoubt(csDoubtPartInfo.DoorKind.Left);
			
		}else if(selectedDoor == _rightDoubtDoor)
		{
			sendGetDoubt(csDoubtPartInfo.DoorKind.Right);
		}
			
	}
	
	/// <summary>
	/// Both 3D choice animations end here and start the combo.
	/// </summary>
	private void evAnimSelectEnd()
	{
		_doubtPartResult.PlayCombo();
	}
	
	/// <summary>
	/// By now SetDoubtPartInfo has already loaded the next question, so ConsumedHp is the next
	/// question's cost. If HP is below it, a ticket is used: success resets the round, failure
	/// returns to the story map. A null info (the end) resets directly, and ResetDoubtPart then
	/// routes to EndDoubtPart.
	/// </summary>
	private void evPlayResultMessageEnd()
	{
		if(_doubtPartInfo != null)
		{
			if(C.GM ().GameInfo.StatusInfo.HP < _doubtPartInfo.ConsumedHp)
			{
				//use hp ticket
				GameHandlerThief.useTicket(_doubtPartInfo.ConsumedHp,
				                           ()=>{this.ResetDoubtPart();},
				                           ()=>{C.GM ().MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, new csSceneSwapData());}
				                           );
				
			}else
			{
				//消費処理の無い	 
				ResetDoubtPart();
			}
		}else
		{
			//消費処理の無い	 
			ResetDoubtPart();
		}
	}
	#endregion
	#region RETRY
	
	/// <summary>
	/// Re-enables door touch and calls moveMainStory with this stage id.
	/// </summary>
	private void evDoubtPartRetry(csDoubtPartRetry doubtPartRetry)
	{
		_doubtPartKey.touchEnable = true;
		GameHandlerThief.moveMainStory(csGameManager.SceneState.NONE, this._sceStageId, 0);
	}
	
	#endregion
	/// <summary>
	/// After the ending action it plays the sound, switches the fade tint to white and fades out.
	/// FadeOut's end sends the end request.
	/// </summary>
	private void evDoubtPartActionFinish()
	{
		//sound		
		_doubtPartSound.Play(csDoubtPartSound.SoundTypeKind.DoubtAction, 0f);
		
		SetFadeIn(true);
		FadeOut();
	}
	/// <summary>
	/// Subscribed in Awake to the message's hide event. It enables the door keys and starts the
	/// hint if one is owned.
	/// </summary>
	public void HideMessage()
	{
		_doubtPartKey.ToEnable();
		ShowHintEffect();
	}
	
	#region FADE IN OUT
	/// <summary>
	/// Changes only the tint. The alpha is saved and restored because assigning a Color also
	/// assigns its alpha of 1. Success (white) or failure (dark) is passed from receiveData.
	/// </summary>
	private void SetFadeIn(bool isWhite)
	{
		float v = _textureFadeIn.alpha;
		_textureFadeIn.color = true == isWhite? Color.white : new Color(0x17/255f, 0x17/255f, 0x17/255f);
		_textureFadeIn.alpha = v;
	}
	
	/// <summary>
	/// Snaps the cover opaque and writes 1 − v, uncovering the screen.
	/// </summary>
	public void FadeIn()
	{
		_textureFadeIn.alpha = 1f;
		iTweenManager.PlayWithHashTable(0f, 1f, 0.8f, 0f, "evFadeInUpdate", iTween.EaseType.easeInQuad.ToString(), iTween.LoopType.none, this.gameObject, "evFadeInEnd", this.gameObject);
		
	}
	
	private void evFadeInUpdate(float v)
	{
		float opacity = 1f - v;
		_textureFadeIn.alpha = opacity;
	}
	
	private void evFadeInEnd()
	{
		
	}
	
	/// <summary>
	/// Starts transparent and writes the tween value directly as alpha, covering the screen.
	/// </summary>
	public void FadeOut()
	{
		_textureFadeIn.alpha = 0f;
		iTweenManager.PlayWithHashTable(0f, 1.5f, 4.4f, 1f, "evFadeOutUpdate", iTween.EaseType.easeInQuad.ToString(), iTween.LoopType.none, this.gameObject, "evFadeOutEnd", this.gameObject);
	}
	
	private void evFadeOutUpdate(float v)
	{
		float opacity = v;
		_textureFadeIn.alpha = opacity;
	}
	
	private void evFadeOutEnd()
	{
		sendEndDoubt();
	}
	#endregion
	
	/// <summary>
	/// Stops smoke, key particles and blinking, then fades the UI out.
	/// </summary>
	public void HideUI()
	{
		foreach(ParticleSystem particle in _particleSmokeList)
		{
			particle.emissionRate = 0f;
		}
			
		_doubtPartKey.StopParticle();
		_doubtPartMessage.StopHintBlink();
		iTweenManager.PlayWithHashTable(0f, 1f, 0.5f, 0f, "evHideUIUpdate", iTween.EaseType.easeInQuad.ToString(), iTween.LoopType.none, this.gameObject, "evHideUIEnd", this.gameObject);
	}
	
	/// <summary>
	/// Each alpha is only lowered, never raised, so parts already dimmer than 1 − v (such as labels
	/// still at 0) don't flash up.
	/// </summary>
	private void evHideUIUpdate(float v)
	{
		float headerVisibilityness = 1f - v;
		if (headerVisibilityness < _widgetHeader.alpha) {
			_widgetHeader.alpha = headerVisibilityness;
		}

		float doorVisibilityness = 1f - v;
		if (doorVisibilityness < _doubtPartKey.alpha) {
			_doubtPartKey.alpha = doorVisibilityness;
		}

		if (doorVisibilityness < _doubtPartMessage.SpriteTrue.alpha) {
			_doubtPartMessage.SpriteTrue.alpha = doorVisibilityness;
		}

		if (doorVisibilityness < _doubtPartMessage.SpriteDoubt.alpha) {
			_doubtPartMessage.SpriteDoubt.alpha = doorVisibilityness;
		}

		if (doorVisibilityness < _doubtPartMessage.alphaMessage) {
			_doubtPartMessage.alphaMessage = doorVisibilityness;
		}

		if (doorVisibilityness < _doubtPartMessage.alphaDoorMessage) {
			_doubtPartMessage.alphaDoorMessage = doorVisibilityness;
		}

		if (doorVisibilityness < _playProgressBar.Widget.alpha) {
			_playProgressBar.Widget.alpha = doorVisibilityness;
		}
	}
	
	/// <summary>
	/// Snaps every faded part to 0 at the end.
	/// </summary>
	private void evHideUIEnd()
	{
		_widgetHeader.alpha = 0f;
		_doubtPartKey.alpha = 0f;
		
		_doubtPartMessage.SpriteTrue.alpha = 0f;
		_doubtPartMessage.SpriteDoubt.alpha = 0f;

		_doubtPartMessage.alphaMessage = 0f;
		_doubtPartMessage.alphaDoorMessage = 0f;
	}
	#region MESSAGE RESPONE
	public void OnHint()
	{
		if(_doubtPartInfo.Hint == true)
		{
			_doubtPartKey.touchEnable = false;
			csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetString("DP000001"), (string key) =>
            {
                _doubtPartKey.touchEnable = true;
            }, (string key) =>
            {
                _doubtPartKey.touchEnable = true;
            }, string.Empty);

		}else
		{
			string saleId = C.GM().StrMgr.KeyItems.getString("doubtpart_hint_sale_id"); 
			csItemInfo buyItem = C.GM().StrMgr.Items.getItemInfo(saleId);
			if(buyItem == null)
			{
				MyDebug.Log("NOT FOUND SALE ID. PLEASE SET TO MOE CAKE SALE ID TO t_keyitems");
                return;
			}
			
			string strMessage = csGameManager.GetString("IT000024");
            strMessage = strMessage.Replace("@d", buyItem.Coin.ToString());
            strMessage = strMessage.Replace("@s", buyItem.Name);
            
            csPopup.showPopupYESNO(string.Empty, string.Empty, strMessage, (string key) =>
            {
                _doubtPartKey.touchEnable = false;
                sendBuyDirectItem(_sceStageId, buyItem);
            }, null, null, null);
            }
        }

        public void OnKioku()
        {
            Debug.Log("OnKioku");
        }
        
        public void OnNext()
        {
            Debug.Log("OnNext");
        }
        
        /// <summary>
        /// Asks for confirmation. Yes leaves for the story map without stacking the scene; No
        /// re-enables door touch.
        /// </summary>
        public void OnStop()
        {
            _doubtPartKey.touchEnable = false;
            csPopup.showFitPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("DP000000"), (string a) =>
            {
                C.GM().MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, new csSceneSwapData());
            }, (string a) =>
            {
                _doubtPartKey.touchEnable = true;
            }, null, null);
        }
        #endregion
        #region NETWORK
        /// <summary>
        /// Every request is answered by receiveData, which branches on Url_Type.
        /// </summary>
        private void sendStartDoubt()
        {
            string[] postVariables = new string[] { "sce_stage_id", this._sceStageId  };
            C.GM().NetMgr.SendPacket(postVariables, csNetManager.Url_Type.DoubtStartDoubt, this.gameObject, receiveData);
        }
        
        private void sendGetDoubt(csDoubtPartInfo.DoorKind selectDoorKind)
        {
            // The left door is sent as "T" and the right as "D".
            string[] postVariables = new string[] { "sce_stage_id", this._sceStageId, "doubt_id", this._doubtPartInfo.DoubtId, "doubt_select", selectDoorKind == csDoubtPartInfo.DoorKind.Left ? "T" : "D"  };
            C.GM().NetMgr.SendPacket(postVariables, csNetManager.Url_Type.DoubtGetDoubt, this.gameObject, receiveData);

        }

        private void sendEndDoubt()
        {
            string[] postVariables = new string[] { "sce_stage_id", this._sceStageId };
            C.GM().NetMgr.SendPacket(postVariables, csNetManager.Url_Type.DoubtEndDoubt, this.gameObject, receiveData);
        }

        
        private void sendBuyDirectItem(string sceStageId, csItemInfo info)
        {
            string[] postVariables = new string[]
            {
                "sce_stage_id", 
                sceStageId, 
                "sale_id", 
                info.SaleId, 
                "item_id", 
                info.ItemId
                , "cnt"
                , "1"
            };
            
            // Only the purchase passes receiveErrorData, which shows the server's res_message and
            // re-enables touch.
            C.GM().NetMgr.SendPacket(postVariables, csNetManager.Url_Type.ShopBuyDirectItem, this.gameObject, receiveData, receiveErrorData);                
        }
        #endregion
        #region PARSING
        /// <summary>
        /// An empty or "0" next_doubt_id means no next question, so _doubtPartInfo becomes null.
        /// ed_type, coins, HP and ticket times are updated in every case.
        /// </summary>
        private void SetDoubtPartInfo(JSONObject jso)
        {
            string next_doubt_id = jsoUtil.jsoStringRead(jso, "res_data", "next_doubt_id");
            
            if(string.IsNullOrEmpty(next_doubt_id) == false && next_doubt_id.Equals("0") == false )
            {
                string content = jsoUtil.jsoStringRead(jso, "res_data", "content");
                string correct_msg = jsoUtil.jsoStringRead(jso, "res_data", "correct_msg");
                string failure_msg = jsoUtil.jsoStringRead(jso, "res_data", "failure_msg");
                
                int chain_count = jsoUtil.jsoIntRead(jso, "res_data", "chain_count");
                int consumed_hp = jsoUtil.jsoIntRead(jso, "res_data", "consumed_hp");
                int total_number = jsoUtil.jsoIntRead(jso, "res_data", "total_number");
                int current_number = jsoUtil.jsoIntRead(jso, "res_data", "current_number");
                string answer = jsoUtil.jsoStringRead(jso, "res_data", "answer");
                string hint = jsoUtil.jsoStringRead(jso, "res_data", "hint");

                _doubtPartInfo = new csDoubtPartInfo(next_doubt_id, content, correct_msg, failure_msg, chain_count, consumed_hp, total_number, current_number, answer, hint);
            }else
            {
                _doubtPartInfo = null;
            }
            
            _strEdType = jsoUtil.jsoStringRead(jso, "res_data", "ed_type");
            
            csGameManager.parsingCoin(jso);
            
            string hp = jsoUtil.jsoStringRead(jso, "res_data", "hp");
            string next_time = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_time");
            string max_update_time = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_max_time");
            
            
            C.GM().GameInfo.StatusInfo.HP = csAssistFunc.ToInt(hp);
            C.GM().GameInfo.StatusInfo.NextHPRecoveryDateTime = next_time;
            C.GM().GameInfo.StatusInfo.FullHPRecoveryDateTime = max_update_time;
        }

        #endregion
        #region RECEIVE
        /// <summary>
        /// Returns false for a null or empty body. Otherwise it parses the body and returns true
        /// for any type.
        /// </summary>
        private bool receiveData(csNetManager.Url_Type type, string jsonStr)
        {
            if ((jsonStr == null) || jsonStr.Equals(string.Empty))
            {
                return false;
            }
            
            JSONObject jso = new JSONObject(jsonStr);
            
            switch (type)
            {
                case csNetManager.Url_Type.DoubtStartDoubt:
                {
                    csGameManager gm = C.GM();
				    this._isPassNetworking = true;
				
                    SetDoubtPartInfo(jso);
                    
                    
                    // Unless the run has ended, a ticket is used for the first question's cost.
                    // Success plays the opening on three components and fades in; failure goes to
                    // the story map.
                    if(EndDoubtPart() == false)
                    {
						GameHandlerThief.useTicket(_doubtPartInfo.ConsumedHp,
						                           ()=>{
							                           this.PlayOpening(this._doubtPartInfo.TotalNumber, this._doubtPartInfo.CurrentNumber);
							                           this._doubtPart3DContent.PlayOpening(this._doubtPartInfo.TotalNumber, this._doubtPartInfo.CurrentNumber);
							                           this._doubtPartBackgroundPage.PlayOpening(this._doubtPartInfo.TotalNumber, this._doubtPartInfo.CurrentNumber);
							                           this.FadeIn();
						                           },
						                           ()=>{C.GM ().MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, new csSceneSwapData());}
						                           );
                    }
                    break;
                }
                    
                case csNetManager.Url_Type.DoubtGetDoubt:
                {
                    csGameManager gm = C.GM();
                    
                    
                    // The answer counts as a success only when answer_result is "Y".
                    bool isSuccess = jsoUtil.jsoStringRead(jso, "res_data", "answer_result").Equals("Y");
                    if(this._leftTrueDoor.IsSelected == true)
                    {
                        _doubtPart3DContent.SelectLeftTrue(isSuccess);
                    }else if(this._rightDoubtDoor.IsSelected == true)
                    {
                        _doubtPart3DContent.SelectRightDoubt(isSuccess);
                    }
                    
                    if(isSuccess == true)
                    {
                        _doubtPartResult.PlayGood();
                    }else
                    {
                        _doubtPartResult.PlayBad();
                    }
                    
                    // Tint is white on success and dark otherwise.
                    SetFadeIn(isSuccess);
                    
                    // The result is built from the answered question before SetDoubtPartInfo
                    // overwrites it with the next one; swapping these lines would report the wrong
                    // question.
                    _doubtPartResult.SetPlayResultInfo(_doubtPartInfo, isSuccess);
                    
                    SetDoubtPartInfo(jso);
                    break;
                }
                case csNetManager.Url_Type.DoubtEndDoubt:
                {
                    csGameManager gm = C.GM();
                    
                    // The end response moves to the main story.
                    GameHandlerThief.moveMainStory(csGameManager.SceneState.NONE, this._sceStageId, 0);
                    
                    break;
                }
                    
                case csNetManager.Url_Type.ShopBuyDirectItem:
                {
                    // A successful purchase grants the hint and starts its blink.
                    _doubtPartInfo.Hint = true;
                    ShowHintEffect();
                    csGameManager.jsoParsingDirectItemCommonParameter(jso);
                    
                    _doubtPartKey.touchEnable = true;
                    break;
                }
                
            }
            
            return true;
        }
        
        bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
        {
            if (string.IsNullOrEmpty(jsonStr))
            {
                return false;
            }
            
            JSONObject jso = new JSONObject(jsonStr);
            string strResMessage = jsoUtil.jsoStringRead(jso, "res_message");
            csPopup.showPopupOK(string.Empty, string.Empty, strResMessage, (string key) =>
            {
                this._doubtPartKey.touchEnable = true;
            }, (string key) =>
            {
                this._doubtPartKey.touchEnable = true;
            }, null);

            return true;
        }
        #endregion
    }
