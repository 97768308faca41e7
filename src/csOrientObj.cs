/*
 * Shows or hides this object by orientation and optionally rescales it, driven by
 * csOrientChekcer.evUpdateOrient; the first Update applies the current state. The handler stays
 * subscribed while the object is inactive, so an object hidden by one change can be shown again by
 * the next.
 */
using UnityEngine;

public class csOrientObj : MonoBehaviour {
	public enum OrientType{
		None
		,LandScape
		,Portrait
	}

	[SerializeField]
	private bool isAutoResize;

	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private OrientType _activeType = OrientType.LandScape;

	private bool isFirstUpdate = true;

	public static float currentScale = 1;

	void Awake(){
		if(!_camera) {
			_camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		}

		csOrientChekcer.evUpdateOrient += evUpdateOrient;
	}

	void Start(){

	}

	void Update(){
		if(isFirstUpdate){
			isFirstUpdate = false;
			evUpdateOrient(csOrientChekcer.IsPortrait);
		}
	}

	private void OnDestroy(){
		csOrientChekcer.evUpdateOrient -= evUpdateOrient;
	}

	private void evUpdateOrient(bool isPortrait){
		switch(_activeType){
			case OrientType.Portrait:
				NGUITools.SetActive(gameObject, isPortrait);
			break;

			case OrientType.LandScape:
				NGUITools.SetActive(gameObject, !isPortrait);
			break;
		}

		if(isAutoResize){
			resize(isPortrait);
		}
	}

	private void resize(bool isProtrait){
		float size = 1f;

		if(isProtrait){

			if(csOrientChekcer.isNarrowView()){
				// This equals 2/3 for any nonzero width, so after the factor below the narrow
				// portrait scale is about 0.747.
				size = csOrientChekcer.SCWidth / ((csOrientChekcer.SCWidth / 2f) * 3f);

				size *= 1.12092f;
				
				csAssistFunc.ScaleformSetXAndY(transform, size, size);
			}else{
				size = 0.6666f;

				csAssistFunc.ScaleformSetXAndY(gameObject.transform, size, size);
			}

		} else {

			if(csOrientChekcer.isNarrowView())
			{
				csAssistFunc.ScaleformSetXAndY(transform, size, size);
			}
			else
			{
				csAssistFunc.ScaleformSetXAndY(transform, size, size);
			}
			
		}

		// The field is static, so it holds the scale from whichever instance resized last.
		currentScale = size;
	}
}
