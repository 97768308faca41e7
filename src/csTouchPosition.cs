/*
 * Converts the first touch into coordinates relative to this object and raises the down, move or
 * up event with that position. TouchPosition is updated only on frames where one of those events
 * applies, and at most one event fires per frame.
 */
using UnityEngine;

public class csTouchPosition : MonoBehaviour
{

	//==============================
	//	プロパティ
	//==============================
	private Vector2 _touchPosition = Vector2.zero;
	public Vector2 TouchPosition
	{
		get{ return _touchPosition; }
	}

	//==============================
	//	定義
	//==============================
	public delegate void TouchPositionAction(Vector2 position);

	//==============================
	//	イベント
	//==============================
	public event TouchPositionAction evTouchDown;
	public event TouchPositionAction evTouchMove;
	public event TouchPositionAction evTouchUp;


	void OnDestroy()
	{
		evTouchUp = null;
		evTouchMove = null;
		evTouchDown = null;
	}

	void Update ()
	{

		Vector3 touchPosition = Vector3.zero;
		bool isTouchDown = false;
		bool isTouching = false;
		bool isTouchUpOrCancel = false;

		if(Input.touches.Length > 0) // あるならば
		{	
			// 最初の1本目用の情報を受け取る
			Touch touch = Input.touches[0];
			
			touchPosition = touch.position;
			
			// A Stationary touch sets none of the flags, so no event fires and TouchPosition keeps
			// its previous value.
			if(touch.phase == TouchPhase.Began)
			{
				isTouchDown = true;
			}
			else if(touch.phase == TouchPhase.Moved)
			{
				isTouching = true;
			}
			
			if(touch.phase == TouchPhase.Ended ||
			   touch.phase == TouchPhase.Canceled)
			{
				isTouchUpOrCancel = true;
			}
		}

		if(isTouchDown ||
		   isTouching ||
		   isTouchUpOrCancel)
		{
			// ワールド座標からローカル座標に直す
			touchPosition = Camera.main.ScreenToWorldPoint( touchPosition );
			// Subtracting this object's world position makes the result relative to it before the
			// screen-height scaling.
			touchPosition -= gameObject.transform.position;
			
			_touchPosition = new Vector2( touchPosition.x * (C.kSC_HEIGHT * 0.5f), touchPosition.y * (C.kSC_HEIGHT * 0.5f) );


			// The branches are exclusive, so Began raises only evTouchDown even though the
			// position is also new.
			if(isTouchDown)
			{
				if(evTouchDown != null)
				{
					evTouchDown(_touchPosition);
				}
			}
			else if(isTouching)
			{
				if(evTouchMove != null)
				{
					evTouchMove(_touchPosition);
				}
			}
			else if(isTouchUpOrCancel)
			{
				if(evTouchUp != null)
				{
					evTouchUp(_touchPosition);
				}
			}
		}
	}
}
