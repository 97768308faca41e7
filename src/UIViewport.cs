using UnityEngine;

/// <summary>
/// By using this script, you can configure a camera to render to be limited to the specified UIRoot's
/// rectangle. You can also create interesting effects by enabling the rectangle adjustment.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    /// <summary>
    /// Cache the camera for efficiency.
    /// </summary>

    void Start()
    {
        mCam = GetComponent<Camera>();
        // Falls back to the main camera when no source camera is assigned.
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    /// <summary>
    /// Update the viewable rectangle, both setting the camera's rectangle and recalculating
    /// the orthographic size of the camera based on the rectangle's dimensions.
    /// </summary>

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Uses normalized viewport units; tl at x 100 and br at x 300 on a 1000px screen gives
            // x 0.1 and width 0.2.
            Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
                (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);


            // Scales the ortho size by the fraction of screen height used, so content keeps its
            // on-screen scale.
            float size = fullSize * rect.height;

            // Assigns only on change, to avoid touching the camera every frame.
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
