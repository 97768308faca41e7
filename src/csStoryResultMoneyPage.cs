/*
 * Plays the end-of-scene animation and sound effect for a money story result, then routes to the
 * next screen. Start begins two loads at once, the sound effect and the animation, each with its
 * own loading indicator. Each completion handler stops one indicator and sets its flag, and
 * playAniAndSe starts playback only when both flags are set, whichever load finishes last. When
 * the animation ends, an optional clear-item popup is shown, and delayNextProc picks the next view
 * or scene from the end type and clear flag.
 */
using UnityEngine;
using System.Collections;

public class csStoryResultMoneyPage : csStoryResultBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------
	[SerializeField] protected SsSprite	_spriteAniEnding	    = null;
	
	protected csStoryResultSwapData.Money _data = null;

	private AudioClip _se = null;
	private SsAnimation _ani = null;
	private bool isSeLoad = false;
	private bool isAniLoad = false;
	#endregion

	#region -- UnityFunction ----------------------------------
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		if (_data != null) {
			this.GM.DrawLoading();
			this.GM.SoundMgr.loadSeFile("Sound/" + _data.EndAnimationSE, this.evFinishedLoadSE);

			this.GM.DrawLoading();
			// Home BGM starts for every end type except Dobon.
			if(_data.SceEndType != csStoryDatasMoney.EndType.Dobon) {
				this.GM.SoundMgr.playBGM("Project/Money/Sound/bgm_home");
			}
			ResourcesLoadFromLocal loader = base.gameObject.AddComponent<ResourcesLoadFromLocal>();
			loader.LoadFile("STEND/", _data.EndAnimationFile, typeof(SsAnimation), this.evFinishLoadAni);
		}
	}

	void evFinishLoadAni(object obj, AssetBundle bundle) {
		// If loading the file returned no object, the named animation is taken from the bundle;
		// the bundle is then unloaded with false so the taken animation stays usable.
		if(obj == null && bundle != null && !string.IsNullOrEmpty(_data.EndAnimation)) {
			obj = bundle.LoadAsset<SsAnimation>(_data.EndAnimation);
		}
		if(obj != null) {
			_ani = obj as SsAnimation;
		}

		if(bundle != null) {
			bundle.Unload(false);
			bundle = null;
		}

		this.GM.StopLoading();
		this.isAniLoad = true;
		this.playAniAndSe();
	}

	private void evFinishedLoadSE(AudioClip audio) {
		_se = audio;
		this.GM.StopLoading();
		this.isSeLoad = true;
		this.playAniAndSe();
	}

	private void playAniAndSe() {
		// Called by both load handlers: the first to finish does nothing here, and the second
		// starts the sound and the animation together.
		if(isSeLoad && isAniLoad) {
			this.GM.SoundMgr.play(_se);
			this.startAnimation(_ani);
		}
	}

	public override void Init(csStoryResultSwapData data) {
		_data = data.MoneyData;
	}

	private void OnDestroy() {
		if (_spriteAniEnding != null) {
			_spriteAniEnding.AnimationFinished -= this.evFinishAnimation;
		}
	}

	private void startAnimation(SsAnimation spriteAnimation) {
		if (spriteAnimation != null) {
			UIUnityRenderer rend = _spriteAniEnding.GetComponent<UIUnityRenderer> ();
			rend.customShaderName = "Unlit/Transparent Colored";
			rend.customShader = Shader.Find ("Unlit/Transparent Colored");

			_spriteAniEnding.enabled = true;
			_spriteAniEnding.gameObject.SetActive (true);
			_spriteAniEnding.Animation = spriteAnimation;
			_spriteAniEnding.PlayCount = 1;
			_spriteAniEnding.Play ();
			_spriteAniEnding.AnimationFinished += this.evFinishAnimation;

			if(rend != null) {
				rend.resetDrawCall();
			}
		}
		else {
			this.evFinishAnimation(null);
		}
	}

	public void OnNextProc()
	{
		this.StartCoroutine(this.delayNextProc());
	}

	private void evFinishAnimation(SsSprite sprite) {
		// Both popup buttons lead to the same OnNextProc, so the clear-item message only delays
		// the move until it is dismissed.
		if(_data.isClearItem) {
			csPopup.showFitPopupOK(string.Empty, _data.ClearItemTitle, _data.ClearItemMessage,
			                       (key) => {
										this.OnNextProc();
									}, 
									(key) => {
										this.OnNextProc();
									});
		}
		else {
			this.OnNextProc();
		}
	}

	private void moveMapPage() {
		// Carries the current scene master id and a copy of the clear info into the story map
		// scene.
		csStoryMapMoneySwapData moveData = new csStoryMapMoneySwapData(csGameManager.SceneState.NONE, 1, 0);
		moveData.setData(this.GM.GameInfo.CurrentStoryInfo.SceMasterId);
		moveData.ClearInfoData.copyData(this._data.ClearInfoData);

		this.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, moveData);
	}

	private IEnumerator delayNextProc() { 
		yield return new WaitForSeconds(1.5f);
		// No yield follows, so the branch below still runs in this same step after the page is
		// hidden.
		this.gameObject.SetActive(false);

		// End type is checked before the clear flag, so a Dobon end always gets the Dobon advice
		// view whatever ClearFlag holds. GMGE and GOODALL go to the story map, ALLEND and NOEF go
		// home, and any other flag gets the normal advice view.
		if (_data.SceEndType == csStoryDatasMoney.EndType.Dobon) { // 도본
            LoadViewWithType(csStoryResult.StoryResultType.MoneyDobonAdvice);
			
			if(C.IsCheckEndingFlagDebugLog) {
				MyDebug.Log("END FLOW = DOBON");
			}
		}
		else if (_data.ClearFlag == csStoryResultSwapData.Money.ClearType.GMGE) { // good 중 그어진 스테이지, 커밍수운과
			this.moveMapPage();

			if(C.IsCheckEndingFlagDebugLog) {
				MyDebug.Log("END FLOW = GMGE");
			}
		}
		else if(_data.ClearFlag == csStoryResultSwapData.Money.ClearType.GOODALL) { // good 중 지도가 다 그어지고 커밍수운과
			this.moveMapPage();
			
			if(C.IsCheckEndingFlagDebugLog) {
				MyDebug.Log("END FLOW = GOODALL");
			}
		}
		else if (_data.ClearFlag == csStoryResultSwapData.Money.ClearType.ALLEND) { // 올 클리어
            GM.MoveSceneHome();
			
			if(C.IsCheckEndingFlagDebugLog) {
				MyDebug.Log("END FLOW = ALL END");
			}
		}
		else if(_data.ClearFlag == csStoryResultSwapData.Money.ClearType.NOEF) {	// 이펙트 없음
            GM.MoveSceneHome();
			
			if(C.IsCheckEndingFlagDebugLog) {
				MyDebug.Log("END FLOW = NO EFFECT");
			}
		}
		else {	// normal
            LoadViewWithType(csStoryResult.StoryResultType.MoneyGoodNormalAdvice);
			
			if(C.IsCheckEndingFlagDebugLog) {
				MyDebug.Log("END FLOW = NORMAL");
			}
		}
		
	}
    #endregion
}
