/*
 * Plays the animation or mode named by a story row's key and reports when it finishes.
 * startAnimationStart matches the key against fade-ins from the fade phase controller, movie
 * playback, popups (name registration, auto-play choice, staff roll) and the line and monolog
 * modes, which take over row display. startAnimationEnd handles fade-outs and the forced selection
 * popup. Fades, movies, popups and both modes report completion through evAniEnd, which keeps the
 * current showStatus, replaces the shared csSTAniInfo and raises evFinishedAnimation. The line and
 * monolog helpers are created on first access and dropped when they report finishing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csStoryAnimation : MonoBehaviour
{
	public delegate void FinishedAnimation(csSTAniInfo info);
	public delegate void FinishedCapture();
	
	/// <summary>
	/// Keys that startAnimationStart and isDontShowLabelMode compare with a row's animation key.
	/// </summary>
	public const string kANI_NONE = "NONE";
	public const string kANI_REGISTNAME = "RegistName";
	public const string kANI_AUTOPLAY = "AutoPlay";
	public const string kANI_STATUS_ON = "StatusOn";
	public const string kANI_STATUS_OFF = "StatusOff";
	public const string kANI_STAFFROLL = "StaffRoll";

	public const string kANI_MONO_START = "mono_start";
	public const string kANI_MONO_ENDPAGE = "mono_endpage";
	public const string kANI_MONO_END = "mono_end";
	public const string kANI_MONO_LINE = "mono_line";
	public const string kANI_MONO_ENDLINE = "mono_endline";
	public const string kANI_LINE_START = "line_start";
	public const string kANI_LINE_END = "line_end";
	public const string kANI_MOVIE = "movie";

	/// <summary>
	/// Checked only in startAnimationEnd, and only when StartFadeOut(key) returned false.
	/// </summary>
	public const string kANI_FORCE_SELET = "forceSelect";

	[SerializeField]
	private csStoryFadePhaseController _fadePhaseController;

    [SerializeField]
    private csStoryBGFilter _bgFilter = null;

	/// <summary>
	/// Shared state. getAniInfoForKey resets it, the mode keys change its flags, and each evAniEnd
	/// call replaces it with the object passed in.
	/// </summary>
	private csSTAniInfo _info = new csSTAniInfo();

	private csRegistNamePopup _registNamePop;
	private csSelectAutoPlay _selectAutoPlay;
	private csStaffRollPage _staffRollPage;

	private csStoryAniMovie _movie;

	public event FinishedCapture evFinishedCapture;

	public event FinishedAnimation evFinishedAnimation;

    public event NeedResetStoryDraw evNeedReset;

	// ANOTHER MODE
	private csStoryMonolog _monolog;
	/// <summary>
	/// Reading this property creates the monolog from its prefab, so code that only needs to know
	/// whether one exists reads _monolog directly.
	/// </summary>
	private csStoryMonolog Monolog {
		get {
			if(_monolog == null) {
				_monolog = csStoryMonolog.createInstanceFromPrefab(this, evFinishedMonolog, evNextRowAnotherMode, evNeedResetStoryDraw, evGoToHome);
			}	
			return _monolog;
		}
	}
	private csStoryLine _line;
	/// <summary>
	/// Created on first access, like Monolog. removeMessenger clears it, so the next access builds
	/// a new one.
	/// </summary>
	private csStoryLine Line {
		get {
			if(_line == null) {
				_line = csStoryLine.createInstanceFromPrefab(this, evFinishedMessenger, evNextRowAnotherMode, evNeedResetStoryDraw, evGoToHome);
			}
			return _line;
		}
	}

	public csSTAniInfo currentSTAniInfo {
		get {
			return _info;
		}
	}

	/// <summary>
	/// Hooks the controller's capture and fade events and adds the movie component at runtime on
	/// this same GameObject.
	/// </summary>
	private void Awake()
	{
		if(_fadePhaseController == null) {
			Debug.Log("NOT FOUND csStoryFadePhaseController");
			Destroy(this);
		}

		_fadePhaseController.evCaptureEnd += evCaptureEnd;
		_fadePhaseController.evFadeEnd += evFadeEnd;

		_movie = gameObject.AddComponent<csStoryAniMovie>();
		_movie.evFinishPlay += evFinishedPlayMovie;
	}

	void OnDestroy()
	{
		_fadePhaseController.evFadeEnd -= evFadeEnd;
		_movie.evFinishPlay -= evFinishedPlayMovie;
	}

	/// <summary>
	/// Only IsPlay has an effect: in line mode it passes the current global AutoPlay value to the
	/// line helper.
	/// </summary>
	public void evChangedOption(csStoryMenuBase.ToggleOption option)
	{
		switch(option) {
			case csStoryMenuBase.ToggleOption.IsVibe:
			case csStoryMenuBase.ToggleOption.IsPush:
			case csStoryMenuBase.ToggleOption.IsTicket:
				break;

			case csStoryMenuBase.ToggleOption.IsPlay:
				if(_info.isLineMode) {
					this.Line.setAuto(C.GM().GameInfo.AutoPlay);
				}
				break;

			case csStoryMenuBase.ToggleOption.IsSkip:
				break;
		}
	}

	/// <summary>
	/// Replaces the controller's animation set. The controller removes its old animations before
	/// loading the new ones, and a null set is passed through unchanged.
	/// </summary>
	public void loadAnimations(HashSet<string> animations)
	{
		if(animations != null) {
			foreach(string animation in animations) {
			}
		}

		_fadePhaseController.RemoveAnimations();
		_fadePhaseController.LoadAnimations(animations);
	}

	/// <summary>
	/// Returns the shared _info, not a copy, after clearing it. showStatus is saved and restored
	/// because clearData sets it back to true. clearData leaves isMonologLoopMode and
	/// _isNotNeedLoadResources unchanged, so those values carry over from the last row.
	/// </summary>
	public csSTAniInfo getAniInfoForKey(string key)
	{
		bool isStatus = _info.showStatus;
		_info.clearData();
		_info.showStatus = isStatus;

		csStoryFadePhaseController.csFadeInfo fadeInfo = _fadePhaseController.FadeInfoForKey(key);
		if(fadeInfo != null) {
			_info.fadeInfo = fadeInfo;
		}
		return _info;
	}

	/// <summary>
	/// In line mode a skip is passed to the line helper as a tap.
	/// </summary>
	public void skipStoryFromStory()
	{
		if(_info._isLineMode) {
			Line.OnTap();
		}
	}

	public bool preCapture(string key)
	{
		bool result = _fadePhaseController.preCapture(key);
		return result;
	}

	/// <summary>
	/// Returns true when the key started something that reports its end later: a fade-in, a movie,
	/// a shown popup or a new staff roll. StatusOn and StatusOff call evAniEnd at once and return
	/// false. The line and monolog keys return false. An empty key passes the row to whichever mode
	/// is active.
	/// </summary>
	public bool startAnimationStart(string key, csStory.RowData row, csStoryDatas storyDatas, csStorySaveManager saveManager, csStoryDataManager dataManager)
	{
		_fadePhaseController.HideAllFadeOutObjects();

        if (_info != null)
            _info.finishStaffRoll = false;

		bool isPlayDialog = false;
		bool isMonologAniEnd = false;
		bool isGetTarget = false;
        
		if(!string.IsNullOrEmpty(key)) {
			// A key that starts a fade-in still goes through the else-if chain below, so one key
			// can both fade and trigger a special action.
			if(_fadePhaseController.StartFadeIn(key)) {
				isGetTarget = true;
			}

            //ここでフィルター読み込んでいます
            if (_bgFilter)
            {
                _bgFilter.LoadFilter(key);
            }

			// The row's Content is handed to the movie player. The end arrives through
			// evFinishedPlayMovie.
			if(key.Equals(kANI_MOVIE)) {
				isGetTarget = true;
				_info._isPlayMovie = true;
				StartCoroutine(_movie.playMovie(row.Content));
			}
			else if(key.Equals(kANI_REGISTNAME)) {
				// The popup opens only when RegistName equals "N". For any other value nothing
				// starts and no end is reported.
				if(C.GM().GameInfo.UserInfo.RegistName.Equals("N")) {
					isGetTarget = true;
					_registNamePop = csRegistNamePopup.showPopup(kANI_REGISTNAME, false);
					_registNamePop.evActionNameRegist += this.evActionNameRegist;
				}
			}
			else if(key.Equals(kANI_AUTOPLAY)) {
				// When RegistName is not "N", no popup opens. After a 0.2 s delay,
				// delayActionSelectAutoPlay reports the current AutoPlay setting, and this call
				// still returns false.
				if(C.GM().GameInfo.UserInfo.RegistName.Equals("N")) {
					isGetTarget = true;
					_selectAutoPlay = csSelectAutoPlay.showPopup("SelectAutoPlay");
					_selectAutoPlay.evActionSelectAutoPlay += this.evActionSelectAutoPlay;
				}
				else {
					StartCoroutine(this.delayActionSelectAutoPlay());
				}
			}
			else if(key.Equals(kANI_STATUS_ON)) {
				// _info is the object passed in, so evAniEnd's showStatus copy keeps the new
				// value.
				_info.showStatus = true;
				evAniEnd(_info);
			}
			else if(key.Equals(kANI_STATUS_OFF)) {
				_info.showStatus = false;
				evAniEnd(_info);
			}
			else if(key.Equals(kANI_STAFFROLL)) {
				// A second StaffRoll key while a page is open does nothing. Otherwise the status
				// is hidden and reported at once, and evActionFinishStaffRoll reports the end
				// later.
				if(_staffRollPage == null) {
					_staffRollPage = csStaffRollPage.showStaffRoll();
					_staffRollPage.evActionFinishStaffRoll += this.evActionFinishStaffRoll;
					_info.showStatus = false;
					evAniEnd(_info);
					isGetTarget = true;
				}
			}
			else if(key.Equals(kANI_LINE_START)) {
				// Reading Line here creates the helper if needed, and it stays until
				// evFinishedMessenger.
				_info.isMonologLoopMode = false;
				_info._isLineMode = true;
				Line.startLine(row, dataManager, storyDatas);
			}
			else if(key.Equals(kANI_LINE_END)) {
				Line.endLine(row, dataManager, storyDatas);
			}
			else if(key.Equals(kANI_MONO_START)) {
				_info.isMonologLoopMode = true;
				_info._isNotNeedLoadResources = true;
				_info._isMonologMode = true;
				Monolog.startMonolog(row, dataManager, storyDatas);
			}
			else if(key.Equals(kANI_MONO_ENDPAGE)) {
				isPlayDialog = true;
				_info.isMonologLoopMode = false;
				_info._isNotNeedLoadResources = false;
				Monolog.endPageMonolog(row, dataManager, storyDatas, false);
			}
			else if(key.Equals(kANI_MONO_END)) {
				isMonologAniEnd = true;
				isPlayDialog = true;
				_info._isNotNeedLoadResources = false;
				_info.isMonologLoopMode = false;
				Monolog.endMonolog(row, dataManager, storyDatas);
			}
			else if(key.Equals(kANI_MONO_LINE)) {
				isPlayDialog = true;
				_info.isMonologLoopMode = false;
				_info._isNotNeedLoadResources = false;
				Monolog.monoLine(row, dataManager, storyDatas);
			}
			else if(key.Equals(kANI_MONO_ENDLINE)) {
				isMonologAniEnd = true;
				isPlayDialog = true;
				_info.isMonologLoopMode = false;
				_info._isNotNeedLoadResources = false;
				Monolog.endPageMonolog(row, dataManager, storyDatas, true);
			}
		}
		
		// _line is checked before _monolog, so an active line helper takes the row. If neither
		// helper exists, the row is ignored here.
		if(string.IsNullOrEmpty(key)) {
			if(_line != null) {
				this.Line.setRowData(row, dataManager, storyDatas);
			}
			else if(_monolog != null) {
				if(!isMonologAniEnd) {
					_info.isMonologLoopMode = true;
				}
				if(!isPlayDialog) {
					_info._isNotNeedLoadResources = true;
				}
				this.Monolog.setRowData(row, dataManager, storyDatas);
			}
		}

		return isGetTarget;
	}

	/// <summary>
	/// No key is handled here, so this always returns false.
	/// </summary>
	public bool startAnimationFinish(string key, csStory.RowData row, csStoryDatas storyDatas, csStorySaveManager saveManager, csStoryDataManager dataManager)
	{
		bool isGetTarget = false;

		if(!string.IsNullOrEmpty(key)) {

		}
		
		return isGetTarget;
	}

	/// <summary>
	/// A fade-out takes priority over forceSelect. In the selection popup, a choice spends coins
	/// through useCoinForStory. Its first two callbacks both move to the story map stage, and its
	/// last two, like the popup's close callback, set _isGoToHome and report the end.
	/// </summary>
	public bool startAnimationEnd(string key, csStory.RowData row, csStoryDatas storyDatas, csStorySaveManager saveManager, csStoryDataManager dataManager)
	{
		bool isGetTarget = false;
		
		if(!string.IsNullOrEmpty(key)) {
			if(_fadePhaseController.StartFadeOut(key)) {
				isGetTarget = true;
			}
			else if(key.Equals(kANI_FORCE_SELET)) {
				// 容疑者選択ポップ
				string masterId = row.ActionId;
				csStoryMapThiefSelectLastPopup.show(
					masterId,
					storyDatas.SceneMasterId,
					(data) => {
						GameHandlerThief.useCoinForStory(
							data.NeedCoin, 
							data.StageIdFromMasterId, 
							delegate() {
								GameHandlerThief.moveMainStory(
									csGameManager.SceneState.STORY_MAP, data.StageIdFromMasterId, data.NeedCoin
								);
							},
							delegate() {
								GameHandlerThief.moveMainStory(
									csGameManager.SceneState.STORY_MAP, data.StageIdFromMasterId, data.NeedCoin
								);								
							},
							delegate() {
								this._info._isGoToHome = true;
								this.evAniEnd(_info);
							},
							delegate() {
								this._info._isGoToHome = true;
								this.evAniEnd(_info);
							},
							false
						);
					}, 
					() => {
						this._info._isGoToHome = true;
						this.evAniEnd(_info);
					}
				);
				isGetTarget = true;
			}
		}
		
		return isGetTarget;
	}

	/// <summary>
	/// Outside label-hiding mode this is always true. Inside it, the active line or monolog helper
	/// decides. With no key, isDontShowLabelMode is true only when one of the two mode flags is
	/// set.
	/// </summary>
	public bool isEnableAnotherStoryModeNextRowData()
	{
		bool isEnable = false;
		if(this.isDontShowLabelMode()) {
			if(this._info._isLineMode) {
				isEnable = Line.isEnableNextRowData();
			}
			else if(this._info._isMonologMode) {
				isEnable = Monolog.isEnableNextRowData();
			}
		}
		else {
			isEnable = true;
		}

		return isEnable;
	}

	/// <summary>
	/// Example: key "StatusOn" alone gives false, but the same key while _isLineMode is set gives
	/// true, because the active mode flags are ORed in.
	/// </summary>
	public bool isDontShowLabelMode(string key = null)
	{
		bool isDontShow = false;
		if(!string.IsNullOrEmpty(key)) {
			switch(key)
			{
				case kANI_MONO_START: 
				case kANI_MONO_ENDPAGE: 
				case kANI_MONO_END: 
				case kANI_MONO_LINE:
				case kANI_MONO_ENDLINE:
				case kANI_LINE_START:
				case kANI_LINE_END:
				case kANI_MOVIE:
					isDontShow = true;
					break;
			}
		}
		
		isDontShow = isDontShow || this._info._isLineMode || this._info._isMonologMode;

		return isDontShow;
	}

	public void debugResetObject()
	{
		this._info._isLineMode = false;
		this._info._isMonologMode = false;
		removeMonolog();
		removeMessenger();
	}

	/// <summary>
	/// The monolog is hidden, not destroyed, then dereferenced so the Monolog property builds a new
	/// one. The forced GC and asset unload free what it held.
	/// </summary>
	private void removeMonolog()
	{
		if(_monolog != null) {
			_monolog.HideMonolog();
		}
		_monolog = null;

		GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Unlike removeMonolog, this destroys the line helper's GameObject.
	/// </summary>
	private void removeMessenger()
	{
		if(_line != null) {
			DestroyObject(_line.gameObject);
		}
		_line = null;

		GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// The new info holds only fadeInfo. Once evAniEnd stores it, any line, monolog or movie flags
	/// that were in the old _info read as false.
	/// </summary>
	public void evFadeEnd(csStoryFadePhaseController.csFadeInfo info)
	{
		csSTAniInfo aniInfo = new csSTAniInfo();
		aniInfo.fadeInfo = info;
		evAniEnd(aniInfo);
	}

	public void evActionNameRegist(string firstName, string lastName)
	{
		csSTAniInfo info = new csSTAniInfo();
		info.setRegistNameInfo(firstName, lastName);
		evAniEnd(info);
	}

	private IEnumerator delayActionSelectAutoPlay() {
		yield return new WaitForSeconds(0.2f);
		evActionSelectAutoPlay();
	}

	public void evActionSelectAutoPlay()
	{
		csSTAniInfo info = new csSTAniInfo();
		info.setAutoPlayInfo(C.GM().GameInfo.AutoPlay);
		evAniEnd(info);
	}

	/// <summary>
	/// This destroys the page tracked in _staffRollPage, not the argument. finishStaffRoll stays
	/// true until the next startAnimationStart call clears it.
	/// </summary>
	public void evActionFinishStaffRoll(csStaffRollPage staffRollPage)
	{
		Destroy(_staffRollPage.gameObject);
		_staffRollPage = null;
		_info.showStatus = true;
		_info.finishStaffRoll = true;
		evAniEnd(_info);
	}

	public void evCaptureEnd()
	{
		if(evFinishedCapture != null) {
			evFinishedCapture();
		}
	}

	/// <summary>
	/// Without a listener the call does nothing and _info is left as it was. Otherwise showStatus
	/// is carried over, so status visibility stays the same across results that never set it, and
	/// the passed object becomes the shared _info.
	/// </summary>
	public void evAniEnd(csSTAniInfo info)
	{
		if(evFinishedAnimation != null) {
			info.showStatus = this._info.showStatus;
			this._info = info;
			evFinishedAnimation(_info);
		}
	}

    public delegate void NeedResetStoryDraw();

	private void evNeedResetStoryDraw()
	{
		if(this.evNeedReset != null){
			this.evNeedReset();
		}
	}

	/// <summary>
	/// Reports the current shared info so listeners move on to the next row.
	/// </summary>
	private void evNextRowAnotherMode()
	{
		evAniEnd(_info);
	}

	/// <summary>
	/// The draw reset is skipped while a monolog is active. _isLineMode is cleared only after
	/// listeners ran, so they still see line mode.
	/// </summary>
	private void evFinishedMessenger()
	{
		if(!_info._isMonologMode) {
			evNeedResetStoryDraw();
		}
		removeMessenger();
		evNextRowAnotherMode();
		_info._isLineMode = false;
	}
	
	/// <summary>
	/// Unlike the line helper's finish, this always requests a draw reset before dropping the
	/// helper. _isMonologMode is cleared after the listeners ran.
	/// </summary>
	public void evFinishedMonolog()
	{
		evNeedResetStoryDraw();
		removeMonolog();
		evNextRowAnotherMode();
		_info._isMonologMode = false;
	}

	public void evFinishedPlayMovie()
	{
		evAniEnd(_info);
	}

	public void evGoToHome()
	{
		this._info._isGoToHome = true;
		this.evAniEnd(_info);
	}

	/// <summary>
	/// The result passed to listeners. The mode flags are internal fields set by csStoryAnimation
	/// and read through the properties below.
	/// </summary>
	public class csSTAniInfo
	{
		public csStoryFadePhaseController.csFadeInfo fadeInfo = null;
		public csStorySuspectSelectPop.csSuspectSelectInfo suspectSelectInfo = null;
		public bool showStatus = true;
		public RegistNameInfo registNameInfo = null;
		public AutoPlayInfo autoPlayInfo = null;
		public bool finishStaffRoll;
		
		/// <summary>
		/// Each setter stores a new object and returns it.
		/// </summary>
		public RegistNameInfo setRegistNameInfo(string f, string l) { return registNameInfo = new RegistNameInfo(f, l); }
		public AutoPlayInfo setAutoPlayInfo(bool flag) { return autoPlayInfo = new AutoPlayInfo(flag); }

		// ANOTHER MODE
		public bool isAnotherModeLoop {
			get { return isMonologLoopMode; }
		}

		public bool isAnotherMode {
			get { return _isLineMode || _isMonologMode; }
		}

		public bool isLineMode {
			get { return _isLineMode; }
		}

		public bool isNotNeedLoadResources {
			get { return _isNotNeedLoadResources; }
		}

		public bool isPlayMovie {
			get {
				return _isPlayMovie;
			}
		}

		public bool IsGoToHome {
			get {
				return _isGoToHome;
			}
		}

		internal bool _isLineMode, _isMonologMode;
		internal bool isMonologLoopMode, _isNotNeedLoadResources;
		internal bool _isPlayMovie;
		internal bool _isGoToHome;

		/// <summary>
		/// Resets everything except isMonologLoopMode and _isNotNeedLoadResources.
		/// </summary>
		public void clearData()
		{
			this._isGoToHome = false;
			this.fadeInfo = null;
			this.suspectSelectInfo = null;
			this.registNameInfo = null;
			this.autoPlayInfo = null;
			this.showStatus = true;
			this.finishStaffRoll = false;
			this._isLineMode = false;
			this._isMonologMode = false;
			this._isPlayMovie = false;
		}

		public class RegistNameInfo
		{
			public string firstName, lastName;
			public RegistNameInfo(string f, string l) {
				firstName = f;
				lastName = l;
			}
		}

		public class AutoPlayInfo
		{
			public bool isAutoPlay;
			public AutoPlayInfo(bool flag) {
				isAutoPlay = flag;
			}
		}
	}
}
