/*
 * Publishes the screen size and orientation as static fields every frame. It raises
 * evFixUpdateOrient and then evUpdateOrient on the first frame or when IsPortrait changes.
 * csOrientCam and csOrientObj read SCWidth, SCHeight and IsPortrait. isNarrowView compares the
 * screen's height-to-width ratio with a reference ratio from C.
 */
using UnityEngine;

public class csOrientChekcer : SingletonMonoBehaviour<csOrientChekcer> {
	public delegate void UpdateOrient(bool isPortrait);

	public static event UpdateOrient evUpdateOrient;
	public static event UpdateOrient evFixUpdateOrient;

	public static bool IsPortrait;
	public static float SCWidth;
	public static float SCHeight;

	#region TEST
	[SerializeField]
	private bool _isTestForPC;

	[SerializeField]
	private float _screenWidth;

	[SerializeField]
	private float _screenHeight;
	#endregion

	private bool _isFirstUpdate = true;

	/// <summary>
	/// Landscape example: with a reference ratio of 0.5625 and a screen of 2048 by 1536, 1536/2048
	/// = 0.75 exceeds it, so the view counts as narrow.
	/// </summary>
	public static bool isNarrowView(){
		if(!IsPortrait){
			float m_RatioHeight = C.kSC_HEIGHT / C.kSC_WIDTH;
			float bg_ratio = SCHeight / SCWidth;
			
			return m_RatioHeight < bg_ratio;
		}
		else
		{
			float m_RatioWidth = C.kSC_WIDTH / C.kSC_HEIGHT;
			float bg_ratio = SCHeight / SCWidth;

			return m_RatioWidth > bg_ratio;
		}
	}

	public float Width{
		get{
			return _screenWidth;
		}
	}

	public float Height{
		get{
			return _screenHeight;
		}
	}

	protected override void Awake(){
		base.Awake();
		#region TEST
		_isTestForPC = false;
		#endregion
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		SCWidth = _screenWidth = Screen.width;
		SCHeight = _screenHeight = Screen.height;

		bool isPrevious = IsPortrait;

        #region DEBUG
		if(Screen.orientation == ScreenOrientation.LandscapeLeft ||
            Screen.orientation == ScreenOrientation.LandscapeRight ||
            Screen.orientation == ScreenOrientation.Landscape)
        {
            if(SCWidth < SCHeight){
				float tmp = SCWidth;
				SCWidth = SCHeight;
				SCHeight = tmp;
			}
			
			IsPortrait = false;
		}else{
			if(SCWidth > SCHeight){
				float tmp = SCWidth;
				SCWidth = SCHeight;
				SCHeight = tmp;
			}

            IsPortrait = true;
        }
        #endregion

		// From here IsPortrait is false, whatever the region above decided, and the dimensions are
		// reordered so SCWidth is the larger.
		IsPortrait = false;
		
		if(SCWidth < SCHeight){
			float tmp = SCWidth;
			SCWidth = SCHeight;
			SCHeight = tmp;
		}


		if(_isFirstUpdate || isPrevious != IsPortrait){
			_isFirstUpdate = false;
			IsPortrait = (SCWidth < SCHeight);
			sendEventMessage();
		}
	}

	private void sendEventMessage(){
		// The fix event is raised before the general one, and each is skipped when it has no
		// subscribers.
		if(evFixUpdateOrient != null)
		{
			evFixUpdateOrient(IsPortrait);
		}

		if(evUpdateOrient != null){
			evUpdateOrient(IsPortrait);
		}
	}
}
