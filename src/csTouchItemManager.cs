/*
 * Reads the first touch each frame and wraps its phase, screen position and drag flag in a
 * TouchState. It passes that state to the overridable UpdateTouchState, which does nothing here.
 * Subclasses such as csTouchEffect react to touch-down, drag and release through the state's
 * flags.
 */
using UnityEngine;

public class csTouchItemManager : MonoBehaviour {

	public class TouchState
	{
		public TouchState(bool isDragging, Vector3 cursorPosition, TouchPhase phase)
		{
			IsDragging = isDragging;
			CursorPosition = cursorPosition;
			Phase = phase;
		}
		
		public Vector3 CursorPosition { get; private set; }
		
		public TouchPhase Phase { get; private set; }
		
		public bool IsTouchUp
		{
			get { return Phase == TouchPhase.Ended || Phase == TouchPhase.Canceled; }
		}
		
		public bool IsTouchDown
		{
			get { return Phase == TouchPhase.Began; }
		}
		
		public bool IsDragging { get; private set; }
		
		public Vector3 ToWorldCursorPosition()
		{
			return Camera.main.ScreenToWorldPoint( CursorPosition );
		}
		
		public Vector2 ToLocalCursorPosition()
		{
			// ワールド座標からローカル座標を求める
			Vector3 touchWorldPos = ToWorldCursorPosition();
			// World coordinates are scaled by half of C.kSC_HEIGHT, so a world x of 1 becomes half
			// the screen-height constant in local units.
			Vector2 touchLocalPosition = new Vector2( touchWorldPos.x * (C.kSC_HEIGHT * 0.5f), touchWorldPos.y * (C.kSC_HEIGHT * 0.5f) );
			return touchLocalPosition;
		}
	}
	
	
	void Update ()
	{
		UpdateTouchState(GetTouchState());
	}
	
	protected virtual void UpdateTouchState(TouchState touchState)
	{
		// Noting To Do...
	}

	private TouchState GetTouchState()
	{
		if (Input.touches.Length > 0) // あるならば
		{	
			// 最初の1本目用の情報を受け取る
			Touch touch = Input.touches[0];

			// ドラッグかどうか
			bool isDragging = touch.phase == TouchPhase.Moved;
			
			return new TouchState(isDragging, touch.position, touch.phase);
		}
		else
		{
			// With no touch, the phase is Stationary and the position zero, so IsTouchDown,
			// IsTouchUp and IsDragging are all false and subclasses do nothing.
			return new TouchState(false, Vector3.zero, TouchPhase.Stationary);
		}
	}
}
