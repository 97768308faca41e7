/*
 * Sets this object's local z from focal lengths derived from _cam's field of view and
 * C.BG_MAX_WIDTH. The handler is subscribed to csOrientChekcer.evUpdateOrient from Awake to
 * OnDestroy. The first Update also applies the current orientation.
 */
using UnityEngine;

public class csOrientCam : MonoBehaviour {
	[SerializeField]
	private Camera _cam;

	private bool isFirstUpdate = true;

	public float aaaa = 1;

	void Awake(){
		csOrientChekcer.evUpdateOrient += evUpdateOrient;
	}

	void Start(){}

	void Update(){
		if(isFirstUpdate){
			isFirstUpdate = false;
			evUpdateOrient(csOrientChekcer.IsPortrait);
		}
	}

	void OnDestroy(){
		csOrientChekcer.evUpdateOrient -= evUpdateOrient;
	}

	private void evUpdateOrient(bool isPortrait){
		float aperture = C.BG_MAX_WIDTH;         //캔버스의 넓이
		
		float fafsad = focalLength(_cam.fieldOfView, aperture, false);
		float fasdfasd = focalLength(_cam.fieldOfView, aperture, true);

		// Only in portrait is z changed, to the negated difference of the two focal lengths scaled
		// by a constant.
		if(csOrientChekcer.IsPortrait){
			csAssistFunc.LocalTransformSetZ(transform, -((fafsad - fasdfasd) * 0.944574f));
		}
	}
	
	private float focalLength(float fov, float aperture, bool isAspect){
		// Converts half the field of view to radians, and foca becomes aperture * 0.5 / tan(half
		// angle). Example: 60 degrees and an aperture of 1000 give about 866 before the aspect
		// factor.
		float tmpFov = fov / 2f * 0.017453292f;
		float foca = 0.5f / (Mathf.Tan(tmpFov) / aperture);
		float aspect = 0f;

		#region NEW CAMERA ZOOM VER.
		if(isAspect){
			if(!csOrientChekcer.IsPortrait)
			{
				if(csOrientChekcer.isNarrowView())
				{
					aspect = csOrientChekcer.SCHeight / ((csOrientChekcer.SCHeight / 2f) * 3f);
					
					aspect = csOrientChekcer.SCHeight / csOrientChekcer.SCWidth;
					aspect = C.MAINCAMERA().orthographicSize;
					Debug.Log(aspect);
					aspect = aaaa;
				}
				else
				{
					aspect = csOrientChekcer.SCHeight / csOrientChekcer.SCWidth;
				}
			}
			else
			{
				if(csOrientChekcer.isNarrowView())
				{
					aspect = csOrientChekcer.SCWidth / ((csOrientChekcer.SCWidth / 2f) * 3f);
				}
				else
				{
					aspect = 0.6666f;
				}
			}
		}
		else
		{
			aspect = csOrientChekcer.SCHeight / csOrientChekcer.SCWidth;
		}
		#endregion

		foca *= aspect;
		
		return foca;
	}
}
