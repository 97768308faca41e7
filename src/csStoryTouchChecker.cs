/**
 * csStoryTouchChecker
 */
using UnityEngine;

/**
 * ストーリー：タッチチェッカー
 */
public class csStoryTouchChecker : MonoBehaviour {

	private const bool kSHOW_TOUCHARE = false;			// タッチ領域を表示するか

	/// <summary>
	/// Receives SendMessage calls using the two method names configured below.
	/// </summary>
	[SerializeField] private GameObject _noticeTarget;	// 送信先ゲームオブジェクト
	[SerializeField] private csStoryDraw _storyDraw;	// ストーリー描写スクリプト
	[SerializeField] private Camera _mainCam;			// メインカメラ
	[SerializeField] private BoxCollider _boxChar;		// キャラクタコライダーボックス
	[SerializeField] private BoxCollider _boxUpdateStory;	// ストーリー更新の為のコライダボックス
	[SerializeField] private string _messageUpdateToStory;	// ストーリー更新を送信する関数名称
	[SerializeField] private string _messageDoubts;			// 疑問アクションを送信する関数名称
	[SerializeField] private csStory _story;				// ストーリースクリプト

	private byte _isDoubtType;							// 疑問タイプ
	/// <summary>
	/// True from a qualifying press until release, timeout or reset.
	/// </summary>
	private bool _isMouseDown = false;					// マウスを押下したか(MOVE中)
	/// <summary>
	/// Moves from None to MoveOnBoxCollider while dragging, then to Doubt when the gesture
	/// qualifies; initDoubtsStatus returns it to None.
	/// </summary>
	private DoubtStatus _doubtMouseStatus = DoubtStatus.None;	// マウスステータス
	/// <summary>
	/// Side recorded at press time by checkDoubtsEtc; it is not cleared by initDoubtsStatus.
	/// </summary>
	private bool _isLeftOfStart = false;				// 疑問の最初が左からなのかどうか
	/// <summary>
	/// Time.time at the press, used for the 0.5-second gesture window.
	/// </summary>
	private float _touchStartTime = 0;					// タッチ開始時間
	/// <summary>
	/// Click tolerance in NGUI local units, compared as a squared distance.
	/// </summary>
	[SerializeField] private float _touchR = 30f;		// 押下可能な半径
	/// <summary>
	/// Vector2.zero means "no press recorded", so a press stored at exactly (0,0) is treated as
	/// none.
	/// </summary>
	private Vector2 _touchMousePoint = Vector2.zero;	// スクリーンタッチポイント
	private Vector3 _touchDoubtStartPoint = Vector3.zero;	// 疑問タッチスタートポイント

	/**
	 * ドウツステータス
	 */
	private enum DoubtStatus : int
	{
		None = 0,
		Start,
		MoveOnBoxCollider,
		EscapeBoxCollider,
		Doubt		// 疑問を投げた時
	}

	// Use this for initialization
	void Start () 
	{
		// Falls back to the camera tagged "MainCamera".
		if(_mainCam == null)
		{
			// カメラの初期化
			_mainCam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		}
		
		// ストーリースクリプトが未設定なら送信先から取得する
		if (_story == null)
		{
			// Requires _noticeTarget to be assigned whenever _story is not.
			_story = _noticeTarget.GetComponent<csStory>();
		}
	}
	
	/**
	 * 毎フレーム時に呼ばれる
	 */
	void Update () 
	{
		// ストーリー更新チェック
		checkUpdateToStory();
	}

	/**
	 * ストーリーを更新するかどうかのチェック
	 */
	private bool checkUpdateToStory()
	{	
		// 遅延時間経過前、もしくはラベル非表示モード中は更新しない
		if( _story != null )
		{
			// While the delay has not passed or labels are hidden, nothing is processed and any
			// stored press point is kept.
			if( _story.isPassedDelayTime == false || _story.StoryAni.isDontShowLabelMode( null ) == true )
			{
				return false;
			}//if
		}//if
		
		// A release is handled before any new point is recorded, so it uses a point stored on an
		// earlier frame. The point is cleared on release whether or not it counted as a click.
		if(_touchMousePoint.Equals(Vector2.zero) == false && Input.GetMouseButtonUp(0))
		{
			// mouse up
			Vector3 mouseup_point = csAssistFunc.ConvertMouseToNGUILocalPosition(_mainCam);
			
			// 押下位置から半径内で離していればクリックとみなす
			float distanceX = mouseup_point.x - _touchMousePoint.x;
			float distanceY = mouseup_point.y - _touchMousePoint.y;
			float distance = distanceX * distanceX + distanceY * distanceY;
			// With a radius of 30: press at (100,50) and release at (120,65) give 400+225=625 <
			// 900, so it counts as a click; a release at (130,50) gives 900, which does not.
			if( distance < _touchR * _touchR )
			{
				// メッセージ送信
				_noticeTarget.SendMessage(_messageUpdateToStory);
				
				// クリックポイントを初期化
				_touchMousePoint = Vector2.zero;
				
				// ストーリーを更新したのでけっかを返す
				return true;
			}
			
			// クリックポイントを初期化
			_touchMousePoint = Vector2.zero;
		}
		
		// 更新用のタッチが有効であれば、ポイントを取得する
		if(_boxUpdateStory.enabled && (csTouchManager.checkHitCheckAtFrontCollider(_boxUpdateStory)))
		{
			// Overwritten on each call where the front-collider hit check succeeds.
			_touchMousePoint = csAssistFunc.ConvertMouseToNGUILocalPosition(_mainCam);
		}
		
		return false;
	}

