/*
 * Drives the story and option-screen settings panel. One of two factory methods loads a
 * per-project prefab. Start then copies the saved BGM/SE volumes and the on/off settings from
 * GM.GameInfo into the sliders and toggle pairs. UI callbacks write any change straight back into
 * GM.GameInfo. A volume drag marks its slider as uncommitted until touch-up, which switches the
 * sound manager into Option volume mode. OnClose saves the volumes, tells the attached story to
 * continue, raises evOptionMenuFinished and then leaves through the base class's back handling.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

public class csStoryOptionMenu : csStoryMenuBase 
{
	[SerializeField] UISlider[] _sliders;
	[SerializeField] public UIToggle[] vibeToggles;
	[SerializeField] public UIToggle[] pushToggles;
	[SerializeField] public UIToggle[] ticketToggles;
	[SerializeField] public UIToggle[] autoToggles;
	[SerializeField] public UIToggle[] skipToggles;
	
	private bool _didFormat;
	
	private bool _calledUpdateFirstTime = false;
	private bool _isNoStoryScene;
	
	private UIToggle _currentToggle;
	
	//CommitSliderFlag
	private bool _sliderCommitBGM = true;
	private bool _sliderCommitSE = true;

	public delegate void OptionMenuFinished(csStoryOptionMenu menu);
	/// <summary>
	/// Raised from OnClose with this menu as argument; every subscriber is dropped in OnDestroy.
	/// </summary>
	public event OptionMenuFinished evOptionMenuFinished;
	
	/// <summary>
	/// Lets evPush ignore its first call on each instance.
	/// </summary>
	private bool isFirstTimeSetPush = true;
	
	static int posZ = -500;
	/// <summary>
	/// Loads the in-story settings prefab for the current project under parent, and SUMATORI reuses
	/// the Detect2 prefab. The root is scaled to 0.01 on x and y with z left at 1, and the menu
	/// component is read from that root.
	/// </summary>
	static public csStoryOptionMenu createSettingInStory( GameObject parent)
	{
		string path = 
			C.kPROJECT == C.PROJECT.THIEF ?	"Project/Thief/Prefabs/Story/StorySetting" :
			C.kPROJECT == C.PROJECT.MONEY ?	"Project/Money/Prefabs/Story/StorySetting" :
			C.kPROJECT == C.PROJECT.DETECT ? "Project/Detect/Prefabs/Story/StorySetting" :
			C.kPROJECT == C.PROJECT.DETECT2 ? "Project/Detect2/Prefabs/Story/StorySetting" :
			C.kPROJECT == C.PROJECT.SUMATORI ? "Project/Detect2/Prefabs/Story/StorySetting" :
			string.Empty;
		GameObject obj =  csAssistFunc.LoadResObj( parent, path );
		obj.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		csStoryOptionMenu result = obj.GetComponent<csStoryOptionMenu>();
		return result;
	}
	
	/// <summary>
	/// Works like createSettingInStory but loads the Common/OptionSetting prefab, which is used
	/// outside the story.
	/// </summary>
	static public csStoryOptionMenu createSettingInOption( GameObject parent)
	{
		string path = 
			C.kPROJECT == C.PROJECT.THIEF ?	"Project/Thief/Prefabs/Common/OptionSetting" :
			C.kPROJECT == C.PROJECT.MONEY ?	"Project/Money/Prefabs/Common/OptionSetting" :
			C.kPROJECT == C.PROJECT.DETECT ? "Project/Detect/Prefabs/Common/OptionSetting" :
			C.kPROJECT == C.PROJECT.DETECT2 ? "Project/Detect2/Prefabs/Common/OptionSetting" :
			C.kPROJECT == C.PROJECT.SUMATORI ? "Project/Detect2/Prefabs/Common/OptionSetting" :
			string.Empty;
			
		GameObject obj =  csAssistFunc.LoadResObj( parent, path );
		obj.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		csStoryOptionMenu result = obj.GetComponent<csStoryOptionMenu>();
		return result;
	}
	
	protected override void Awake()
	{
		// Set before base.Awake so the flag is already in place when the base initialisation runs.
		_isDontAddBlackBackground = true;
		
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		
		LoadSliders();
		
		LoadToggles();
	}
	
	void OnDestroy()
	{
		evOptionMenuFinished = null;
	}
	
	public void InitNotStoryScene()
	{
		_isNoStoryScene = true;
	}
	
	void evOptionChangeMode( csSoundManager.BGMVolumeMode mode )
	{
		if ( GM.SoundMgr != null )
		{
			GM.SoundMgr.changedVolume( mode );
		}
	}

	/// <summary>
	/// Returns false while the attached story is in a doubt effect, fading, showing a popup or
	/// waiting on a selection. With no story it always returns true. csStoryOptionTouch closes the
	/// panel whenever this returns false.
	/// </summary>
	public bool TouchEnabled()
	{
		if ( _story != null )
		{
			if ( _story.isDoubtEffectNow ) return false;
			if ( _story.isFadeNow ) return false;
			if ( _story.checkPopupShowing() ) return false;
			if ( _story.isSelectNow ) return false;
		}
		
		return true;
	}

	public void UpdatePosAmount( float amount )
	{
	}
	
	void LoadSliders()
	{		
		// Index 0 is the BGM slider and index 1 the SE slider; the length checks allow prefabs
		// with fewer sliders.
		if ( 0 < _sliders.Length )
		{
			_sliders[0].value = GM.GameInfo.Bgm;
		}
		if ( 1 < _sliders.Length )
		{
			_sliders[1].value = GM.GameInfo.Se;
		}

		_sliderCommitBGM = true;
		_sliderCommitSE = true;
	}
	
	void SaveSliders()
	{
		float bgm = GM.GameInfo.Bgm;
		float se = GM.GameInfo.Se;

		// The values saved are the ones the slider callbacks already wrote into GM.GameInfo, not
		// values read from the sliders here.
		GM.SaveSettingData( bgm, se );

		_sliderCommitBGM = true;
		_sliderCommitSE = true;
		
		sendEventSliderValueChanged();
	}
	
	void LoadToggles()
	{		
		// Each toggle array is a pair: index 0 shows the setting as on, and index 1 gets the
		// negation. A pair is skipped when its first entry is missing or a destroyed Unity object.
		// When the first entry is present, a second entry must exist too.
		if ( 0 < vibeToggles.Length && (bool)vibeToggles[0] )
		{
			vibeToggles[0].value = GM.GameInfo.Vibe;
			vibeToggles[1].value = !GM.GameInfo.Vibe;
		}
		if ( 0 < pushToggles.Length && (bool)pushToggles[0] )
		{
			pushToggles[0].value = GM.GameInfo.Push;
			pushToggles[1].value = !GM.GameInfo.Push;
		}
		if ( 0 < ticketToggles.Length && (bool)ticketToggles[0] )
		{
			ticketToggles[0].value = GM.GameInfo.AutoUseTicket;
			ticketToggles[1].value = !GM.GameInfo.AutoUseTicket;
		}
		if ( 0 < autoToggles.Length && (bool)autoToggles[0] )
		{
			autoToggles[0].value = GM.GameInfo.AutoPlay;
			autoToggles[1].value = !GM.GameInfo.AutoPlay;
		}
		if ( 0 < skipToggles.Length && (bool)skipToggles[0] )
		{
			skipToggles[0].value = GM.GameInfo.SkipON;
			skipToggles[1].value = !GM.GameInfo.SkipON;
		}
		
		_didFormat = true;
	}
	
	void SaveToggles()
	{
		sendEventToggleValueChanged();
	}
	
	public void evSliderValueChanged()
	{
		evSliderValueBGMChanged();
	}

	/// <summary>
	/// Called while a BGM slider moves. UIProgressBar.current is the NGUI control that fired, and
	/// its value goes straight into GM.GameInfo. Volume is then reapplied in Default mode so the
	/// change is heard at once. The commit flag stays false until evSliderTouchUp.
	/// </summary>
	public void evSliderValueBGMChanged()
	{
		_sliderCommitBGM = false;

		GM.GameInfo.Bgm = UIProgressBar.current.value;

		GM.SoundMgr.changedVolume( csSoundManager.BGMVolumeMode.Default );
	}
	
	public void evSliderValueSEChanged()
	{
		_sliderCommitSE = false;

		GM.GameInfo.Se = UIProgressBar.current.value;
	}

	/// <summary>
	/// On release, a BGM drag switches the sound manager back to Option volume mode; the SE flag is
	/// only reset.
	/// </summary>
	public void evSliderTouchUp()
	{
		if ( !_sliderCommitBGM )
		{
			_sliderCommitBGM = true;
			
			GM.SoundMgr.changedVolume( csSoundManager.BGMVolumeMode.Option );
		}
		
		if ( !_sliderCommitSE )
		{
			_sliderCommitSE = true;
		}
	}

	// Toggle --------------------------------------------------------------------------------//
	public void evToggleValueChanged()
	{
		Debug.Log("evToggleValueChanged");
	}
	
	IEnumerator CheckToggle()
	{
		_currentToggle = UIToggle.current;
		Debug.Log("CheckToggle: " + _currentToggle);
		yield return null;
	}
	
	public void evRename()
	{
		Debug.Log("evRename");
		csRegistNamePopup.showPopup( "RegistName", false );
	}
	
	public void evVibe()
	{
		// Each toggle callback copies UIToggle.current.value, the state of the toggle that raised
		// the event, into the matching GM.GameInfo setting.
		GM.GameInfo.Vibe = UIToggle.current.value;
	}
	
	public void evPush()
	{
		// The first call returns without sending, so only later changes reach sendSetPushStatus.
		if (isFirstTimeSetPush) 
		{
			isFirstTimeSetPush = false;
			return;
		}
		
		sendSetPushStatus( UIToggle.current.value );
	}
		
	public void evTicket()
	{
		GM.GameInfo.AutoUseTicket = UIToggle.current.value;
	}
	
	public void evAuto()
	{
		GM.GameInfo.AutoPlay = UIToggle.current.value;
	}
	
	public void evSkip()
	{
		GM.GameInfo.SkipON = UIToggle.current.value;		
	}// Toggle end ---------------------------------------------------------------------------//
	
	/// <summary>
	/// Order matters here. Volumes are saved and the commit flags reset first, then the story is
	/// told to play, then listeners are notified, and base.OnBack runs last.
	/// </summary>
	public void OnClose()
	{
		SaveSliders();
		
		if ( _story != null )
		{
			_story.evChangedOption( ToggleOption.IsPlay );
		}
		
		if ( evOptionMenuFinished != null )
		{
			evOptionMenuFinished( this );
		}
		
		base.OnBack();
	}
}
