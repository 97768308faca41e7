/**
 * csStaffRollPage
 */
using UnityEngine;

public class csStaffRollPage : csFullSCComponentBase {

	// 公開メソッド
	/** アクションデリゲート型"エンドロール"の終了 */
	public delegate void ActionFinishStaffRoll(csStaffRollPage staffRollPage);
	/** アクション"エンドロール"の終了 */
	public event ActionFinishStaffRoll evActionFinishStaffRoll;

	// エディタからアクセスしている変数
	[SerializeField] private float _speed = 1f;			// 速度
	/// <summary>
	/// When true, Start begins playback right after setup; otherwise Play must be called.
	/// </summary>
	[SerializeField] private bool _autoPlay = true;		// 自動再生フラグ

	// フィールドビューで表示されている変数
	[SerializeField] UIPanel _panel;					// パネル
	[SerializeField] GameObject _objButton;				// 再生ボタンのゲームオブジェクト 
	[SerializeField] GameObject _objLabel;				// ラベルのゲームオブジェクト
	[SerializeField] GameObject _objSlider;				// スライダーのゲームオブジェクト
	[SerializeField] GameObject _objSkipButton;			// スキップボタンのゲームオブジェクト
	[SerializeField] UILabel _labelSpeed;				// 速度ラベル
	[SerializeField] UILabel _labelFrame;				// フレームラベル
	[SerializeField] UISlider _sliderSpeed;				// 速度を変動させるスライダー
	[SerializeField] csStaffRollObjectController _objectController;		// オブジェクトコントローラー
	/// <summary>
	/// Advances by _speed times the elapsed seconds, so at speed 1 it counts seconds.
	/// </summary>
	[SerializeField] float _frameCnt = 0.0f;			// フレームカウンター
	[SerializeField] bool _playing = false;				// 再生フラグ


	//================================================================================
	// プロパティ関係
	//================================================================================
	/** パネル */
	public UIPanel Panel
	{
		get{return this._panel;}
	}

	/** オブジェクトコントローラー */
	public csStaffRollObjectController ObjectController
	{
		get{return this._objectController;}
	}

	/** フレームカウンター 取得 */
	public float FrameCnt 
	{
		get{return this._frameCnt;}
	}//function

	/** 速度 取得 */
	public float Speed 
	{
		get{return this._speed;}
	}//function

	/** 再生フラグ 取得 */
	public bool IsPlaying 
	{
		get{return this._playing;}
	}//function

	/** 自動再生フラグ 取得 */
	public bool IsAutoPlay
	{
		get{return this._autoPlay;}
	}


	//================================================================================
	// 公開メソッド
	//================================================================================
	/** 
	 * ページを開く
	 * 実際は staffRollPage.prefab のインスタンス生成を経由する
	 * @return ページ
	 */
	public static csStaffRollPage showStaffRoll() 
	{	
		// ページ管理を生成
		GameObject mainRootObj = GameObject.FindWithTag("MainRoot");
		string path = C.STR_PATH_PREFABS_PROJECT+"/StaffRoll/StaffRollPage";
		// Instantiates the prefab as a child of the object tagged "MainRoot".
		GameObject staffRollPageObj = NGUITools.AddChild (
			mainRootObj,
			Resources.Load(path) as GameObject );

		csStaffRollPage staffRollPage = null;
		
		// When instantiation succeeds, the panel depth is placed one above the current foreground
		// depth so the page draws on top.
		if( staffRollPageObj != null ) 
		{
			// ページクラス取得
			staffRollPage = staffRollPageObj.GetComponent<csStaffRollPage>();

			// パネル深度を最大に
			staffRollPage.Panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}

		return staffRollPage;
	}//method

