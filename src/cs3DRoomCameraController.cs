/*
 * Moves a camera rig for a 3D room in which the camera sits under objMove and objPivot, whose
 * nesting order changeCamera chooses. In free mode (not animating and isStory false), a drag
 * rotates the pivot and dollies objMove along z, and OnGUI shows one button per animation name. A
 * button or CameraAnimation calls evBtnEvent, which hands iTweenManager a 0-to-1 tween that uses
 * "evUpdate" plus the name as its per-step method and evEnd as its completion method. evEnd then
 * clears isAnimating and raises evAnimEnd with the name.
 */
using UnityEngine;

public class cs3DRoomCameraController : MonoBehaviour
{
	public delegate void AnimationEnd(string key);
	public event AnimationEnd evAnimEnd;

	public bool isStory = false;
	bool isAnimating = false;

	string _lastAnim;

	public Camera _camera;
	public GameObject objPivot;
	public GameObject objMove;
	public GameObject[] objChars;

	private Vector2 startPos;

	public bool IsAnimating { get { return isAnimating; } }

	private void InitCameraPivot()
	{
		// The pivot faces character _talkIdx at 45° per index with a fixed -4° tilt; for example,
		// _talkIdx 3 gives a yaw of 135°.
		Vector3 vPivot = new Vector3(-4.0f, 45.0f * _talkIdx, 0.0f);
		objPivot.transform.eulerAngles = vPivot;
	}

	private void InitCameraMove()
	{
		Vector3 vMove = new Vector3(0, 0, 0);
		objMove.transform.localPosition = vMove;
	}

	private void InitCamera()
	{
		Vector3 vCamera = new Vector3(0, 0, 0);
		_camera.gameObject.transform.eulerAngles = vCamera;

		Vector3 vPosition = new Vector3(0, 0, 0);
		_camera.gameObject.transform.localPosition = vPosition;
	}

	private void InitTransform()
	{
		InitCameraPivot();
		InitCameraMove();
	}

	private void Update()
	{
		// Drag input is skipped during an animation or in story mode, so drags cannot disturb
		// scripted moves.
		if (isAnimating == true) { return; }
		if (isStory == true) { return; }

		float deltaPivotPivot = 0.0f;
		float deltaMoveZ = 0.0f;

		// タッチ開始
		if (Input.GetMouseButtonDown(0))
		{
			startPos = Input.mousePosition;
		}
		// ドラッグ中
		else if (Input.GetMouseButton(0))
		{
			// startPos is updated every frame, so each delta covers one frame. A 100-pixel drag
			// right turns the pivot -20° about world y, and 100 pixels up moves objMove +1.5 along
			// z.
			deltaPivotPivot = -(Input.mousePosition.x - startPos.x) * 0.2f;
			deltaMoveZ = (Input.mousePosition.y - startPos.y) * 0.015f;
			startPos = Input.mousePosition;
		}
		// タッチ終了
		else if (Input.GetMouseButtonUp(0))
		{
			startPos = Vector2.zero;
		}
	
		// A step that would reach z 2 or z -10 is dropped whole rather than shortened, keeping z
		// inside (-10, 2).
		if (objMove.transform.localPosition.z + deltaMoveZ >= 2.0f) { deltaMoveZ = 0.0f; }
		if (objMove.transform.localPosition.z + deltaMoveZ <= -10.0f) { deltaMoveZ = 0.0f; }

		Vector3 vPosition = objMove.transform.localPosition;
		vPosition.z = vPosition.z + deltaMoveZ;
		objMove.transform.localPosition = vPosition;
	
		objPivot.transform.Rotate(0.0f, deltaPivotPivot, 0.0f, Space.World);
	}

	void OnGUI()
	{
		if (isAnimating == true) { return; }
		if (isStory == true) { return; }

		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
	
		float cellWidth = 120;
		float cellHeight = 60;
		// Buttons fill rows of Screen.width/120 columns. On an 800-pixel-wide screen that gives 6
		// columns, so button 7 lands at x 120, y 60.
		int cellCol = (int)(screenWidth/cellWidth);
		if (cellCol == 0) { return; }

		for (int i=0; i<_titles.Length; i++)
		{
			string title = _titles[i];
			float x = cellWidth * (i%cellCol);
			float y = cellHeight * (i/cellCol);
			if (GUI.Button(new Rect(x,y,cellWidth,cellHeight), i.ToString() + " " + title))
			{
				evBtnEvent(i);
			}
		}
	
		// Resets the pivot rotation and objMove position but not the camera's own transform.
		if (GUI.Button(new Rect(screenWidth-cellWidth, screenHeight-cellHeight, cellWidth, cellHeight), "INIT POS"))
		{
			InitTransform();
		}	
	}  

