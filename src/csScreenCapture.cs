/*
 * Captures the rendered screen into a Texture2D on request. Take starts a coroutine that stores
 * the result and passes it to evResultCapture subscribers.
 */
using UnityEngine;
using System.Collections;

public class csScreenCapture : MonoBehaviour {
	public delegate void ResultCapture(Texture2D tex);

	public event ResultCapture evResultCapture;

	private Texture2D _screenShot;

	public Texture2D ScreenShot{
		get{
			return _screenShot;
		}
	}

	public void Take(){
		StartCoroutine(CaptureScreenshot());
	}

	private IEnumerator CaptureScreenshot(){

		// Reading pixels before rendering finishes would capture an incomplete frame.
		yield return new WaitForEndOfFrame();

		Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);     // create a texture the size of the screen, RGB24 format
		Rect rect = new Rect (0, 0, screenShot.width, screenShot.height);

		screenShot.ReadPixels(rect, 0, 0);
		screenShot.Apply();

		_screenShot = screenShot;

		if(evResultCapture != null){
			evResultCapture(screenShot);
		}
	}

	private void OnDestroy(){
		evResultCapture = null;
	}

	/// <summary>
	/// This only drops the reference; the texture object itself is not destroyed here.
	/// </summary>
	public void ReleaseScreenshot(){
		_screenShot = null;
	}
}
