/*
 * Moves the quest map view from touch input. While enabled, one finger drags the object in X and
 * Y, clamped to a rectangle that the camera sets from the quest item positions. Two fingers change
 * its local Z instead. Input stays off until the camera enables it, and Reset returns the object
 * to the origin.
 */
using UnityEngine;

/// <summary>
/// 調査ページカメラのインプット.
/// </summary>
public class csQuestPageCameraInput : csTouchItemManager
{
	/// <summary>
	/// 拡大倍率.
	/// </summary>
	public float scrollAmount = 1f;
	/// <summary>
	/// ドラッグスピード.
	/// </summary>
	public float dragAmount = 1f;

	/// <summary>
	/// 入力が有効かどうか.
	/// </summary>
	public bool isInputEnabled
	{
		// Auto-property that starts false, so touches are ignored until
		// csQuestPageCamera.SetFollowInput sets it.
		get;
		set;
	}

	/// <summary>
	/// タッチ状態の更新時に呼ばれる.
	/// </summary>
	protected override void UpdateTouchState(csTouchItemManager.TouchState touchState)
    {
        if (!this.isInputEnabled)
        {
            return;
        }

        // マルチタップ時のズーム.
        if (1 < Input.touchCount)
        {
            // With two or more touches the frame is spent on zoom only, so drag state is not
            // updated.
            this.Zoom();
            return;
        }

        // タッチ開始、終了時、ドラッグ時の処理を行う
        if (touchState.IsTouchDown)
        {
            TouchDown(touchState);
        }
        else if (touchState.IsTouchUp)
        {
            TouchUp(touchState);
        }
        else if (touchState.IsDragging)
        {
            Dragging(touchState);
        }
    }
	/// <summary>
	/// エディターでのズーム処理.
	/// </summary>
	private void EditorZoom()
    {
        var posZ = this.transform.localPosition.z;

        // マウスホイールによる拡大縮小
        var scroll = Input.GetAxis("Mouse ScrollWheel");
        posZ += scroll * Time.deltaTime * scrollAmount * 1000;
        this.SetPositionZ(posZ);
    }

    float backDist;
    float basePosZ;
	/// <summary>
	/// 端末のZoom処理.
	/// </summary>
    private void Zoom()
    {
        UnityEngine.Touch ta = Input.GetTouch(0);
        UnityEngine.Touch tb = Input.GetTouch(1);

        // 初回.
        if (tb.phase == TouchPhase.Began)
        {
            // The finger distance and Z are captured when the second finger lands and stay fixed
            // for the whole pinch.
            this.backDist = Vector2.Distance(ta.position, tb.position);
            this.basePosZ = this.transform.localPosition.z;
        }
        // 拡大縮小処理
        else if (ta.phase == TouchPhase.Moved && tb.phase == TouchPhase.Moved)
        {
            var dist = Vector2.Distance(ta.position, tb.position);
            // Z moves against the change in finger distance. With backDist 200, dist 250 and
            // scrollAmount 1, Z becomes basePosZ minus 500, so spreading the fingers lowers Z.
            var posZ = basePosZ + (backDist - dist) * scrollAmount * 10;
            this.SetPositionZ(posZ);
        }
    }
    /// <summary>
    /// 前のタッチ状態.
    /// </summary>
    private csTouchItemManager.TouchState prevTouchState = null;
	/// <summary>
	/// タッチ開始時の処理.
	/// </summary>
	private void TouchDown(csTouchItemManager.TouchState touchState)
    {
        // Storing the touch-down state is what lets Dragging run; without a prior TouchDown the
        // drag is ignored.
        this.prevTouchState = touchState;
    }
	/// <summary>
	/// タッチ終了時の処理.
	/// </summary>
	private void TouchUp(csTouchItemManager.TouchState touchState)
    {
        this.prevTouchState = null;
    }
	/// <summary>
	/// ドラッグ情報の更新時の処理.
	/// </summary>
	private void Dragging(csTouchItemManager.TouchState touchState)
    {
        if (this.prevTouchState == null)
        {
            return;
        }

        // 座標更新
        var amountX = (this.prevTouchState.ToLocalCursorPosition().x - touchState.ToLocalCursorPosition().x) * dragAmount;
        var amountY = (this.prevTouchState.ToLocalCursorPosition().y - touchState.ToLocalCursorPosition().y) * dragAmount;
        MovePositionXY(amountX, amountY);

        // Each drag step is measured from the last processed state, not from the touch-down point.
        this.prevTouchState = touchState;
    }

    /// <summary>
    /// Default is an empty Rect until SetRect is called, which clamps movement to the origin; an
    /// empty item list produces the same result.
    /// </summary>
    private Rect moveRect;
    private void MovePositionXY(float addX, float addY)
    {
        Vector3 pos = transform.localPosition;
        pos.x += addX;
        pos.y += addY;

        // Clamping is per axis: with a rect spanning x 0 to 500, x of -20 becomes 0 and x of 530
        // becomes 500.
        if (pos.x < this.moveRect.xMin) {
            pos.x = this.moveRect.xMin;
        }
        else if (this.moveRect.xMax < pos.x)
        {
            pos.x = this.moveRect.xMax;
        }

        if (pos.y < this.moveRect.yMin)
        {
            pos.y = this.moveRect.yMin;
        }
        else if (this.moveRect.yMax < pos.y)
        {
            pos.y = this.moveRect.yMax;
        }

        this.transform.localPosition = pos;
    }
	/// <summary>
	/// Z座標を設定する.
	/// </summary>
	private void SetPositionZ(float z)
    {
        Vector3 pos = this.transform.localPosition;
        pos.z = z;
        this.transform.localPosition = pos;
    }
	/// <summary>
	/// リセットする.
	/// </summary>
	public void Reset()
    {
        this.backDist = 0;
        // Z is reset along with X and Y, so any zoom is lost when the camera intro replays.
        this.transform.localPosition = Vector3.zero;
    }
	/// <summary>
	/// 移動可能範囲を設定する.
	/// </summary>
	/// <param name="rect">移動可能範囲を表すRect.</param>
	public void SetRect(Rect rect)
    {
        this.moveRect = rect;
    }
}
