/*
 * Loading overlay. GetLoading builds a panel holding a dimming backdrop and a per-project loading
 * animation, then attaches this component. DrawLoading and StopLoading keep a nesting count. While
 * the count is above zero, touch is reported as disabled and the panel fades in. Once it drops to
 * zero, the message is cleared and the panel fades out. While the panel stays fully transparent
 * and loading is off, evLoadingKill is raised every frame.
 */
using UnityEngine;

public class csLoading : MonoBehaviour
{
	const float kFadeInSpd	= 3.5f;
	const float kFadeOutSpd	= 6.5f;

	public delegate void LoadingKill();
	public LoadingKill evLoadingKill;

	UIPanel		_panel;
	/// <summary>
	/// Alpha is static, so a new overlay starts its fade from wherever the previous one stopped.
	/// </summary>
	static float _panelAlpha = 0.0f;
	UILabel	_labelMessage;

	bool	_isLoading;
	int	_drawLoadingCnt = 0;

	/// <summary>
	/// Touch is blocked whenever at least one DrawLoading call has no matching StopLoading.
	/// </summary>
	public bool	IsTouchDisable	{get{return _drawLoadingCnt > 0;}}
	public bool IsLoading		{get{return _isLoading;}}
	public int DrawLoadingCnt	{get{return _drawLoadingCnt;}}

	// ==================================================
	// MonoBehaviour. 
	// ==================================================
	void Awake()
	{
		GameObject gbjLoading	= csAssistFunc.LoadTargetProjectPrefab(gameObject, "Common", "LoadingMessage");
		_labelMessage			= gbjLoading.GetComponentInChildren<UILabel>();
	}

	void Update()
	{
		UpdateView();
	}
	// ==================================================

	// ==================================================
	// private
	// ==================================================
	void UpdateView()
	{
		if (_panel == null)
		{
			_panel = gameObject.GetComponent<UIPanel>();
		}
		
		if (IsLoading)
		{
			// A fade-in from 0 to 1 takes about 0.29 s (1/3.5), and a fade-out takes about 0.15 s
			// (1/6.5).
			_panelAlpha  += kFadeInSpd * Time.deltaTime;
			if (1.0f <= _panelAlpha)
			{
				_panelAlpha = 1.0f;
			}
		}
		else
		{
			_panelAlpha += -kFadeOutSpd * Time.deltaTime;
			if (_panelAlpha <= 0.0f)
			{
				_panelAlpha = 0.0f;
			}
		}
		
		// Writes alpha only when it differs, so an idle panel is not touched every frame.
		if (_panel.alpha != _panelAlpha) _panel.alpha = _panelAlpha;

		if (!IsLoading && _panelAlpha <= 0.0f && evLoadingKill != null)
		{
			evLoadingKill();
		}
	}
	// ==================================================

	// ==================================================
	// static
	// ==================================================
	static public GameObject GetLoading(GameObject parent)
	{
		if (parent == null) Debug.LogError("Hey!!! Please set TAG 'MainPanel' !!!!");
		GameObject ret = GetBlackOut(parent);
		ret.name = "Loading";
		GameObject gbjLoad = GetObjLoad(ret);
		gbjLoad.name = "LoadImage";
		
		csLoading loading = ret.AddComponent<csLoading>();
		return ret;
	}
	// ==================================================

	// ==================================================
	// public
	// ==================================================
	public void DrawLoading()
	{
		// Loading switches on only when the count is at 0, so nested calls just raise the count.
		if (_drawLoadingCnt == 0 && _isLoading == false)
		{
			_isLoading = true;
		}
		_drawLoadingCnt++;
		
		if(C.IsShowBoxcolliderCntDebugLog)
		{
			MyDebug.Log ("DRAWCOUNT ++, cnt = " + _drawLoadingCnt);
		}
	}

