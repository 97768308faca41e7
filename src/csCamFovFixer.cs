/*
 * Sets this camera's field of view from csOrientChekcer's orientation, on the first Update and on
 * each evUpdateOrient event.
 */
using UnityEngine;

public class csCamFovFixer : MonoBehaviour {
    Camera _cam;

	private bool isFirstUpdate = true;

    void Awake()
    {
        _cam = gameObject.GetComponent<Camera>();

        csOrientChekcer.evUpdateOrient += _cam_setFieldOfView;
	}

	void Update()
	{
		if(isFirstUpdate == true)
		{
			isFirstUpdate = false;

			// Applies the current orientation once without waiting for an event.
			_cam_setFieldOfView(csOrientChekcer.IsPortrait);
		}
	}

	void OnDestroy()
	{
		// Matches the Awake subscription so the event no longer calls this destroyed camera.
		csOrientChekcer.evUpdateOrient -= _cam_setFieldOfView;
	}

    void _cam_setFieldOfView(bool isPortrait)
    {
        if (isPortrait == true)
        {
        }
        else
        {
            #region 가로뷰에서는 SC 비율에 따라서 기본적으로 만드는 FOV 를 달리 설정하자.
            if (csOrientChekcer.isNarrowView() == true)
            {
                float SCWidth = csOrientChekcer.SCWidth;
                float SCHeight = csOrientChekcer.SCHeight;
                float SCWHRatio = SCWidth / SCHeight;
                float ratioDiff = (1.775f - SCWHRatio);
                float fovRatio = ratioDiff / 0.2398648f;
                // Example: a ratio of 1.775 gives 90; 1.5351352 gives fovRatio 1, so 98.4.
                _cam.fieldOfView = (90 + (8.4f * fovRatio));
            }
            #endregion
        }
    }
}