	void changeCamera(bool isParentPivot)
	{
		// objMove returns to the origin before reparenting, so an offset left by the previous
		// animation does not carry into the new hierarchy.
		InitCameraMove();
	
		// Pivot를 부모로
		if (isParentPivot == true)
		{
			// Pivot부모 설정
			objPivot.transform.parent = this.gameObject.transform;
			// With objMove under the pivot, objMove's local z offset is turned by the pivot's
			// rotation, so yawing the pivot swings the camera around it.
			_camera.gameObject.transform.parent = objMove.transform;
			objMove.transform.parent = objPivot.transform;
		}
		// Move을 부모로
		else 
		{
			// Move 부모 설정
			objMove.transform.parent = this.gameObject.transform;
			// Reversed nesting, used only by ZOOMIN2 and ZOOMOUT2: the pivot and camera ride under
			// objMove, so objMove's position is not rotated by the pivot.
			_camera.gameObject.transform.parent = objPivot.transform;
			objPivot.transform.parent = objMove.transform;
		}
	}

	/// <summary>
	/// Each name after NONE matches an entry of _titles, so ToString of any value except NONE finds
	/// its title. A value's number is its title index plus one.
	/// </summary>
	public enum CameraEvent {
		NONE = 0,
		ZOOMIN,
		ZOOMOUT,
		FADEIN1,
		FADEIN2,
		FADEIN3,
		FADEIN4,
		FADEOUT1,
		FADEOUT2,
		FADEOUT3,
		FADEOUT4,
		TALK1,
		TALK2,
		TURNIN,
		TURNOUT,
		ROTATELEFT,
		ROTATERIGHT,
		TRACKIN,
		TRACKOUT,
		ZOOMIN2,
		ZOOMOUT2
	}

	public void CameraAnimation(string ev, int charNum)
	{
		// evBtnEvent replaces _talkIdx with a random different index when isStory is false and
		// there are at least two characters, so charNum lasts only in story mode.
		_talkIdx = charNum;
		// Stopping first clears isAnimating; without it, evBtnEvent would ignore the request while
		// a previous animation still runs.
		StopAnimation();
		_lastAnim = null;
	
		for (int i=0; i<_titles.Length; i++)
		{
			if (ev.Equals(_titles[i])) { 
				evBtnEvent(i); 
				return; 
			}
		}
	
		// Reached for a name with no title, such as "NONE".
		Debug.Log("ANIMATION NONE");
	}

	private string[] _titles = new string[] {
		"ZOOMIN",
		"ZOOMOUT",
		"FADEIN1",
		"FADEIN2",
		"FADEIN3",
		"FADEIN4",
		"FADEOUT1",
		"FADEOUT2",
		"FADEOUT3",
		"FADEOUT4",
		"TALK1",
		"TALK2",
		"TURNIN",
		"TURNOUT",
		"ROTATELEFT",
		"ROTATERIGHT",
		"TRACKIN",
		"TRACKOUT",
		"ZOOMIN2",
		"ZOOMOUT2" };

	/// <summary>
	/// Indexed like _titles. A missing entry falls back to a 3.0 second duration and a 0.2 second
	/// delay.
	/// </summary>
	[SerializeField]
	private float[] _durations = new float[0];
	[SerializeField]
	private float[] _delays = new float[0];

	private int _talkIdx;
	/// <summary>
	/// 0 or 1; picks which side the TALK animations swing in from.
	/// </summary>
	private int _talkIn;

