/*
 * Builds and runs NGUI modal popups with OK, Yes/No or OK-without-close buttons. Each static show
 * method picks a prefab by size and by C.kPROJECT, creates it under the object tagged MainRoot
 * above every active panel, and then sets type, texts, key, callbacks and button labels on the new
 * csPopup. Awake, Start and the fade helpers dim the screen with a black child named "fade", fade
 * in fadestuff, and only after both tweens let taps on the popup's own collider close it. Each
 * button handler reports the tap, invokes its event with the stored key, steps the shared static Z
 * value and destroys the popup, either at once or, for DETECT2, after a slide-out animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class csPopup : MonoBehaviour {
	private const int defaultPosZ = -660;							// ポップアップ初期位置 Z座標
	private const int posOffset = 30;							// ポップアップオフセット Z座標
	private const string NAME_FADE = "fade";					// フェード用オブジェクト名
	private const float FADEDURATION = 0.25f;					// フェードの速度
	/// <summary>
	/// Shared by every popup instance: createInstance places new popups at this Z, and each close
	/// adds posOffset and clamps the result to defaultPosZ, so starting at -630 one close gives
	/// -600, which is above -660 and becomes -660.
	/// </summary>
	private static int posZ = -630;								// 現在のポップアップ初期位置 Z座標

	public delegate void PopupActionYes( string key );			// ポップアップ処理：Yes
	public event PopupActionYes evActionYes;					// ポップアップ処理イベント：Yes
	public delegate void PopupActionNo( string key );			// ポップアップ処理：No
	public event PopupActionNo evActionNo;						// ポップアップ処理イベント：No
	public delegate void PopupActionOk( string key );			// ポップアップ処理：Ok
	public event PopupActionOk evActionOk;						// ポップアップ処理イベント：Ok
	public delegate void PopupActionBack( string key );			// ポップアップ処理：Back
	public event PopupActionBack evActionBack;					// ポップアップ処理イベント：Back

	// ポップアップのサイズ
	private enum ePOPUP_SIZE {
		NORMAL,
		LARGE,
		SCROLL,
	}

	private UIPanel popupPanel;
	public GameObject lbTitle;									// 表示テキスト：タイトル
	public GameObject lbMessage;								// 表示テキスト：メッセージ
	public GameObject lbMessageOnly;                            // 表示テキスト：メッセージのみ
	public UIScrollView scrollView;								// スクロールビュー
	public GameObject imgbtnNo;									// ボタン：Noイメージ
	public GameObject imgbtnYes;								// ボタン：Yesイメージ
	public GameObject imgbtnOk;									// ボタン：Okイメージ
	public GameObject imgBtnClose;								// ボタン：Closeボタン

	public UILabel _btnNo;
	public UILabel _btnYes;
	public UILabel _btnOk;

	private ePOPUP_TYPE _type;									// ポップアップタイプ
	private ePOPUP_SIZE _size;									// ポップアップサイズ

	private string _key;										// コールバック処理用キー

	/// <summary>
	/// Filled in Awake with the popup's own object; enableBackgroundButtons attaches MasterOnClose
	/// to each entry, so a tap on it closes the popup.
	/// </summary>
	private List<GameObject> _buttonsInBackgroundClose;			// ボタンリスト（Closeリスナー）

	private string _strYes = null;								// Yesテキスト
	private string _strNo = null;								// Noテキスト
	private string _strOk = null;                               // Okテキスト

	public GameObject backgroundPink;							// 背景ピンク（タッチ済みイン）
	public GameObject backgroundBlack;							// 背景黒（タッチ済みアウト）
	/// <summary>
	/// Read by Awake and animationClose: when true, fadestuff is hidden at creation and faded out
	/// before the close animation; Start passes it to addFadeBlackImg to chain movedin.
	/// </summary>
	private bool fadeInBlackContents = true;
	/// <summary>
	/// The object that fadeBlackContents tweens; while it is unassigned, every fade and the step
	/// queued after it are skipped.
	/// </summary>
	public GameObject fadestuff;

	public string PopKey {
		get {
			return _key;
		}
	}

#region ===== popup =====

	/// <summary>
	/// ポップアップ目的値
	/// Key ：callback 時に戻す値
	/// Ok ：Ok ボタン押下時に呼び出す関数を指定する
	/// ズレの原因にならないように、位置調整はしない
	/// </summary>
	public static GameObject showFitPopup( ePOPUP_TYPE type, string title, string message, PopupActionOk actionOk, PopupActionBack actionBack = null ) {
		// The key stays the empty string set in showPopup because InitKey is not called here, so
		// actionOk and actionBack receive "" as their key.
		GameObject instance = showPopup( type, fitSizeType( message ), title, message );
		if ( instance != null ) {
			csPopup script = instance.GetComponent<csPopup>();

			script.InitAction( null, null, actionOk, actionBack );
		}
		return instance;
	}

	/// <summary>
	///指定されたタイトルとメッセージとボタンでポップアップを開く。大きさは文字列によって自動的に調整される。
	/// タイトルとメッセージはシステムで使っている文字列である必要がある
	/// また、ポップアップの大きさ調整はズレの原因になるため行わない
	/// </summary>
	public static GameObject showFitPopup( ePOPUP_TYPE type, string title, string message ) {
		return showPopup( type, fitSizeType( message ), title, message );
	}

	/// <summary>
	/// pointの長さによってポップアップサイズを分ける
	/// </summary>
	private static ePOPUP_SIZE fitSizeType( string text ) {
		// Returns NORMAL for every input without examining the text, so the fit variants load the
		// same prefab as showPopup.
		return ePOPUP_SIZE.NORMAL;
	}

	/// <summary>
	/// 指定されたタイトルとメッセージとボタンでポップアップを開く。大きさは渡したものを使う。
	/// </summary>
	private static GameObject showPopup( ePOPUP_TYPE type, ePOPUP_SIZE size, string title, string message ) {
		// Null when no object is tagged MainRoot; every caller checks for null before touching the
		// script.
		GameObject instance   = getPopup( size );		//ポップアップのゲームオブジェクト
		if( instance != null ) {
			csPopup script    = instance.GetComponent<csPopup>();
			// Init stores this empty key; public wrappers overwrite it through InitKey, which
			// still happens before Start reads _key, because Start runs only after the creating
			// call has returned.
			const string key  = "";				//callback に戻す値
			script.Init(    type, size, key, title, message );
			if(C.kPROJECT == C.PROJECT.SUMATORI){
				// Starts the popup almost invisibly small so that ScaleAnimationShow has a size to
				// grow from.
				instance.transform.localScale = new Vector3(0.01f,0.01f,1f);
				csAssistFunc.ScaleAnimationShow(instance);
			}
		}
		return instance;
	}

	/// <summary>
	/// 指定されたメッセージとボタンでポップアップを開く。大きさはNORMALになる
	/// </summary>
	public static GameObject showPopup( ePOPUP_TYPE type, string title, string message ) {
		return showPopup( type, ePOPUP_SIZE.NORMAL, title, message );
	}

	/// <summary>
	/// 指定されたメッセージとボタンでポップアップを開く。大きさはLARGEになる
	/// </summary>
	public static GameObject showPopupL( ePOPUP_TYPE type, string title, string message ) {
		return showPopup( type, ePOPUP_SIZE.LARGE, title, message );
	}

	/// <summary>
	/// 指定されたメッセージとボタンでポップアップを開く。大きさはSCROLLになる
	/// </summary>
	public static GameObject showPopupLScroll( ePOPUP_TYPE type, string title, string message ) {
		return showPopup( type, ePOPUP_SIZE.SCROLL, title, message );
	}

	/// <summary>
	/// 指定されたメッセージとボタンでポップアップを開く。大きさはSCROLLになる
	/// </summary>
	public static GameObject showPopupLScrollOk( string key, string title, string message, PopupActionOk actionOk = null, PopupActionBack actionBack = null, string strOk = null ) {
		GameObject instance = showPopup( ePOPUP_TYPE.OK, ePOPUP_SIZE.SCROLL, title, message );
		if ( instance != null ) {
			csPopup script = instance.GetComponent<csPopup>();

			// Key, callbacks and button text are applied after Init; a null strOk leaves Start to
			// fill in the localized default.
			script.InitKey( key );
			script.InitAction( null, null, actionOk, actionBack );
			script.InitBtnStr(null, null, strOk);
		}
		return instance;
	}

	/// <summary>
	/// OKボタンのポップアップを表示する。
	/// key:コールバック時に渡すキー
	/// actionOk:OKボタンを押したときに呼ぶ関数を指定する
	/// 共に指定した場合、戻すキーはコールバック時に指定される
	/// </summary>
	public static GameObject showPopupOK( string key, string title, string message, PopupActionOk actionOk = null, string strOk = null ) {
		// Forwards with no back action, so closing from the background only fires actionOk.
		return showPopupOK( key, title, message, actionOk, null, strOk );
	}

	public static GameObject showPopupOK( string key, string title, string message, PopupActionOk actionOk, PopupActionBack actionBack, string strOk = null ) {
		GameObject instance = showPopup( ePOPUP_TYPE.OK, title, message );
		if ( instance != null ) {
			csPopup script = instance.GetComponent<csPopup>();

			script.InitKey( key );
			script.InitAction( null, null, actionOk, actionBack );
			script.InitBtnStr(null, null, strOk);
		}
		return instance;
	}

	public static GameObject showFitPopupOK( string key, string title, string message, PopupActionOk actionOk, string strOk = null ) {
		return showFitPopupOK( key, title, message, actionOk, null, strOk);
	}

	public static GameObject showFitPopupOK( string key, string title, string message, PopupActionOk actionOk, PopupActionBack actionBack, string strOk = null ) {
		GameObject instance = showFitPopup( ePOPUP_TYPE.OK, title, message );
		if ( instance != null ) {
			csPopup script = instance.GetComponent<csPopup>();

			script.InitKey( key );
			script.InitAction( null, null, actionOk, actionBack );
			script.InitBtnStr(null, null, strOk);
		}
		return instance;
	}
	/// <summary>
	/// YESNOボタンのポップアップを表示する。
	/// key:コールバック時に渡すキー
	/// actionYes:Yesボタンを押したときに呼ぶ関数を指定する
	/// actionNo:Noボタンを押したときに呼ぶ関数を指定する
	/// 共に指定した場合、戻すキーはコールバック時に指定される
	/// </summary>
	public static GameObject showPopupYESNO( string key, string title, string message, PopupActionYes actionYes, PopupActionNo actionNO = null, string strYes = null, string strNo = null ) {
		return showPopupYESNO( key, title, message, actionYes, actionNO, null, strYes, strNo );
	}

	public static GameObject showPopupYESNO( string key, string title, string message, PopupActionYes actionYes, PopupActionNo actionNO, PopupActionBack actionBack, string strYes = null, string strNo = null ) {
		// Unlike the OK variants, this passes actionYes and actionNO and leaves the OK event
		// empty.
		GameObject instance = showPopup( ePOPUP_TYPE.YESNO, title, message );
		if ( instance != null ) {
			csPopup script = instance.GetComponent<csPopup>();

			script.InitKey( key );
			script.InitAction( actionYes, actionNO, null, actionBack );
			script.InitBtnStr(strYes,strNo, null);
		}
		return instance;
	}

	public static GameObject showFitPopupYESNO( string key, string title, string message, PopupActionYes actionYes, PopupActionNo actionNO = null, string strYes = null, string strNo = null ) {
		return showFitPopupYESNO( key, title, message, actionYes, actionNO, null, strYes, strNo);
	}

	public static GameObject showFitPopupYESNO( string key, string title, string message, PopupActionYes actionYes, PopupActionNo actionNO, PopupActionBack actionBack, string strYes, string strNo ) {
		GameObject instance = showFitPopup( ePOPUP_TYPE.YESNO, title, message );
		if ( instance != null ) {
			csPopup script = instance.GetComponent<csPopup>();

			script.InitKey( key );
			script.InitAction( actionYes, actionNO, null, actionBack );
			script.InitBtnStr(strYes,strNo, null);
		}
		return instance;
	}

	//ポップアップのゲームオブジェクトを返す
	private static GameObject getPopup( ePOPUP_SIZE size ) {
		// Popups are parented under the object tagged MainRoot; without it nothing is created and
		// null propagates to every caller.
		GameObject parent = GameObject.FindWithTag( "MainRoot" );
		if ( parent == null ) {
			Debug.Log( "$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$" );
			return null;
		}

		if ( size == ePOPUP_SIZE.LARGE ) {
			return createInstanceL( parent );
		}
		else if ( size == ePOPUP_SIZE.SCROLL ) {
			return createInstanceLScroll( parent );
		}
		else {
			return createInstance( parent );
		}
	}

	//ForegroundのデフォルトDepthを取得
	public static int getForegroundDepth() {
		//オープンされているPANELを取得
		UIPanel[] act_panels = NGUITools.FindActive<UIPanel>();
		// Starts at 0, so with no active panels, or only panels of negative depth, the result is
		// 0; for panels of depth 3 and 10 it returns 10.
		int depthMax         = 0;
		foreach( UIPanel panel in act_panels ) {
			if( panel.depth > depthMax ) {
				depthMax = panel.depth;
			}
		}
		return depthMax;
	}

	private static GameObject createInstance( GameObject parent, string path ) {
		// Instantiation runs the new popup's Awake here, before the Z position, the panel depth
		// and Init below are applied.
		GameObject instance = NGUITools.AddChild( parent, Resources.Load(path) as GameObject );
		csAssistFunc.LocalTransformSetZ( instance.transform, posZ );

		UIPanel _panel = instance.GetComponent<UIPanel>();
		// Puts the popup one panel above the frontmost active panel: with a top depth of 10, the
		// popup panel gets 11.
		_panel.depth   = getForegroundDepth() + 1;

		csPopup script   = instance.GetComponent<csPopup>();
		script.popupPanel = _panel;

		return instance;
	}
	private static GameObject createInstance( GameObject parent ) {
		// Chooses the prefab folder by C.kPROJECT; any project not listed yields an empty path.
		string path = C.kPROJECT == C.PROJECT.THIEF ?
					 "Project/Thief/Prefabs/Common/Popup" : C.kPROJECT == C.PROJECT.MONEY ?
					 "Project/Money/Prefabs/Common/Popup" : C.kPROJECT == C.PROJECT.DETECT ?
					 "Project/Detect/Prefabs/Common/Popup" : C.kPROJECT == C.PROJECT.DETECT2 ?
		             "Project/Detect2/Prefabs/Common/Popup" : C.kPROJECT == C.PROJECT.SUMATORI ?
		             "Project/Sumatori/Prefabs/Common/Popup" :string.Empty;
		             
		return createInstance( parent , path);
	}
	private static GameObject createInstanceL( GameObject parent ) {
		string path = C.kPROJECT == C.PROJECT.THIEF ?
					 "Project/Thief/Prefabs/Common/PopupL" : C.kPROJECT == C.PROJECT.MONEY ?
					 "Project/Money/Prefabs/Common/PopupL" : C.kPROJECT == C.PROJECT.DETECT ?
					 "Project/Detect/Prefabs/Common/PopupL" :  C.kPROJECT == C.PROJECT.DETECT2 ?
		             "Project/Detect2/Prefabs/Common/PopupL" : C.kPROJECT == C.PROJECT.SUMATORI ?
		             "Project/Sumatori/Prefabs/Common/PopupL" : string.Empty;
		
		return createInstance( parent, path );
	}

	private static GameObject createInstanceLScroll( GameObject parent ) {
		string path = C.kPROJECT == C.PROJECT.THIEF ?
					 "Project/Thief/Prefabs/Common/PopupLScroll" : C.kPROJECT == C.PROJECT.MONEY ?
					 "Project/Money/Prefabs/Common/PopupLScroll" : C.kPROJECT == C.PROJECT.DETECT ?
					 "Project/Detect/Prefabs/Common/PopupLScroll" : C.kPROJECT == C.PROJECT.DETECT2 ?
		             "Project/Detect2/Prefabs/Common/PopupLScroll" : C.kPROJECT == C.PROJECT.SUMATORI ?
		             "Project/Sumatori/Prefabs/Common/PopupLScroll" : string.Empty;
		return createInstance( parent , path);
	}

	/// <summary>
	///初期化
	/// </summary>
	void Start() {

		// Start runs after the show method has applied InitBtnStr, so a custom label survives; a
		// null or empty label is looked up by key, and an exception from the lookup falls back to
		// English text.
		if(string.IsNullOrEmpty(_strNo)) {
			try{
				_strNo = csGameManager.GetLocalString("ER000005");				
			}
			catch(Exception){
				_strNo = "No";
			}
		}
		if(string.IsNullOrEmpty(_strOk)) {
			try{
				_strOk = csGameManager.GetLocalString("ER000003");
			}catch(Exception) {
				_strOk = "OK";
			}
		}
		if(string.IsNullOrEmpty(_strYes)) {
			try{
				_strYes = csGameManager.GetLocalString("ER000004");				
			}
			catch(Exception) {
				_strYes = "Yes";
			}
		}
		
		_btnNo.text = _strNo;
		_btnYes.text = _strYes;
		_btnOk.text = _strOk;

		// Runs before the fade so that the scroll panel depth and the grid layout are set on the
		// first frame.
		resetScrollPosition();

		// Adds the black overlay; because fadeInBlackContents is passed along, the overlay's tween
		// calls movedin when it finishes.
		addFadeBlackImg( gameObject, fadeInBlackContents, this );

		// Tutorials are checked only for a non-empty key, so popups shown through plain showPopup
		// (key "") skip this.
		if( !string.IsNullOrEmpty( _key ) ) {
			csTutorialManager.CheckTutorial( csTutorialMasterInfo.StartType.Popup, _key );
		}

		// URLセット
		UILabel lb_text   = this.lbMessage.GetComponent<UILabel>();
		csAdjustManager adj = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
		if( adj != null ) {
			// Reports the popup class name and the message text, or null when the label is
			// missing, if the adjust manager exists.
			adj.addEventAtDisplayName( this.GetType().ToString(), lb_text != null ? lb_text.text : null );
		}

		UIWidget w           = this.lbMessage.GetComponent<UIWidget>();
		// The colliders start at the labels' current size, and autoResizeBoxCollider keeps them in
		// step with later resizes, so OpenURLOnClick receives taps over the whole text.
		w.autoResizeBoxCollider = true;
		BoxCollider boxCo    = this.lbMessage.AddComponent<BoxCollider>();
		boxCo.size           = new Vector3( w.width, w.height, 1 );
		this.lbMessage.AddComponent<OpenURLOnClick>();

		w = this.lbMessageOnly.GetComponent<UIWidget>();
		w.autoResizeBoxCollider = true;
		boxCo = this.lbMessageOnly.AddComponent<BoxCollider>();
		boxCo.size = new Vector3( w.width, w.height, 1 );
		this.lbMessageOnly.AddComponent<OpenURLOnClick>();
	}

	public static void addFadeBlackImg( GameObject obj, bool fadeincontents, csPopup script ) {
		float initialOpacity = 0;
		string name = "fade";
		Type[] types  = new Type[]{typeof(UITexture), typeof(UIWidget)};
		

		// Named "fade" because startCloseAnimation2 finds this child by that name to fade it out;
		// a different name would leave the overlay in place during closing.
		GameObject go = new GameObject( name, types );
		go.layer            = obj.layer;
		go.transform.parent = obj.transform;

		UITexture tex = go.GetComponent<UITexture>();

		tex.mainTexture = Resources.Load( "Common/black" ) as Texture;

		// この大きさに意味はなく、画面全体が覆えればいい
		int dim = 999000;
		tex.height = dim;
		tex.width  = dim;

		// Negative depth keeps the overlay under the popup's own widgets.
		tex.depth = -10;
		tex.alpha = initialOpacity;

		// フェードの速度
		float duration         = 0.25f;
		float targetAlpha      = 0.3f;
		// Tweens the overlay from alpha 0 to 0.3 over 0.25 seconds, a partial dim rather than a
		// full black.
		TweenAlpha tweAlpha = TweenAlpha.Begin( go, duration, targetAlpha );

		if ( fadeincontents ) {
			// Chains the second fade stage, so fadestuff only begins appearing after the overlay
			// reaches 0.3.
			EventDelegate.Add( tweAlpha.onFinished, script.movedin );
		}
	}

	public void movedin() {
		float ourduration = 0.25f;
		// Fades fadestuff to full alpha over 0.25 seconds; background taps start closing the popup
		// only after this finishes.
		fadeBlackContents( 1, true, ourduration, ()=>{
			// 自分たちのコンテンツがフェードインしたら背景のコンテンツのタッチを可能に
			enableBackgroundButtons();
		} );
	}

	/// <summary>
	///黒背景フェイドインコールバック
	/// </summary>
	private delegate void MyDelegate();
	private void fadeBlackContents( float alphaTarget, bool animated, float duration = 0.25f, MyDelegate doAfter = null ) {
		// With no fadestuff, doAfter is not run either, so movedin then never enables background
		// closing.
		if( fadestuff == null ) {
			return;
		}

		if( animated ) {
			// Tweens from fadestuff's current alpha, which Awake set to 0, to alphaTarget.
			TweenAlpha tweAlpha = TweenAlpha.Begin( fadestuff, duration, alphaTarget );
			if( doAfter != null ) {
#pragma warning disable 219
				// 無駄のようだが…
				tweAlpha.AddOnFinished( () => {doAfter();} );
#pragma warning restore 219
			}
		}
		else {
			// The immediate path, used by Awake to hide fadestuff before the first frame draws.
			fadestuff.GetComponent<UIWidget>().alpha = alphaTarget;
			if( doAfter != null ) {
				doAfter();
			}
		}
	}

	private void InitKey( string key ) {
		this._key = key;
	}

	private void InitType( ePOPUP_TYPE type, ePOPUP_SIZE size, string key ) {
		this._type = type;
		this._size = size;
		this._key  = key;

		// All three buttons are hidden first, and only those matching the type are shown; an
		// unlisted type shows none, and imgBtnClose is changed only for OK_WITHOUT_CLOSE.
		this.imgbtnOk.SetActive( false );
		this.imgbtnNo.SetActive( false );
		this.imgbtnYes.SetActive( false );

		if( _type == ePOPUP_TYPE.OK ) {
			//OKボタン
			this.imgbtnOk.SetActive( true );
		}
		else if( _type == ePOPUP_TYPE.YESNO ) {
			//YesNoボタン
			this.imgbtnNo.SetActive( true );
			this.imgbtnYes.SetActive( true );
		}
		else if ( _type == ePOPUP_TYPE.OK_WITHOUT_CLOSE ) {
			this.imgbtnOk.SetActive( true );
			this.imgBtnClose.SetActive( false );
		}
	}

	/// <summary>
	/// 表示テキストの初期化
	/// </summary>
	private void Init( ePOPUP_TYPE type, ePOPUP_SIZE size, string key, string title, string message ) {
		this.InitType( type, size, key );

		//----- 表示テキスト初期化 -----
		bool useTitle = !string.IsNullOrEmpty( title );
		// An empty title hides the label and leaves its text untouched; refreshLabels then sets
		// the final visibility.
		lbTitle.SetActive( useTitle );
		if( useTitle ) {
			UILabel lb_title = lbTitle.GetComponent<UILabel>();
			lb_title.text    = title;
		}
		SetMessage( message );
	}

	private void InitBtnStr( string strYes, string strNo, string strOk ) {
		// Overwrites all three labels, nulls included; Start later replaces any null or empty
		// value with the default.
		this._strNo = strNo;
		this._strYes = strYes;
		this._strOk = strOk;
	}

	private void InitAction( PopupActionYes actionYes, PopupActionNo actionNO, PopupActionOk actionOk, PopupActionBack actionBack ) {
		if ( actionYes != null ) {
			// Uses +=, so calling this more than once adds more handlers to the same event.
			this.evActionYes += actionYes;
		}
		if ( actionNO != null ) {
			this.evActionNo += actionNO;
		}
		if ( actionOk != null ) {
			this.evActionOk += actionOk;
		}
		if ( actionBack != null ) {
			this.evActionBack += actionBack;
		}
	}

	private void OnDestory() {
		this.evActionYes = null;
		this.evActionNo = null;
		this.evActionOk = null;
		this.evActionBack = null;
	}

	public void SetMessage( string message ) {
		//文字列チェック
		lbMessage.SetActive( true );
		UILabel lb_text = lbMessage.GetComponent<UILabel>();
		if( !string.IsNullOrEmpty( message ) ) {
			// Turns each "@n" marker into a real line break before display.
			message = message.Replace( "@n", "\n" );
		}
		lb_text.text = message;
		refreshLabels();
	}

	void refreshLabels() {
		// Only the title label's current text is checked, and Init leaves it unchanged for an
		// empty title, so the prefab's own title text decides between the message-only layout and
		// the titled one.
		bool useMsgOnly = ( lbTitle.GetComponent<UILabel>().text.Length < 1 && lbMessageOnly != null );
		if ( useMsgOnly ) {
			lbMessageOnly.GetComponent<UILabel>().text = lbMessage.GetComponent<UILabel>().text;
		}
		if( lbMessageOnly != null ) {
			lbMessageOnly.SetActive( useMsgOnly );
		}

		lbMessage.SetActive( !useMsgOnly );
		lbTitle.SetActive( !useMsgOnly );
		
		// これで改行の後のぶら下がりが表示されるようになった
		UILabel lblMain = lbMessage.GetComponent<UILabel>();	// 必須
		int tmpwd = lblMain.width;
		int tmpht = lblMain.height;
		// MakePixelPerfect resizes the label to fit its text; restoring the width afterwards means
		// only the height follows the content.
		lblMain.MakePixelPerfect();
		lblMain.width = tmpwd;
	}

	//OK ボタン処理
	public void OnOk() {
		csAdjustManager adj = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
		if( adj != null ) {
			adj.addEventAtButtonTap( this.GetType().ToString(), csAdjustManager.EventTapName.ok );
		}

		// The callback runs before the popup is destroyed, so it can still read PopKey or other
		// popup state.
		if( evActionOk != null ) {
			evActionOk( _key );
		}
		// Every close path adds posOffset to the shared posZ, which affects where the next popup
		// is placed.
		rollbackPosZ();
		
		// DETECT2 plays the fade and slide-out before destroying; other projects destroy the popup
		// immediately.
		if(C.kPROJECT == C.PROJECT.DETECT2) {
			this.animationClose();
		}
		else {
			this.movedout();
		}
	}

	//Yes ボタン処理
	public void OnYes() {
		csAdjustManager adj = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
		if( adj != null ) {
			adj.addEventAtButtonTap( this.GetType().ToString(), csAdjustManager.EventTapName.yes );
		}

		// Yes and No mirror OnOk: they report the tap, invoke their own event with _key, and then
		// close the same way.
		if( evActionYes != null ) {
			evActionYes( _key );
		}
		rollbackPosZ();
		if(C.kPROJECT == C.PROJECT.DETECT2) {
			this.animationClose();
		}
		else {
			this.movedout();
		}
	}

	//No ボタン処理
	public void OnNo() {
		csAdjustManager adj = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
		if( adj != null ) {
			adj.addEventAtButtonTap( this.GetType().ToString(), csAdjustManager.EventTapName.no );
		}

		if( evActionNo != null ) {
			evActionNo( _key );
		}
		rollbackPosZ();
		if(C.kPROJECT == C.PROJECT.DETECT2) {
			this.animationClose();
		}
		else {
			this.movedout();
		}
	}

	/// <summary>
	///戻るボタン処理
	/// </summary>
	public void OnBack() {
		csAdjustManager adj = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
		if( adj != null ) {
			adj.addEventAtButtonTap( this.GetType().ToString(), csAdjustManager.EventTapName.close );
		}

		// Back uses the close tap name and its own event; background taps go through MasterOnClose
		// to OnOk or OnNo instead.
		if( evActionBack != null ) {
			evActionBack( _key );
		}
		rollbackPosZ();
		if(C.kPROJECT == C.PROJECT.DETECT2) {
			this.animationClose();
		}
		else {
			this.movedout();
		}
	}

	/// <summary>
	///ポップアップ位置の調整
	/// </summary>
	private void rollbackPosZ() {
		// Moves posZ toward the camera by 30 and clamps it at -660: from -630 the sum -600 is
		// clamped to -660, and from -690 it gives -660.
		posZ += posOffset;
		if( posZ > defaultPosZ ) {
			posZ = defaultPosZ;
		}
	}

	private void animationClose() {
		if ( fadeInBlackContents ) {
			// Runs as a coroutine so that the wait for fadestuff to vanish does not block the
			// frame.
			StartCoroutine( fadeBlackContentsWaitThenDoStartCloseAnimation2() );
		}
		else {
			startCloseAnimation2();	
		}
	}

	private System.Collections.IEnumerator fadeBlackContentsWaitThenDoStartCloseAnimation2() {
		float duration = 0.125f;
		// Fades fadestuff out in half the usual time, and the wait below uses the same 0.125
		// seconds, so the slide starts once it is hidden.
		fadeBlackContents( 0, true, duration );

		yield return new WaitForSeconds( duration );

		startCloseAnimation2();
	}

	private void startCloseAnimation2() {
		float duration = 0.25f;
		// The pink and black backgrounds slide off in opposite diagonal directions over the same
		// 0.25 seconds; the popup is destroyed when the black tween finishes.
		TweenPosition.Begin( this.backgroundPink, duration, new Vector3( 1136,640,0 ) );

		TweenPosition twePos = TweenPosition.Begin( this.backgroundBlack, duration, new Vector3( -1136,-640,0 ) );
		EventDelegate.Add( twePos.onFinished, movedout );

		Transform goFade = transform.FindChild( "fade" );
		if ( goFade != null ) {
			GameObject go = goFade.gameObject;
			float targetAlpha = 0;	// 完全に消す
			// Fades the overlay from addFadeBlackImg to zero alongside the slide, so the dim is
			// gone before destruction.
			TweenAlpha.Begin( go, duration, targetAlpha );
		}
	}

	public void movedout() {
		// Destroying the root removes the overlay and the fade children with it.
		GameObject.Destroy( ( UnityEngine.Object )this.gameObject );
	}


	//スクロールビューをリセット
	private void resetScrollPosition () {
		if ( scrollView == null ) {
			return;
		}

		UIPanel scrollViewPanel = scrollView.gameObject.GetComponent<UIPanel>();
		if (scrollViewPanel != null) {
			UIPanel ownPanel = this.gameObject.GetComponent<UIPanel>();
			// Places the scroll view panel one above the popup panel, so its clipped contents draw
			// over the popup body.
			scrollViewPanel.depth = ownPanel.depth + 1;
		}

		scrollView.ResetPosition ();				//スクロールビューの位置をリセット

		UIGrid grid  = scrollView.GetComponentInChildren<UIGrid>();
		if( grid != null ) {
			grid.Reposition();						//表示する項目の位置をリセット
			// Assigns the handler rather than adding it, so each reset replaces the previous one;
			// it turns the message label white after the grid lays out.
			grid.onReposition = ()=>{
				lbMessage.GetComponent<UILabel>().color = Color.white;
			};
		}
	}

	void enableBackgroundButtons() {
		// Each call adds another MasterOnClose handler to every listed object, and movedin makes
		// this call once per popup.
		foreach( GameObject go in _buttonsInBackgroundClose ) {
			UIEventListener.Get( go ).onClick += MasterOnClose;
		}
		resetScrollPosition();
	}

	protected virtual void MasterOnClose( GameObject go ) {
		Debug.Log( "MasterOnClose()" );
		// OK popups, OK_WITHOUT_CLOSE included, close through OnOk. Every other type closes
		// through OnNo and fires the No callback.
		if(_type == ePOPUP_TYPE.OK || _type == ePOPUP_TYPE.OK_WITHOUT_CLOSE) {
			this.OnOk();
		}
		else {
			this.OnNo();
		}
	}

#region handle fade being to the depth of background above or closer to the camera
	protected virtual void Awake() {
		TweenColor goDim = this.gameObject.AddComponent<TweenColor>();	// 本来不必要だが、なぜかEventDelegateを入れると必須になる
		if( fadeInBlackContents ) {
			// Hides fadestuff at once so that it stays invisible until movedin fades it in.
			fadeBlackContents( 0, false, duration: 0.25f );
		}

		// Created in Awake so that the list exists before movedin can call
		// enableBackgroundButtons.
		_buttonsInBackgroundClose = new List<GameObject>();

		GameObject goPanel = this.gameObject;
		_buttonsInBackgroundClose.Add( goPanel );
		goPanel.transform.parent = this.transform;

		// Sizes the popup's own BoxCollider to its widget so that taps on the background area hit
		// it; the prefab must already carry a BoxCollider.
		BoxCollider boxCo    = goPanel.GetComponent<BoxCollider>();
		UIWidget widgNeedful = this.GetComponent<UIWidget>();
		boxCo.size           = widgNeedful.localSize;

		goPanel.transform.parent = this.transform;

		if ( backgroundPink ) {
			// ピンク背景のすぐうしろに置く
			int pinkDepth = backgroundPink.GetComponent<UIWidget>().depth;

			// One depth below the pink background, so the pink layer and the contents above it
			// draw over this widget.
			widgNeedful.depth = pinkDepth - 1;
		}
	}
#endregion handle fade being at the depth of background above or closer to the camera

#endregion
}
