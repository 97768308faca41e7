/*
 * Each frame this moves the object to the camera's x and y and resizes the widget so it covers the
 * view at the current depth gap.
 */
using UnityEngine;

public class csCameraFitUpdater : MonoBehaviour
{
    [SerializeField]
    private UIWidget _widget;
    [SerializeField]
    private Camera _camera;
    
    private float _fovRad;

    private void Awake()
    {
        if(_widget == null)
        {
            _widget = gameObject.GetComponent<UIWidget>();
        }

        // The field of view is converted to radians only once, so later changes to fieldOfView are
        // not picked up.
        _fovRad = _camera.fieldOfView * Mathf.PI / 180.0f;
    }

    private void Update()
    {
        if (_widget != null && _camera != null)
        {
            var localPosition = gameObject.transform.localPosition;
            localPosition.x = _camera.transform.localPosition.x;
            localPosition.y = _camera.transform.localPosition.y;
            gameObject.transform.localPosition = localPosition;

            var distance = _camera.transform.localPosition.z - localPosition.z;
            // With distance 10 and a 60° field of view (sin ≈ 0.866), w = 10·0.866·2·2 + 5 ≈ 39.6
            // and h ≈ 22.3. The int casts below truncate these to 39 and 22.
            var w = Mathf.Abs(distance * Mathf.Sin(_fovRad) * 2.0f) * 2.0f + 5.0f;
            var h = Mathf.Abs(distance * Mathf.Sin(_fovRad) * 1.0f) * 2.0f + 5.0f;

            _widget.width = (int)w;
            _widget.height = (int)h;
        }
    }
}
