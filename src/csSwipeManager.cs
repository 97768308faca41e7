using UnityEngine;

/// <summary>
/// Handles one-finger touches. Moving at least swipeRadius within swipeFixedTime fires one swipe.
/// Holding longer fires evDragDown every frame, and releasing fires evDragUp.
/// </summary>
public class csSwipeManager : MonoBehaviour 
{
	#region Define

	public delegate void OnDrag();
	public delegate void OnSwipe();

	private float touchBeganTime;
	private Vector2 swipeBeganPosition, swipeMovedPosition;
	private bool isSwiped;
	private bool isTouchDown;

	public float swipeFixedTime = 0.2f;
	public float swipeRadius = 25f;

	#endregion
	#region Common values

	public event OnDrag evDragDown;
	public event OnDrag evDragUp;

	public event OnSwipe evSwipeRight;
	public event OnSwipe evSwipeUp;
	public event OnSwipe evSwipeLeft;
	public event OnSwipe evSwipeDown;

	#endregion

	#region Unity function

	private void OnDestroy () {
		evDragDown = null;
		evDragUp = null;
		evSwipeLeft = null;
		evSwipeUp = null;
		evSwipeRight = null;
		evSwipeDown = null;
	}

	private void Update () {
		// Error用のフラグ
		bool isError = false;
		
		if (Input.touchCount == 1) {
			var touch = Input.touches [0];

			// Touch Phase:Began
			if (touch.phase == TouchPhase.Began) {
				isTouchDown = true;
				touchBeganTime = Time.time;

				// Set begin position
				swipeBeganPosition = Input.mousePosition;
				swipeMovedPosition = Input.mousePosition;
			}

			if (touch.phase == TouchPhase.Moved) {
				isTouchDown = true;
				// Set moved position
				swipeMovedPosition = Input.mousePosition;
			}
		} else {
			// Error Case
			swipeBeganPosition = Vector2.zero;
			swipeMovedPosition = Vector2.zero;
			isSwiped = false;

			// isError is true only on the first frame after a held touch ends, so evDragUp fires
			// once per release.
			isError = isTouchDown;
			isTouchDown = false;
		}

		// After a swipe, no swipe or drag events fire until the touch count leaves one, which
		// resets isSwiped.
		if (!isSwiped) {

            float now = Time.time;

			// Was true after the long period of time?
			float fixedTime = now - touchBeganTime;
			if (swipeFixedTime < fixedTime) {
				if (isTouchDown) {
					// Call Drag function at touching.
					if (evDragDown != null) evDragDown ();
				}
				else {
					// Call Drag up function when the touch was released.
					if (isError && evDragUp != null) evDragUp ();
				}

			} else {
				
				// With no touch, both positions are zero and the distance is 0, so no swipe fires.
				var distance = Vector2.Distance (swipeBeganPosition, swipeMovedPosition);

				// Was true after the distance of the movement
                if (swipeRadius <= distance) {
					var dx = swipeMovedPosition.x - swipeBeganPosition.x;
					var dy = swipeMovedPosition.y - swipeBeganPosition.y;

					// Atan2 returns -π..π, and the shift gives 0..360 degrees. For example, dx 0
					// and dy 30 gives 90, which is Up. Right covers 315 to 360 and 0 to 45.
					var rad = Mathf.Atan2 (dy, dx);
					if (0 > rad) {
						rad += 2.0f * Mathf.PI;
					}
					var angle = rad * 180.0f / Mathf.PI;

					// Check the angle
					if (45 <= angle && angle < 135) {
						// Up
						if (evSwipeUp != null) evSwipeUp ();
					} else if (135 <= angle && angle < 225) {
						// Left
                        if (evSwipeLeft != null)  evSwipeLeft ();
					} else if (225 <= angle && angle < 315) {
						// Down
						if (evSwipeDown != null) evSwipeDown ();
					} else {
						// Right
						if (evSwipeRight != null) evSwipeRight ();
					}

					// Closed the function of swipe
					isSwiped = true;
				} 
			}
		}
	}

	#endregion
}
