/*
 * Base for full-screen components. Awake finds the game manager and main root, adds a screen-wide
 * collider and sends open analytics. close destroys the object, raises evBackPrevPage and unloads
 * unused assets. Subclasses that override Awake must call base.Awake so that GM and MAINROOT are
 * set.
 */
using UnityEngine;

/// <summary>
/// 상단, 하단바 없는 전체 화면 컴포넌트 
/// </summary>
public class csFullSCComponentBase : MonoBehaviour {

	[HideInInspector] private  csGameManager _gm;

	public delegate void BackPrevPage ();
	public	event BackPrevPage	evBackPrevPage;

	[SerializeField]	private	bool	_useBoxCol = true;

	private GameObject _mainRoot;
	private csTopBar   _topBar;

	protected csGameManager		GM			{ get { return _gm; 		} }
	protected GameObject		MAINROOT	{ get { return _mainRoot;   } }

	protected csTopBar			TOPBAR		{ get { return _topBar; 	} }

	/// <summary>
	/// Sets the depth on the root UIPanel if there is one, otherwise on a root UIWidget. Returns
	/// null when the loaded object has no csFullSCComponentBase.
	/// </summary>
	public static csFullSCComponentBase getComponentFromPrefab(string path, GameObject parent,int depth){

		GameObject item = csAssistFunc.LoadResObj(parent, path);

		UIPanel panel = item.GetComponent<UIPanel>() as UIPanel;
		if(panel != null){
			panel.depth	= depth;
		}else{
			UIWidget widget = item.GetComponent<UIWidget>() as UIWidget;
			if(widget != null)
				widget.depth = depth;
		}

		return item.GetComponent<csFullSCComponentBase> ();
	}


	/// <summary>
	/// Subclasses that return true suppress the "open" event that Awake sends to csAdjustManager;
	/// close still sends "close".
	/// </summary>
	virtual protected bool IsAdjustSendCustomParams{ get{ return false;}}

	/// <summary>
	/// 상속을 받으면 반드시 Awake()에서 호출해주세요.
	/// 컴포넌트 생성에 필요한 메서드를 취함
	/// </summary>
	virtual protected void Awake(){
		
		
		GameObject GMobj = GameObject.FindGameObjectWithTag("GameManager");
		// If either tagged object is missing, Awake stops here and skips the collider and
		// analytics; a missing game manager also leaves GM null.
		if( GMobj == null){
			return;
		}

		_gm = GMobj.GetComponent<csGameManager> ();

		_mainRoot = GameObject.FindGameObjectWithTag("MainRoot");

		if(_mainRoot == null){
			return;
		}
		
		// 프리팹으로 만들어진 경우 콜라이더가 없을수도 있으니 생성 해 줌.
		if( _useBoxCol && gameObject.GetComponent<BoxCollider>() == null ){
			
			// The widget is added with autoResizeBoxCollider set, so NGUI keeps the collider
			// matched to the widget's size.
			UIWidget widget = gameObject.AddComponent<UIWidget>() as UIWidget;
			
			widget.width = 12000;
			widget.height = 12000;
			widget.autoResizeBoxCollider = true;
			BoxCollider col = gameObject.AddComponent<BoxCollider>() as BoxCollider;
			col.center = new Vector3(0,0,1);
			col.size = new Vector3(12000,12000,1);
		}



		//==============================================================================
		// 컨포넌트 생성, 파괴 알림 로그
		//==============================================================================				
		if( C.IsShowComponentLifeCycleDebugLog ) MyDebug.Log("== POPUP COMPONENT CREATE ==. Type is = " + GetType());
		if(GM.bDebugMode || C.isDEBUGMODE){
			GAManager.SendEvent("GameSystem-Debug", "ShowFullPopupBase", GetType().ToString());
			GAManager.sendScreen("DEBUG FULLPOP - " + GetType().ToString());
		}else{
			GAManager.SendEvent("GameSystem", "ShowFullPopupBase", GetType().ToString());
			GAManager.sendScreen("FULLPOP - " + GetType().ToString());
		}
		
		if (! IsAdjustSendCustomParams) {
			csAdjustManager adjustMgr = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
			if (adjustMgr != null) {
				adjustMgr.addEventAtDisplayName (GetType ().ToString (), "open");
			}
		}
		
			
	}

	virtual protected void Start()
	{
	}

	/// <summary>
	/// 컴포넌트를 파괴함.
	/// </summary>
	virtual protected void close()
	{
		if( C.IsShowComponentLifeCycleDebugLog ) MyDebug.Log("== POPUP COMPONENT Destroy ==. Type is = " + GetType());

		csAdjustManager adjustMgr = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
		if(adjustMgr != null){
			adjustMgr.addEventAtDisplayName(GetType().ToString(), "close");
		}

		// Destroy takes effect at the end of the frame, so evBackPrevPage handlers still run while
		// this object exists.
		Destroy(gameObject);

		if( evBackPrevPage != null ){
			evBackPrevPage();
		}

		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 뒤로가기 버튼
	/// OnClick 이벤트에서 OnBack를 호출함.
	/// </summary>
	virtual protected void OnBack()
	{
		close ();
	}
}
