/*
 * Base for popups. Awake removes duplicate instances, finds the game manager, adds a full-screen
 * collider and a dimming "fade" child, and sends open analytics. Opening runs in stages: the dim
 * layer fades in, then movedin fades fadestuff in, and only after that is the background click
 * hooked to MasterOnClose. Closing goes from OnBack or a background tap through
 * startCloseAnimation, an optional fade-out, and a slide of backgroundPink and backgroundBlack,
 * then evEnd and close. Subclasses that override these methods must call the base versions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 팝업 컴포넌트를 직접 만들때는 해당 컴포넌트를 상속 받아 만들어 주세요.
/// </summary>
public class csPopupComponentBase : MonoBehaviour {

	[HideInInspector] private  csGameManager 	_gm				= null;

	private const string NAME_FADE = "fade";
	private const float FADEDURATION = .25f;

	/// <summary>
	/// Set this to true in a subclass before base.Awake runs to skip adding the dimming fade child.
	/// </summary>
	protected bool _isDontAddBlackBackground = false;

	private delegate void MyDelegate();

	/// <summary>
	/// Holds the objects whose clicks close the popup. It is filled in Awake when _touchToClose is
	/// set, and the clicks are hooked up only once the fade-in finishes.
	/// </summary>
	private List<GameObject> _buttonsInBackgroundClose;

	public GameObject backgroundPink;
	public GameObject backgroundBlack;
	public GameObject fadestuff;

    /// <summary>
    /// When true, Awake destroys this object if any other GameObject in the scene has the same
    /// name.
    /// </summary>
    protected bool _isMustOnlyOne = true;

    [SerializeField]
    private bool _touchToClose = true;

    /// <summary>
    /// Cancel callback set through setEvCancel; MasterOnClose calls it before the close animation
    /// starts.
    /// </summary>
    protected System.Action te = null;

	/// <summary>
	/// When true, fadestuff starts at alpha 0 and fades in after the dim layer, and closing fades
	/// it out first.
	/// </summary>
	public bool fadeInBlackContents = true;
	
	protected csGameManager GM		{ get { return _gm; } }

    public void setEvCancel(System.Action ev)
    {
        te = ev;
    }

	public static csPopupComponentBase getComponentFromPrefab(string path, GameObject parent, float z)
	{
		GameObject newObj = NGUITools.AddChild(parent, UnityEngine.Resources.Load(path) as GameObject);
		if( newObj == null )
		{
			Debug.Log( "ERROR !!!! createInstance !!!!!!!!! item is null" );
		}

		newObj.transform.parent = parent.transform;
		// Scale starts at 0.01 on all three axes; Start then runs csAssistFunc.ScaleAnimationShow
		// on the object.
		newObj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

		csAssistFunc.LocalTransformSetZ( newObj.transform, z );		
		
		return newObj.GetComponent<csPopupComponentBase>();					
	}
	
	public static csPopupComponentBase getComponentFromPrefab(string path, GameObject parent, int depth) 
	{
		GameObject newObj = NGUITools.AddChild(parent, UnityEngine.Resources.Load(path) as GameObject);
		if( newObj == null )
		{
			Debug.Log( "ERROR !!!! createInstance !!!!!!!!! item is null" );
		}
		
		// Depth goes on the root UIPanel if there is one, otherwise on a root UIWidget, otherwise
		// nowhere.
		UIPanel panel = newObj.GetComponent<UIPanel>() as UIPanel;
		if(panel){
			panel.depth	= depth;
		}else{
			UIWidget widget = newObj.GetComponent<UIWidget>() as UIWidget;
			if(widget)
				widget.depth = depth;
		}
		
		return newObj.GetComponent<csPopupComponentBase>();
	}
	
	/// <summary>
	/// Returns the largest depth among active UIPanels, with a floor of 0. Panels at 0, 5 and 3
	/// give 5; no panels, or only negative depths, give 0.
	/// </summary>
	protected static int getForegroundDepth(){
		
		UIPanel[] panels = NGUITools.FindActive<UIPanel> ( );
		int maxDepth = 0;

		foreach (UIPanel panel in panels) {
			if( panel.depth > maxDepth ){
				maxDepth = panel.depth;
			}
		}
		
		return maxDepth;
	}
	
	protected static GameObject createInstance(GameObject parent, string path, float posZ) {
		 
		return createInstance(parent, path, posZ, true);
	}

	protected static GameObject createInstance(GameObject parent, string path, float posZ, bool isAnimation)
    {
		
        GameObject newObj = NGUITools.AddChild(parent, UnityEngine.Resources.Load(path) as GameObject);

        csAssistFunc.LocalTransformSetZ(newObj.transform, posZ);

        if (isAnimation)
        {
			csAssistFunc.ScaleAnimationShow( newObj );
			newObj.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
		}
		else
		{
			newObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}

        // The prefab root must carry a UIPanel. The new popup is placed one depth above every
        // active panel, for example at 6 when the highest is 5.
        UIPanel panel = newObj.GetComponent<UIPanel>() as UIPanel;
		panel.depth	= getForegroundDepth() + 1 ;

        return newObj; 
    }
	
	/// <summary>
	/// 상속을 받으면 반드시 Awake()에서 호출해주세요.
	/// 컴포넌트 생성에 필요한 메서드를 취함
	/// </summary>
	virtual protected void Awake()
	{
        if (_isMustOnlyOne)
        {
            // The name check covers every GameObject, not only popups. On a match this object is
            // destroyed and the rest of Awake is skipped, so GM stays null.
            GameObject[] list = FindObjectsOfType (typeof(GameObject)) as GameObject[];

            foreach (GameObject go in list)
            {
                if (go.Equals(gameObject) == false)
                {
                    if (gameObject.name.Equals(go.name) == true)
                    {
                        Destroy (gameObject);
                        return;
                    }
                }
            }
        }   
		
		GameObject GMobj = GameObject.FindGameObjectWithTag("GameManager");
		if( GMobj == null){
			// With no game manager and C.IsStartCurrentScene false, the game moves to the scene
			// that creates the game manager. Otherwise GM stays null, which is why GM is checked
			// for null before bDebugMode below.
			if( ! C.IsStartCurrentScene )
			{
				csGameManager.MoveToGameManagerCreateScene();
			}
		}else{
			_gm = GMobj.GetComponent<csGameManager>();
		}

		// 프리팹으로 만들어진 경우 콜라이더가 없을수도 있으니 생성 해 줌.
		if( gameObject.GetComponent<BoxCollider>() == null ){
			BoxCollider col = gameObject.AddComponent<BoxCollider>() ;
			col.center = new Vector3(0,0,1);
			col.size = new Vector3(12000,12000,1);
		}

		if( ! _isDontAddBlackBackground )
		{
			addFadeBlackImg( gameObject, fadeInBlackContents, this );
		}

		if( fadeInBlackContents )
		{
			// Hides fadestuff at once so that movedin can fade it in from 0.
			fadeBlackContents( 0.0f, false );
		}

		//==============================================================================
		// 컨포넌트 생성, 파괴 알림 로그
		//==============================================================================				
		if( C.IsShowComponentLifeCycleDebugLog ) MyDebug.Log("== POPUP COMPONENT CREATE ==. Type is = " + GetType());
		if((GM != null && GM.bDebugMode) || C.isDEBUGMODE){
			GAManager.SendEvent("GameSystem-Debug", "ShowPopupBase", GetType().ToString());
			GAManager.sendScreen("DEBUG pop - " + GetType().ToString());
		}else{
			GAManager.SendEvent("GameSystem", "ShowPopupBase", GetType().ToString());
			GAManager.sendScreen("pop - " + GetType().ToString());
		}

		csAdjustManager adjustMgr = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
		if(adjustMgr != null){
			adjustMgr.addEventAtDisplayName(GetType().ToString(), "open");
		}			

		if( _touchToClose )
        {
			// The popup's own object is the only entry, so clicks on it reach MasterOnClose once
			// enableBackgroundButtons has run.
			_buttonsInBackgroundClose = new List<GameObject>();

			GameObject gobj	= gameObject;
			_buttonsInBackgroundClose.Add( gobj );
			
			gobj.transform.parent = this.transform;
			gobj.transform.parent = this.transform;
		}
	}

	/// <summary>
	/// Adds a "fade" child with the black texture at depth -10, starting at alpha 0 and tweening to
	/// 0.3 over FADEDURATION. When fadeincontents is true, script must not be null, because its
	/// movedin is attached to the tween's finish.
	/// </summary>
	public static void addFadeBlackImg(GameObject obj, bool fadeincontents, csPopupComponentBase script = null)
	{
		float fadeInBeginAlpha = 0.0f;

		System.Type[] types = new System.Type[] { typeof(UITexture), typeof(UIWidget) };
		var fade = new GameObject(NAME_FADE, types);
		fade.layer = obj.layer;
		fade.transform.parent = obj.transform;
		UITexture tex = fade.GetComponent<UITexture>();
		tex.mainTexture = Resources.Load("Common/black") as Texture;
		UITexture tex2 = tex;
		int num = 999000;
		tex.height = num;
		tex2.width = num;
		tex.depth = -10;
		tex.alpha = fadeInBeginAlpha;
		var fadeTargetAlpha = 0.3f;

		var tweenalpha = TweenAlpha.Begin( fade, FADEDURATION, fadeTargetAlpha );
		if( fadeincontents )
		{
			EventDelegate.Add( tweenalpha.onFinished, new EventDelegate.Callback(script.movedin) );
		}
	}

	/// <summary>
	/// Fades fadestuff to full alpha and only then enables background-tap closing, so a tap during
	/// the fade-in does not close the popup.
	/// </summary>
	public void movedin(){
		fadeBlackContents(1.0f, true, FADEDURATION, delegate(){
			enableBackgroundButtons();
		});
	}
	
	/// <summary>
	/// UNITY 기본 메서드
	/// 필요시 각 클래스 별로 Update를 오버라이드(virtual) 해서 사용함.
	/// </summary>
	virtual protected void Update() {
	}

	

	/// <summary>
	/// UNITY 기본 메서드
	/// 시작시 팝업 형태의 표시를 위해 셋팅함.
	/// </summary>
	virtual protected void Start()
	{
		// popup 스타일 형태 만들기
		csAssistFunc.ScaleAnimationShow( gameObject );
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

		Destroy(gameObject);

		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	protected void setGM()
	{
		_gm = C.GM();
	}

	/// <summary>
	/// 뒤로가기 버튼
	/// OnClick 이벤트에서 OnBack를 호출함.
	/// </summary>
	virtual public void OnBack()
	{
		startCloseAnimation();
	}

	/// <summary>
	/// 닫기 배경 버튼
	/// 필요시 각 클래스 별로 MasterOnClose를 오버라이드(virtual) 해서 사용함.
	/// 오버라이딩해서 사용할때는 기존 MasterOnClose 호출하고 써야 함
	/// </summary>
	/// <param name="go">Go.</param>
	virtual protected void MasterOnClose(GameObject go)
	{
        if (_touchToClose)
        {
			Debug.Log("MasterOnClose()");
			// te runs before the close animation, and only when _touchToClose is set.
			if (te != null) te();
	 		startCloseAnimation();
		}
	}

	/// <summary>
	/// Returns at once when fadestuff is null, so doAfter is skipped as well. An animated call runs
	/// doAfter when the tween finishes; an instant call sets the widget alpha and runs doAfter
	/// immediately.
	/// </summary>
	private void fadeBlackContents( float alphaTarget, bool animated, float duration=FADEDURATION, MyDelegate doAfter=null ){
		if( fadestuff == null )
		{
			return;
		}
		if( animated == true )
		{
			var tweenalpha = TweenAlpha.Begin(fadestuff, duration, alphaTarget);
			if( doAfter != null ){
				tweenalpha.AddOnFinished( new EventDelegate.Callback( delegate(){ doAfter(); } ) );
			}
		}
		else
		{
			var fadewidget = fadestuff.GetComponent<UIWidget>();
			fadewidget.alpha = alphaTarget;
			if( doAfter != null ){
				doAfter();
			}
		}
	}

	/// <summary>
	/// 애니매이션을 하며 닫힘.
	/// </summary>
	virtual protected void startCloseAnimation(){

		// Without backgroundPink there is nothing to slide, so evEnd closes at once. With
		// fadeInBlackContents set, fadestuff fades out first.
		if( backgroundPink != null )
		{
			if( fadeInBlackContents )
			{
				StartCoroutine( fadeBlackContentsWaitThenDoStartCloseAnimation2() );
			}
			else
			{
				startCloseAnimation2();
			}
		}else{
			evEnd();
		}
	}

	private IEnumerator fadeBlackContentsWaitThenDoStartCloseAnimation2()
	{
		// This is half of FADEDURATION, 0.125 seconds. The coroutine waits exactly that long, so
		// the slide starts once fadestuff is hidden.
		float duration = FADEDURATION / 2f;
		fadeBlackContents( 0f, true, duration );

		yield return new WaitForSeconds( duration );

		startCloseAnimation2();
	}

	private void startCloseAnimation2()
	{
		// backgroundBlack must also be set, because movedout is attached to its tween, and that
		// finish is what leads to close.
		TweenPosition.Begin(backgroundPink, FADEDURATION, new Vector3( 1136, 640, 0 ));
		var tween = TweenPosition.Begin(backgroundBlack, FADEDURATION, new Vector3( -1136, -640, 0 ));
		EventDelegate.Add( tween.onFinished, new EventDelegate.Callback(movedout) );

		Transform trans = transform.FindChild( NAME_FADE );
		if( trans != null )
		{
			GameObject fade = trans.gameObject;

			float targetAlpha = 0.0f;
			TweenAlpha.Begin( fade, FADEDURATION, targetAlpha );
		}
	}

	public void movedout(){
		evEnd();
	}
	
	protected virtual void evUpdate(float v)
	{
	}
	
	/// <summary>
	/// Reached after the close animation, or at once when there is no backgroundPink. An override
	/// that skips base.evEnd leaves the popup open.
	/// </summary>
	protected virtual void evEnd(){
		close();
	}


	/// <summary>
	/// 배경을 터치하면 닫히도록 배경 버튼에 MasterOnClose를 등록함.
	/// </summary>
	private void enableBackgroundButtons(){
		if( _buttonsInBackgroundClose != null ){
			foreach( GameObject button in _buttonsInBackgroundClose ){
				UIEventListener.Get(button).onClick += MasterOnClose;
			}
		}
	}

	/// <summary>
	/// Maps a scenario type to its key string; any value not listed yields an empty string.
	/// </summary>
	public static string stringFromDetectscenariotype( DetectScenarioType type )
	{
		string res;

		switch( type )
		{
		case DetectScenarioType.AnotherEnding:
			res = "end_another";
			break;
		case DetectScenarioType.Ending:
			res = "end_true";
			break;
		case DetectScenarioType.Investigate:
			res = "Investigate";
			break;
		case DetectScenarioType.Reinvestigate:
			res = "Reinvestigate";
			break;
		case DetectScenarioType.Request:
			res = "Request";
			break;
		case DetectScenarioType.SecondInvestigate:
			res = "SecondInvestigate";
			break;
		default:
			res = string.Empty;
			break;
		}

		return res;
	}
}