	/**
	 * 疑問のマウス位置を判定する
	 * @return true の場合は、左側 false の場合は〜右側
	 */
	private bool checkDoubtsTouchPos()
	{
		Vector3 mouse_point = csAssistFunc.ConvertMouseToNGUI(_mainCam);
		// Compares the converted mouse x with the collider's world x; true only if the mouse is
		// strictly left of it.
		return mouse_point.x < _boxChar.transform.position.x ? true : false;
	}
	
	/***
	 * 疑問のタッチが円の中に入っているか
	 */
	private bool checkDoubtsIsInCircle()
	{
		GameObject hit_obj = _boxChar.gameObject;
		
		// The widget width is used as the radius.
		float radius = (hit_obj.GetComponent<UIWidget>()).width;
		
		Vector2 mouseVec = csAssistFunc.ConvertMouseToNGUILocalPosition(_mainCam);
		Vector3 vec = new Vector3(mouseVec.x, mouseVec.y);
	
		// 画面の向きとサイズに合わせて座標を変換する
		vec = this.convertForResizedOrientObj(vec);
		
		mouseVec.x = vec.x;
		mouseVec.y = vec.y;
		
		Vector3 pos = hit_obj.transform.localPosition;
		float distance_between_x = (mouseVec.x - pos.x) * (mouseVec.x - pos.x);
		float distance_between_y = (mouseVec.y - pos.y) * (mouseVec.y - pos.y);
		float distance_between = distance_between_x + distance_between_y;
		// The edge is inclusive: a distance exactly equal to the radius counts as inside.
		return ( distance_between <= radius * radius );	// 距離自体が半径以下かどうか
	}
	
	/**
	 * 疑問の状態を初期化する
	 */
	private void initDoubtsStatus()
	{
		_isMouseDown = false;
		_doubtMouseStatus = DoubtStatus.None;
		_touchStartTime = 0;
	}