	public void StopLoading()
	{
		_drawLoadingCnt--;
		
		if(C.IsShowBoxcolliderCntDebugLog)
		{
			MyDebug.Log ("DRAWCOUNT --, cnt = " + _drawLoadingCnt);
		}
		
		// StopLoading calls beyond the matching DrawLoading calls push the count negative. Later
		// DrawLoading calls then have to bring it back to 0 before loading switches on again.
		if (_drawLoadingCnt <= 0)
		{
			_isLoading = false;
			setString(string.Empty);
		}
	}
	
	public void showLoadingPanel(bool isShow)
	{
		_panel.enabled = isShow;
	}

	public void setString(string str)
	{
		if(string.IsNullOrEmpty(str))
		{
			_labelMessage.text = string.Empty;
			return;
		}
		// An empty or null string clears the label before this null check is reached.
		if(!object.ReferenceEquals(_labelMessage, null))
		{
			_labelMessage.text = str;
		}
	}
	// ==================================================

	// ==================================================
	// 以下、Static
	// ==================================================
	private static GameObject GetBlackOut(GameObject parent)
	{
		// 親オブジェクトを作る UIPanel 追加
		GameObject ret = new GameObject();
		ret.layer = 13;
		ret.transform.parent = parent.transform;
		csAssistFunc.LocalTransformSetZ(ret.transform, -500);
		ret.transform.localScale	= Vector3.one;
		UIPanel uipanel = ret.AddComponent<UIPanel>();

		int oldPanelDepth = uipanel.depth;
		int popupDepth = csPopup.getForegroundDepth();
		// Places the overlay one above the foreground popup depth, unless its depth already equals
		// that value.
		if(uipanel.depth != popupDepth)
		{
			uipanel.depth = popupDepth + 1;
		}

		// 表示する黒い背景用のオブジェクトを作る
		GameObject backObj = new GameObject();
		backObj.layer = 13;
		backObj.transform.parent	= ret.transform;
		backObj.name				= "BlackOut";

		UITexture uiTexture = backObj.AddComponent<UITexture>();
		uiTexture.mainTexture		= Resources.Load("Common/black") as Texture;
		uiTexture.shader			= Shader.Find ("Unlit/Transparent Colored");
		// The THIEF project dims the screen at 0.6, and all other projects at 0.2.
		if(C.kPROJECT == C.PROJECT.THIEF)
		{
			uiTexture.alpha		= 0.6f;
		}
		else
		{
			uiTexture.alpha		= 0.2f;
		}
		// A 12000-unit square, far larger than the UI, so the backdrop covers the whole view.
		uiTexture.width				= 12000;
		uiTexture.height			= 12000;
		uiTexture.depth				= 799;

		return ret;
	}

	private static GameObject GetObjLoad(GameObject parent)
	{
		// ローディングオブジェクト作る
		string path = string.Empty;
		if(C.kPROJECT == C.PROJECT.THIEF)
		{
				// THIEF ends up with the LoadingNowLoading prefab, because each assignment
				// replaces the one before it.
				path = "Project/Thief/Prefabs/Common/LoadingCard";
				path = "Project/Thief/Prefabs/Common/LoadingClock";
				path = "Project/Thief/Prefabs/Common/LoadingNowLoading";
		}
		else if(C.kPROJECT == C.PROJECT.MONEY)
		{
			path = "Project/Money/Prefabs/Common/LoadingCircle";
		}
		else if(C.kPROJECT == C.PROJECT.DETECT2)
		{
			path = "Project/Detect2/Prefabs/Common/LoadingBird";
		}
		else if(C.kPROJECT == C.PROJECT.SUMATORI)
		{
			path = "Project/Sumatori/Prefabs/Common/LoadingTwinCard";
		}
		else
		{
			// Detectに統一
			path = "Project/Detect/Prefabs/Common/LoadingBird";
		}
		
		GameObject ret = null;
		if (false == string.IsNullOrEmpty(path))
		{
			ret	= NGUITools.AddChild(parent, Resources.Load(path) as GameObject);
			ret.layer	= 13;
		}
		return ret;
	}
	// ==================================================
}