	/** 開始時の処理 */
	private void Start() 
	{
		// ラベルの表示有無設定
		this._objLabel.SetActive(C.isDEVELOP_MODE);
		
		// スライダーの表示有無設定
		this._objSlider.SetActive(C.isDEVELOP_MODE);
		
		const string kKEY_PREFABS_NAME = "kuserkeystaffroll";
		string s_STAFFROLL = csAssistFunc.EncriptString(kKEY_PREFABS_NAME);
		// The PlayerPrefs key is checked before it is set, so isNoneKey is true only on the first
		// viewing.
		bool isNoneKey = !PlayerPrefs.HasKey(s_STAFFROLL);
		PlayerPrefs.SetInt(s_STAFFROLL, 1);
		
		// スキップボタンの表示設定(一度見ていればスキップ可能)
		if(_objSkipButton != null)
		{
			// The skip button appears only from the second viewing on. The controller is
			// initialised next, before SetFrame(0), because SetFrame immediately calls the
			// controller's UpdateFrame.
			_objSkipButton.SetActive(!isNoneKey);
		}
		
		// オブジェクトコントローラーを初期化
		_objectController.InitLabelList(GM.StrMgr.StaffRoll.Dic);
		
		// フレームを 0 に設定
		SetFrame(0.0f);
		
		// 自動で再生する
		if(IsAutoPlay)
		{
			// With auto play off, _playing stays false until Play is called.
			this._playing = true;
		}
	}
	private void OnDestroy()
	{
		// Drops every subscriber when the page is destroyed.
		evActionFinishStaffRoll = null;
	}

	/**
	 * フレーム更新
	 * フレームに関しては、スライダー操作を優先的に反映させる
	 */
	private void Update() 
	{
		// Holding any key or the left mouse button forces speed 3 for that frame.
		bool isSkip = Input.anyKey || Input.GetMouseButton(0);

		if(isSkip)
		{
			// Otherwise the slider value is re-applied every frame, so the slider overrides any
			// other speed change.
			_speed = 3f;
		}
		else
		{
			// スピードを変更する
			OnSpeedChanged(_sliderSpeed.value);
		}
		
		_labelSpeed.text = _speed.ToString ("0.0") + "x";
		_labelFrame.text = _frameCnt.ToString ("0.0");
		
		if(IsPlaying)
		{
			// フレーム更新
			(_frameCnt) += _speed * Time.deltaTime;
			
			// 負にはさせない
			if( _frameCnt < 0f )
			{
				// Clamped at 0 for reverse play. There is no upper clamp: the controller's return
				// value detects the end.
				_frameCnt = 0f;
			}//if
			
			// 上限については、updateFrame(...)で行う(終了判定があるため)
		}//if
		
		// 本体フレーム更新
		UpdateFrame();
	}//method


	/** フレーム更新 */
	private void UpdateFrame()
	{
		// コントローラー更新
		bool isFinish = _objectController.UpdateFrame(_frameCnt, _speed);
		
		// スタッフロール終了判定
		if(isFinish)
		{
			// アクション"エンドロール"の終了
			if (evActionFinishStaffRoll != null)
			{
				// The event fires only once, because it is nulled right after invocation.
				evActionFinishStaffRoll(this);
				evActionFinishStaffRoll = null;
			}//if
		}//if
	}//method

	/** 
	 * 速度変更
	 * @param val 値
	 */
	public void OnSpeedChanged(float val)
	{
		// Speed = (val - 0.3) * 5. Slider 0.5 gives 1.0, 0 gives -1.5 (reverse play) and 1 gives
		// 3.5.
		val -= 0.3f;
		val *= 10f;
		val *= 0.5f;
		_speed = val;
	}

	/** ポーズ */
	public void Pause()
	{
		this._playing = false;
	}//method


	/** 再生 */
	public void Play()
	{
		this._playing = true;
	}//method


	/** フレーム指定 */
	public void SetFrame(float f)
	{
		// Refreshes the objects immediately, without waiting for the next Update; UpdateFrame runs
		// even while paused.
		this._frameCnt = f;
		
		// 本体フレーム更新
		UpdateFrame();
	}//method

	/** 
	 * スキップボタンをタップしてスキップ
	 */
	public void OnSkip()
	{
		csMoveSceneAnimation.FadeOutLateAlpha(delegate(csMoveSceneAnimation anim)
		{
			_objButton.SetActive(false);
			_objLabel.SetActive(false);
			_objSlider.SetActive(false);
			// Jumps straight to the last frame. Because the end check is strict, the finish event
			// fires on a later Update once playback moves the counter past it.
			_frameCnt = _objectController.LastFrame;
			
			// アニメーションの削除はここで行う
			if (anim != null)
			{
				// The fade animation is removed here, inside its own callback.
				anim.Remove();
			}
        });
	}
};//class