	/**
	 * ドウツが反応するかどうかのチェック
	 */
	private bool checkDoubts()
	{
		// Starts a gesture only on a fresh press that hits the character collider and lies within
		// the circle.
		if(_isMouseDown == false && Input.GetMouseButtonDown(0) && csTouchManager.checkHitCheckAtCollider(_boxChar) && this.checkDoubtsIsInCircle())
		{
			// mouse down for move on box collider
			_isMouseDown = true;
			_touchStartTime = Time.time;
		}
		else if(_isMouseDown)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// 指、タップを離した
				this.initDoubtsStatus();
			}
			else if(csTouchManager.checkMoveAtCollider(_boxChar))			// マウス移動をしているか
			{
				_doubtMouseStatus = DoubtStatus.MoveOnBoxCollider;		//マウスを押下している状態から移動して、キャラクタコライダーから逸脱していない状態
			}
			else if(_doubtMouseStatus == DoubtStatus.MoveOnBoxCollider	// 移動後にコライダから外れたかチェック
					&& csTouchManager.checkHitCheckAtCollider(_boxChar) == false)
			{
				// Equivalent to less than 0.5 s since the press. Pressed at 10.0 and leaving at
				// 10.4 gives 9.9 < 10, so the doubt is sent; leaving at 10.6 times out and resets.
				if(Time.time - 0.5f < _touchStartTime)
				{
					// 押下が有効であることがわかったので、疑問判定に入る
					_doubtMouseStatus = DoubtStatus.Doubt;
					
					// 疑問を送信する
					_noticeTarget.SendMessage(_messageDoubts);

					// 疑問を送ったら処理から抜ける
					return true;
				}
				else
				{
					// 時間切れ
					this.initDoubtsStatus();
				}
			}
		}
		return false;
	}

	/**
	 * ドウツ(移動のみ)が反応するかどうかのチェック
	 */
	private bool checkDoubtsMoveOnly()
	{
		if(_isMouseDown == false && Input.GetMouseButtonDown(0))
		{
			// mouse down for move on box collider
			_isMouseDown = true;
			
			// Same conversion as checkDoubtsTouchPos. Moving the collider under the press lets the
			// rest of the gesture follow the same path as checkDoubts.
			Vector2 mouse_point = csAssistFunc.ConvertMouseToNGUI(_mainCam);
			_touchStartTime = Time.time;
			
			// マウスの位置にキャラクタコライダーを移動する
			Vector3 pos = _boxChar.transform.position;
			pos.x = mouse_point.x;
			pos.y = mouse_point.y;
			_boxChar.transform.position = pos;
		}
		else if(_isMouseDown)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// 指、タップを離した
				this.initDoubtsStatus();
			}
			else if(csTouchManager.checkMoveAtCollider(_boxChar))			// マウス移動をしているか
			{
				_doubtMouseStatus = DoubtStatus.MoveOnBoxCollider;		//マウスを押下している状態から移動して、キャラクタコライダーから逸脱していない状態
			}
			else if(_doubtMouseStatus == DoubtStatus.MoveOnBoxCollider	// 移動後にコライダから外れたかチェック
					&& csTouchManager.checkHitCheckAtCollider(_boxChar) == false)
			{
				if(Time.time - 0.5f < _touchStartTime)
				{
					// 押下が有効であることがわかったので、疑問判定に入る
					_doubtMouseStatus = DoubtStatus.Doubt;
					
					// 疑問を送信する
					_noticeTarget.SendMessage(_messageDoubts);

					// 疑問を送ったら処理から抜ける
					return true;
				}
				else
				{
					// 時間切れ
					this.initDoubtsStatus();
				}
			}
		}
		return false;
	}

	/**
	 * ドウツ(キャラクタ外から)が反応するかどうかのチェック
	 */
	private bool checkDoubtsEtc()
	{
		// Starts only on a press that misses the character collider, and records which side of it
		// the press was on.
		if(_isMouseDown == false && Input.GetMouseButtonDown(0) && csTouchManager.checkHitCheckAtCollider(_boxChar) == false)
		{
			// mouse down for move on box collider
			_isMouseDown = true;
			_isLeftOfStart = checkDoubtsTouchPos();
			_touchStartTime = Time.time;
		}
		else if(_isMouseDown)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// 指、タップを離した
				this.initDoubtsStatus();
			}
			else if(csTouchManager.checkMoveAtCollider(_boxChar))			// マウス移動をしているか
			{
				_doubtMouseStatus = DoubtStatus.MoveOnBoxCollider;		//マウスを押下している状態から移動して、キャラクタコライダーから逸脱していない状態
			}
			else if(_doubtMouseStatus == DoubtStatus.MoveOnBoxCollider)	// 過去にコライダ上を移動しているかチェック
			{
				// 開始時と反対側に抜けているか
				if(_isLeftOfStart != checkDoubtsTouchPos())
				{
					// 0.5秒以内であれば、疑問判定に入る
					if(Time.time - 0.5f < _touchStartTime)
					{
						// Sets status to Doubt, which stops this branch from matching again until
						// the next reset. The method still returns false.
						_doubtMouseStatus = DoubtStatus.Doubt;
						
						// 疑問を送信する
						_noticeTarget.SendMessage(_messageDoubts);
					}
					else
					{
						// 時間切れ
						this.initDoubtsStatus();
					}
				}
				else
				{
					this.initDoubtsStatus();
				}
			}
		}
		return false;
	}

	/**
	 * 画像の種類によって、コライダを設定する
	 */
	private void updateImgBoxPosition()
	{
		// 現在の画像オブジェクト名称
		string img_id = _storyDraw.StoryRow.CurrentImgObjName();	// ex: asset_0001_001
		
		// Moves the character collider onto the first talking character whose GameObject name
		// equals the current image name, keeping z.
		bool isFoundObject = false;
		if( img_id != null )
		{
			foreach( csTalkChar obj in _storyDraw.TalkChars )
			{
				if( obj.gameObject.name.Equals( img_id ) == false )
				{
					continue;
				}
				
				// 名称が見つかったのでキャラクタの座標をコライダーに移す
				Vector3 pos = _boxChar.transform.position;
				pos.x = obj.transform.position.x;
				pos.y = obj.transform.position.y;
				_boxChar.transform.position = pos;
				
				isFoundObject = true;
				
				// キャラがみつかったら、抜ける
				break;
			}
		}
		
		// 見つからなかった場合は原点に戻す
		if(isFoundObject == false)
		{
			Vector3 pos = _boxChar.transform.position;
			// When there is no match or no image name, x and y are zeroed and z is kept.
			pos.x = pos.y = 0;
			_boxChar.transform.position = pos;
		}
	}

	/**
	 * カメラの相対時の位置を変換する
	 */
	private Vector3 convertForResizedOrientObj(Vector3 vec3)
	{
		// In landscape without narrow view the vector is returned unchanged.
		if(!csOrientChekcer.IsPortrait)
		{
			// 横
			if(csOrientChekcer.isNarrowView())
			{
				// Divides by 2 - orthographicSize; for example a size of 0.8 divides by 1.2.
				float calc_num = 1.0f - (_mainCam.orthographicSize - 1f);
				vec3 /= calc_num;
			}
			
		}
		else
		{
			// 縦
			if(csOrientChekcer.isNarrowView())
			{
				// Portrait narrow view multiplies by orthographicSize; other portrait views divide
				// by csOrientObj.currentScale.
				vec3 *= _mainCam.orthographicSize;
			}
			else
			{
				vec3 /= csOrientObj.currentScale;
			}
		}
		
		return vec3;
		
	}
}
