/*
 * Drives the download progress screen. On two project types, Awake reuses or creates the separate
 * loading screen and hides it. When that screen exists, ShowLoadingUI and HideLoadingUI fade it
 * and SetDownloadStatus passes it only the current progress. Otherwise SetDownloadStatus shows the
 * built-in bar, lamp, segment sprites and labels and updates them from a 0–1 progress value.
 * SetFinishDownload runs an iTween crossfade to the finished circle and then calls the stored
 * callback, or calls it at once when no circle animation is set.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

public class csResourcesDownloadPage : MonoBehaviour
{
	#region const value
	private const string KEY_TITLE = "LT000001";
	private const string KEY_PER_FORMAT = "LT000002";
	private const string KEY_HELP_MAIN = "LT000003";
	private const string KEY_HELP_MINUTES = "LT000004";
	private const string KEY_HELP_SECONDS = "LT000005";
	private const string KEY_NECESSARY_WAITING = "LT000006";
	private const string KEY_WAITING = "LT000014";
	public const float MAX_SCALE_CIRCLE = 1.05f;
	public const int MIN_PROG_WIDTH = 2;
	/// <summary>
	/// 996 for THIEF and 460 for every other project. PROG_WIDTH subtracts the 2-pixel minimum,
	/// giving 458 for the default.
	/// </summary>
	public static int MAX_PROG_WIDTH
	{
		get
		{
			int maxProgWidth = 0;
			switch (C.kPROJECT)
			{
				case C.PROJECT.THIEF:
					maxProgWidth = 996;
					break;
				case C.PROJECT.MONEY:
					maxProgWidth = 460;
					break;
				case C.PROJECT.DETECT:
					maxProgWidth = 460;
					break;
				case C.PROJECT.DETECT2:
					maxProgWidth = 460;
					break;
				case C.PROJECT.SUMATORI:
					maxProgWidth = 460;
					break;
				default:
					maxProgWidth = 460;
					break;
			}
			return maxProgWidth;
		}
	}
	public static int PROG_WIDTH
	{
		get
		{
			return MAX_PROG_WIDTH - MIN_PROG_WIDTH;
		}
	}
	#endregion
	#region Inspector variable(s)
	[SerializeField] private UIPanel _panelContens;
	[SerializeField] private UILabel _labelDownloadFileCnt;
	[SerializeField] private UILabel _labelDownloadFileName;
	[SerializeField] private UILabel _labelDownloadTitle;
	[SerializeField] private UILabel _labelDownloadProg;
	[SerializeField] private UILabel _labelDownloadCurrentProg;
	[SerializeField] private UILabel _labelDownloadNecessary;
	[SerializeField] private UIPanel _panelProgItemDefault;
	[SerializeField] private UIPanel _panelProgItemFin;
	[SerializeField] private UISprite _spriteProgBarBG;
	[SerializeField] private UISprite _spriteProgBar;
	[SerializeField] private UISprite _spriteProgBarItem;
	[SerializeField] private GameObject _objProgBarItem;
	[SerializeField] private GameObject _objLampLight;
	[SerializeField] private UISprite[] _spritesProgItem;
	[SerializeField] private GameObject _objMessage;
	[SerializeField] private UILabel _labelWaiting;
	[SerializeField] private UISprite _spriteCircle;
	[SerializeField] private UISprite _spriteCircleFin;
	[SerializeField] private GameObject _objCircle;
	[SerializeField] private Animation _animationCircle;
	#endregion
	#region Public variables
	[SerializeField] private float _finDuration = 0.8f;
	public bool isUseAlpha = true;
    #endregion

    #region Private variables
    private csResourcesDownloadLoding _loadingUI;
    #endregion

    #region evFinDownload delegate
    public delegate void ResourcesDownloadAnimEnd();
	/// <summary>
	/// Backing delegate for the event. SetFinishDownload assigns it directly, which replaces any
	/// handlers added through the event.
	/// </summary>
	private ResourcesDownloadAnimEnd EvResourcesDownloadAnimEnd;
	public event ResourcesDownloadAnimEnd evResourcesDownloadAnimEnd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			EvResourcesDownloadAnimEnd += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			EvResourcesDownloadAnimEnd -= value;
		}
	}
	#endregion
    public bool isHideProgress = false;

	//=========================================================================
	#region USE Methods
		#region Monobehaviour methods
			void Awake()
			{
            if (C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
            {
                // Reuses a loading screen already in the scene instead of creating a second one
                // from the prefab.
                _loadingUI = FindObjectOfType<csResourcesDownloadLoding>();
                if (_loadingUI == null)
                {
                    _loadingUI = csResourcesDownloadLoding.createFromPrefab();
                }
                if (_loadingUI != null)
                {
                    _loadingUI.Hide();
                }
            }
			}
			// Use this for initialization
			void Start()
			{
				resetLabelsText();
			}
			// OnDestroy()
			void OnDestroy()
			{
				// Clears every subscriber so no callback stays referenced after the page is
				// destroyed.
				EvResourcesDownloadAnimEnd = null;
			}
		#endregion

		#region Override(Abstracted)
		#endregion

		#region Private methods
	/// <summary>
	/// Hides the content panel, and the bar sprites when isUseAlpha is set, so nothing shows until
	/// the first SetDownloadStatus sets them to 1. The lamp starts at 0.4, the same scale the
	/// progress formula gives at 0.
	/// </summary>
	private void resetLabelsText()
	{
		if (_panelContens != null)
		{
			_panelContens.alpha = 0.0f;
		}
		if (_labelDownloadFileCnt != null)
		{
			_labelDownloadFileCnt.text = string.Empty;
		}
		if (_labelDownloadFileName != null)
		{
			_labelDownloadFileName.text = string.Empty;
		}
		if (_labelDownloadTitle != null)
		{
			_labelDownloadTitle.text = string.Empty;
		}
		if (_labelDownloadProg != null)
		{
			_labelDownloadProg.text = string.Empty;
		}
		if (_labelDownloadCurrentProg != null)
		{
			_labelDownloadCurrentProg.text = string.Empty;
		}
		if (_labelDownloadNecessary != null)
		{
			_labelDownloadNecessary.text = string.Empty;
		}
		
		if (_spriteProgBarBG != null)
		{
			_spriteProgBarBG.alpha = (isUseAlpha) ? 0f : 1f;
		}
		if (_spriteProgBar != null)
		{
			_spriteProgBar.alpha = (isUseAlpha) ? 0f : 1f;
		}
		if (_spriteProgBarItem != null)
		{
			_spriteProgBarItem.alpha = (isUseAlpha) ? 0f : 1f;
		}
		if (_labelWaiting != null)
		{
			_labelWaiting.text = csGameManager.GetLocalString(KEY_WAITING);
		}
		if (_objLampLight != null)
		{
			_objLampLight.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		}
	}
    #endregion
		#region Public methods
	public void ShowLoadingUI()
	{
		if (_loadingUI != null)
		{
            _loadingUI.ShowAnimation();
		}
	}
	public void HideLoadingUI()
	{
        if (_loadingUI != null)
        {
            _loadingUI.HideAnimation();
        }
	}

	public void SetDownloadStatus(float prog, float currentProg, string rate, string minutes, string seconds)
	{
        // When the separate loading screen exists, only currentProg is used; prog, rate and the
        // time strings are ignored.
        if (_loadingUI != null)
        {
            _loadingUI.SetProgress(currentProg);
            return;
        }
		//__CHECK UI VALUES__
		if(isHideProgress)
		{
			_panelContens.alpha = 0f;
		}else if (_panelContens != null && _panelContens.alpha != 1.0f)
		{
			_panelContens.alpha = 1.0f;
		}
		
		if (_labelDownloadTitle != null && _labelDownloadTitle.alpha != 1.0f)
		{
			_labelDownloadTitle.alpha = 1f;
		}

		if (_labelDownloadProg != null && _labelDownloadProg.alpha != 1.0f)
		{
			_labelDownloadProg.alpha = 1f;
		}

		// Values above 0.98 snap to 1, so a nearly finished download shows a full bar and "100%".
		if (0.98f < currentProg)
		{
			currentProg = 1f;
		}
		
		//[BAR] : CONTROL
		if (_spriteProgBar != null && _spriteProgBarBG != null)
		{
			if (_spriteProgBar.alpha != 1.0f)
			{
				_spriteProgBar.alpha = 1f;
			}

			if (_spriteProgBarBG.alpha != 1.0f)
			{
				_spriteProgBarBG.alpha = 1f;
			}

			// Width runs from 2 at progress 0 to MAX_PROG_WIDTH at 1. With the default 460,
			// progress 0.5 gives 2 + 458 × 0.5 = 231.
			float prog_width = (float)(MIN_PROG_WIDTH + (PROG_WIDTH * currentProg));
			_spriteProgBar.width = (int)prog_width;

			if (_spriteProgBarItem != null)
			{
				if (_spriteProgBarItem.alpha != 1.0f)
				{
					_spriteProgBarItem.alpha = 1f;
				}

				// The marker's x is the bar's x plus the bar width minus half the marker's own
				// width. A bar at -230 with width 231 and a 40-wide marker gives -19.
				Vector3 progItemLocal = _spriteProgBar.transform.localPosition;
				progItemLocal.x += prog_width;
				progItemLocal.x += -(_spriteProgBarItem.width * 0.5f);
				_objProgBarItem.transform.localPosition= progItemLocal;
			}

			if (_objLampLight != null)
			{
				// Lamp scale grows linearly from 0.4 at progress 0 to 1.6 at 1, so 0.5 gives 1.0.
				float scale_lamp = 0.4f + (1.2f * currentProg);
				_objLampLight.transform.localScale = new Vector3(scale_lamp, scale_lamp, 1f);
			}
		}
		
		//[9 BAR GREEN]
		if (_spritesProgItem != null && 0 < _spritesProgItem.Length)
		{
			// Segment i lights when its start, i divided by the segment count, is below the
			// progress. With 9 segments, 0.3 lights segments 0, 1 and 2, since 3/9 ≈ 0.333 is not
			// below 0.3; progress 0 lights none.
			for (int i = 0; i < _spritesProgItem.Length; ++i)
			{
				UISprite item = _spritesProgItem[i];
				float itemPer = 1f / _spritesProgItem.Length;
				float nAlpha = ((itemPer * i) < currentProg) ? 1f : 0f;
				item.alpha = nAlpha;
			}
		}
		
		//[DOWNLOAD PER] : SET TEXT
		if (_labelDownloadCurrentProg != null)
		{
			// The "0%" format multiplies by 100 and rounds to the nearest whole percent, so 0.456
			// shows "46%".
			_labelDownloadCurrentProg.text = currentProg.ToString("0%");
		}
		_labelDownloadProg.text = csGameManager.GetLocalString(KEY_PER_FORMAT).Replace("@d", rate);

		//[HELP TEXT]
		string help = string.Empty;
		// Help text appears only when both time strings are non-empty; otherwise the label is
		// cleared. Minutes "0" and seconds "30" give the main text plus only the seconds text.
		if (!string.IsNullOrEmpty(minutes) && !string.IsNullOrEmpty(seconds))
		{
			help = csGameManager.GetLocalString(KEY_HELP_MAIN);
			//0でないならば分を表示
			if (!minutes.Equals("0"))
			{
				help += csGameManager.GetLocalString(KEY_HELP_MINUTES).Replace("%d", minutes);
			}
			//秒
			help += csGameManager.GetLocalString(KEY_HELP_SECONDS).Replace("%d", seconds);
		}
		_labelDownloadNecessary.text = help;
	}

	public void SetDownloadFilename(string filename, string filecount)
	{
        if (_labelDownloadFileName != null)
		{
			_labelDownloadFileName.text = filename;
		}

		if (_labelDownloadFileCnt != null)
		{
			_labelDownloadFileCnt.text = filecount;
		}
	}

	public void SetFinishDownload(ResourcesDownloadAnimEnd anim)
	{
		if (_animationCircle != null)
		{
			EvResourcesDownloadAnimEnd = anim;
			// Sets the circle clip's speed to 1.4. iTween then drives evUpdateCircleFin from 0 to
			// 1 over _finDuration with an ease-out curve and calls evEndCircleFin at the end.
			_animationCircle[_animationCircle.clip.name].speed = 1.4f;
			iTweenManager.PlayWithHashTable(0f, 1f, _finDuration, 0f
			                                , "evUpdateCircleFin", iTween.EaseType.easeOutCubic.ToString()
			                                , iTween.LoopType.none, gameObject, "evEndCircleFin", gameObject);
		}else
		{
			EvResourcesDownloadAnimEnd = anim;

			if (EvResourcesDownloadAnimEnd != null)
			{
				EvResourcesDownloadAnimEnd();
			}
		}
	}

	/// <summary>
	/// As v runs from 0 to 1, the default circle and item panel fade out while their finished
	/// versions fade in. The circle scales from 1 to MAX_SCALE_CIRCLE, reaching 1.025 at v 0.5.
	/// </summary>
	private void evUpdateCircleFin(float v)
	{
		if (_spriteCircle != null)
		{
			_spriteCircle.alpha = 1f - v;
		}

		if (_spriteCircleFin != null)
		{
			_spriteCircleFin.alpha = v;
		}

		if (_panelProgItemDefault != null)
		{
			_panelProgItemDefault.alpha = 1f - v;
		}

		if (_panelProgItemFin != null)
		{
			_panelProgItemFin.alpha = v;
		}

		csAssistFunc.ScaleformSetXAndY(_objCircle.transform, 1f + ((MAX_SCALE_CIRCLE-1f) * v), 1f + ((MAX_SCALE_CIRCLE-1f) * v));
	}

	/// <summary>
	/// Called by iTween when the finish tween ends; it passes control to the callback given to
	/// SetFinishDownload.
	/// </summary>
	private void evEndCircleFin()
	{
		if (EvResourcesDownloadAnimEnd != null)
		{
			EvResourcesDownloadAnimEnd();
		}
	}
		#endregion
	#endregion Life Cycle methods
}