	private void evBtnEvent(int i)
	{
		if (isAnimating == true) { return; }
	
		if (2 <= objChars.Length)
		{
			if (isStory == false)
			{
				int idx = _talkIdx;
				// Rerolls until the index differs from the current one. With one character and
				// _talkIdx 0 this could not end, which is what the check for at least two
				// characters prevents.
				while (idx == _talkIdx)
				{
					_talkIdx = UnityEngine.Random.Range(0, objChars.Length);
				}
			}
			_talkIn = UnityEngine.Random.Range(0, 2);
		}

		string key = _titles[i];
		_lastAnim = key;
		float duration = i >= _durations.Length ? 3.0f : _durations[i];
		float delay = i >= _delays.Length ? 0.2f : _delays[i];
	
		Debug.Log("key = " + key);
	
		// Set before the tween starts, so Update, OnGUI and further requests stay out until evEnd.
		isAnimating = true;
	
		switch(key)
		{
			case "ZOOMIN2":
			case "ZOOMOUT2":
			changeCamera(false);
			break;

			default :
			changeCamera(true);
			break;
		}

		// The per-step method name is built from the key, so each _titles entry needs a matching
		// evUpdate method that takes a float.
		iTweenManager.PlayWithHashTable(0.0f, 1.0f, duration, delay, "evUpdate"+key, "linear", this.gameObject, "evEnd", this.gameObject);
	}

	private void StopAnimation()
	{
		isAnimating = false;

		iTweenManager.Stop();
	}

	private void evEnd()
	{
		// isAnimating is cleared before evAnimEnd is raised, so a handler can start the next
		// animation at once.
		StopAnimation();

		if (evAnimEnd != null)
			evAnimEnd(_lastAnim);
	}

	/// <summary>
	/// At v 0, y is 1.8 and z is -7; at v 0.5, y is 0.9 and z is -3.5; at v 1 objMove reaches the
	/// origin.
	/// </summary>
	private void evUpdateZOOMIN(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		vPosition.y = 1.8f -1.8f*v;
		vPosition.z = -(7.0f-7.0f*v);
		objMove.transform.localPosition = vPosition;
	}

