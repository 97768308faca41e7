/*
 * On each left-button press, moves the object to a point derived from the pointer's position in
 * the camera, keeping its current z. Main camera is used when none is assigned.
 */
using UnityEngine;

/// <summary>
/// 터치한 위치로 오브젝트를 이동시킨다.
/// </summary>
public class csMoveTouchPos : MonoBehaviour
{
    [SerializeField]
    private Camera _touchTarget;

    private void Awake()
    {
        if(_touchTarget == null)
        {
            _touchTarget = Camera.main;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if(Input.GetMouseButtonDown(0))
        {
            Vector3 pos = Input.mousePosition;
            float val = (float)_touchTarget.pixelWidth / _touchTarget.pixelHeight;
            if(val < 0)
            {
                val *= -1;
            }
            float z = this.gameObject.transform.position.z;
            pos.x -= _touchTarget.pixelWidth / 2;
            pos.y -= _touchTarget.pixelHeight / 2;
            // For a full-screen camera, centred pixels become -0.5..0.5, and doubling gives -1..1.
            pos = _touchTarget.ScreenToViewportPoint(pos);
            pos.x *= 2;
            pos.y *= 2;
            // Only the longer axis is stretched, e.g. at 1920x1080 a right-edge click gives x = 1
            // * 1.78.
            if(_touchTarget.pixelWidth > _touchTarget.pixelHeight)
            {
                pos.x *= val;
            }
            else if(_touchTarget.pixelHeight > _touchTarget.pixelWidth)
            {
                pos.y *= val;
            }
            pos.z = z;
            this.gameObject.transform.position = pos;
        }
    }
}
