/*
 * Moves this object toward the first touch while that touch lies inside touchArea, and otherwise
 * eases it back to a base position. Each frame the code picks a target and an easing factor,
 * raises one of the two events, and lerps localPosition toward the target.
 */
using UnityEngine;

public class csTouchFollow : MonoBehaviour
{
	private Vector2 _touchDownPos;
	private Vector2 _startPos;
	
	public bool touchEnable = true;

	public bool isUpdateBasePosition;

	/// <summary>
	/// The rectangle is in the same scaled local units as _touchDownPos; touches outside it don't
	/// pull the object.
	/// </summary>
	public Rect touchArea;

	private Vector2 _basePos;
	public Vector2 BasePos
	{
		get{ return _basePos; }
		set{ _basePos = value; }
	}

	public delegate void TouchFollowAction(Vector2 position);
	
	public event TouchFollowAction evTouchFollowInRect;
	public event TouchFollowAction evTouchFollowTouchUp;
	
	void Start()
	{
		_startPos = _basePos = gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 touchPosition = Vector3.zero;
		bool isTouching = false;
		bool isTouchUpOrCancel = false;
		
		if(Input.touches.Length > 0) // あるならば
		{	
			Touch touch = Input.touches[0];
			touchPosition = touch.position;
			
			if(touch.phase == TouchPhase.Ended ||
			   touch.phase == TouchPhase.Canceled)
			{
				isTouchUpOrCancel = true;
			}
			else
			{
				isTouching = true;
			}
		}
		
		Vector2 target = _basePos;
		// This is the per-frame lerp factor: 0.10 covers a tenth of the remaining distance each
		// frame when returning, and 0.16 applies while following a touch.
		float speed = 0.10f;
		
		if(isTouching && touchEnable)
		{
			// タッチの処理
			
			touchPosition = Camera.main.ScreenToWorldPoint( touchPosition );
			// Converts screen to world, then scales by half of C.kSC_HEIGHT, the same conversion
			// csTouchItemManager.TouchState uses for local positions.
			_touchDownPos = new Vector2( touchPosition.x * (C.kSC_HEIGHT * 0.5f), touchPosition.y * (C.kSC_HEIGHT * 0.5f) );
			
			if(isUpdateBasePosition){
				// With isUpdateBasePosition set, the object jumps to the touch, and that point
				// becomes the rest position it returns to afterwards.
				_basePos = _touchDownPos;
				gameObject.transform.localPosition = _touchDownPos;
			}
			
			bool isTouchFollowRect = touchArea.Contains(_touchDownPos);
			if(isTouchFollowRect)
			{
				target = _touchDownPos;
				speed = 0.16f;
				
				// イベント呼出
				if(evTouchFollowInRect != null) {
					evTouchFollowInRect(target);
				}
			}
			else
			{
				if(evTouchFollowTouchUp != null) {
					evTouchFollowTouchUp(target);
				}
			}
		}
		else
		{
			// Raised with the base position on every frame that has no active touch or has
			// following disabled, not just once per release.
			if(evTouchFollowTouchUp != null)
			{
				evTouchFollowTouchUp(target);
			}

		}
		
		// localPositionを更新する
		gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, target, speed);
	}
	
	private void OnDestroy(){
		evTouchFollowInRect = null;
		evTouchFollowTouchUp = null;
	}

	public void ResetBasePosition()
	{
		// Returns to the position recorded in Start and snaps the object there without easing.
		_basePos = _startPos;
		gameObject.transform.localPosition = _basePos;
	}
}