	/// <summary>
	/// Reverse of ZOOMIN: y = 1.8v and z = -7v, ending at y 1.8, z -7.
	/// </summary>
	private void evUpdateZOOMOUT(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		vPosition.y = 1.8f -(1.8f-1.8f*v);
		vPosition.z = -(7.0f-(7.0f-7.0f*v));
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEIN1(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		// Slides y from -0.5 up to 0. FADEIN2 to FADEIN4 do the same, starting from +0.5 on y and
		// from ±0.5 on x.
		vPosition.y = -0.5f + 0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEIN2(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		vPosition.y = 0.5f -0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEIN3(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		vPosition.x = -0.5f + 0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEIN4(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		vPosition.x = 0.5f -0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEOUT1(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		// Inverting v plays the matching FADEIN backwards, from 0 back out to -0.5.
		v = 1.0f -v;
		vPosition.y = -0.5f + 0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEOUT2(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		v = 1.0f -v;
		vPosition.y = 0.5f -0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEOUT3(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		v = 1.0f -v;
		vPosition.x = -0.5f + 0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateFADEOUT4(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		v = 1.0f -v;
		vPosition.x = 0.5f -0.5f*v;
		objMove.transform.localPosition = vPosition;
	}

	private void evUpdateTALK1(float v)
	{
		float nPivotY = _talkIdx * 45.0f;
		// Starts 25° off the character and settles on it. With _talkIdx 2 and _talkIn 1, the yaw
		// is 65° at v 0 and 90° at v 1.
		float nOverY = (_talkIn == 0 ? 25.0f : -25.0f) * (1.0f - v);
		Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		vPivot.y = nPivotY + nOverY;
		objPivot.transform.eulerAngles = vPivot;
	}

	private void evUpdateTALK2(float v)
	{
		// Same computation as TALK1.
		float nPivotY = _talkIdx * 45.0f;
		float nOverY = (_talkIn == 0 ? 25.0f : -25.0f) * (1.0f - v);
    	Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		vPivot.y = nPivotY + nOverY;
		objPivot.transform.eulerAngles = vPivot;
	}

	private void evUpdateTURNIN(float v)
	{		
		Vector3 vPosition = objMove.transform.localPosition;
		// objMove goes from z 0 to 1 while the pivot roll eases from 8° to 0; TURNOUT runs the
		// reverse.
		vPosition.z = 1.0f * v;
		objMove.transform.localPosition = vPosition;
	
		Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		vPivot.z = 8.0f * (1 - v);
    	objPivot.transform.eulerAngles = vPivot;
	}

	private void evUpdateTURNOUT(float v)
	{
		Vector3 vPosition = objMove.transform.localPosition;
		vPosition.z = 1.0f * (1 - v);
		objMove.transform.localPosition = vPosition;
	
		Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		vPivot.z = 8.0f * v;
    	objPivot.transform.eulerAngles = vPivot;
	}

	private void evUpdateROTATELEFT(float v)
	{
    	Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		// The yaw is set absolutely, so any earlier heading is dropped, and the pivot ends at
		// -360°, the same facing as 0°.
		vPivot.y = -360.0f * v;
    	objPivot.transform.eulerAngles = vPivot;
	}

	private void evUpdateROTATERIGHT(float v)
	{
    	Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		vPivot.y = 360.0f * v;
    	objPivot.transform.eulerAngles = vPivot;
	}

	private void evUpdateTRACKIN(float v)
	{
    	Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		// Two full turns. The ZOOMIN-style approach runs on v × 1.5 and stops updating once that
		// reaches 1, near v 0.67, leaving the position from the last step below that point.
		vPivot.y = 720.0f * v;
    	objPivot.transform.eulerAngles = vPivot;
	
		float vr = v * 1.5f;
		if (vr < 1.0f)
		{
			Vector3 vPosition = objMove.transform.localPosition;
			vPosition.y = 1.8f -1.8f*vr;
			vPosition.z = -(7.0f-7.0f*vr);
			objMove.transform.localPosition = vPosition;
		}
	}

	private void evUpdateTRACKOUT(float v)
	{
    	Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		// Mirror of TRACKIN: it turns the other way and pulls back toward y 1.8, z -7 on the same
		// faster curve.
		vPivot.y = -720.0f * v;
    	objPivot.transform.eulerAngles = vPivot;
	
		float vr = v * 1.5f;
		if (vr < 1.0f)
		{
			Vector3 vPosition = objMove.transform.localPosition;
			vPosition.y = 1.8f -(1.8f-1.8f*vr);
			vPosition.z = -(7.0f-(7.0f-7.0f*vr));
			objMove.transform.localPosition = vPosition;
		}
	}

	private void evUpdateZOOMIN2(float v)
	{
		Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		vPivot.x = 90.0f;
		// Pitch holds at 90° until v 0.2, then falls to -4°, which it reaches near v 0.76, where c
		// hits 1.
		if (0.2f < v)
		{
    		float c = (v - 0.2f) * 1.8f;
    		if (1.0f < c) { c = 1.0f; }
    		vPivot.x = 90.0f - 94.0f * c;
		}
    	objPivot.transform.eulerAngles = vPivot;
	
		Vector3 vPosition = objMove.transform.localPosition;
    	// Height drops from 8 to 0 by about v 0.77 (8 × 1.3 × v = 8) and is held at 0 after that.
    	vPosition.y = 8.0f - 8.0f * v * 1.3f;
    	if (vPosition.y < 0.0f) { vPosition.y = 0.0f; }
    	vPosition.z = 0.0f;
    	// After v 0.795 objMove dollies forward to z 2 at v 1. Between 0.795 and 0.8, c is
    	// slightly negative.
    	if (0.795f < v)
    	{
			float c = (v - 0.8f) * 5.0f;
    		vPosition.z = 2.0f * c;
    	}
    	objMove.transform.localPosition = vPosition;
	}

	private void evUpdateZOOMOUT2(float v)
	{
		// Inverting v plays ZOOMIN2 backwards on the same curves.
		v = 1.0f -v;
	
		Vector3 vPivot = objPivot.transform.rotation.eulerAngles;
		vPivot.x = 90.0f;
		if (0.2f < v)
		{
    		float c = (v - 0.2f) * 1.8f;
    		if (1.0f < c) { c = 1.0f; }
    		vPivot.x = 90.0f - 94.0f * c;
		}
    	objPivot.transform.eulerAngles = vPivot;
	
		Vector3 vPosition = objMove.transform.localPosition;
    	vPosition.y = 8.0f - 8.0f * v * 1.3f;
    	if (vPosition.y < 0.0f) { vPosition.y = 0.0f; }
    	vPosition.z = 0.0f;
    	if (0.795f < v)
    	{
			float c = (v - 0.8f) * 5.0f;
    		vPosition.z = 2.0f * c;
    	}
    	objMove.transform.localPosition = vPosition;
	}
}
