/*
 * Captures the screen area covered by this object's BoxCollider and saves it as a PNG file. The
 * capture runs when the on-screen button is pressed or when Capture is called. Pixels are read
 * only after the frame has finished rendering.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class csScreenshotRect : MonoBehaviour 
{
	public string	SaveFilePath = string.Empty;
	public float	height = (int)C.kSC_HEIGHT;

	void Start () {
	
	}
	
	void OnGUI () {
        if (GUI.Button (new Rect (0, 120, 100, 100), "CAPTURE")) {
			Capture (null);
		}	
	}
	
	void Update () {
	
	}
	
	public void Capture (string path) {
		if (!string.IsNullOrEmpty (path)) {
			SaveFilePath = path;
		}
		StartCoroutine ("captureScreen");	
	}
	
	IEnumerator captureScreen () {
		yield return new WaitForEndOfFrame ();
		
		Vector3 pos		= Camera.main.WorldToScreenPoint (gameObject.transform.position);
		Vector3 scale	= gameObject.GetComponent<BoxCollider> ().size;
		
		// The collider size is scaled from a layout that is `height` units tall to real pixels, so
		// a 640-unit layout on a 1280-pixel-tall screen gives a rate of 2.
		float rate 		= Screen.height / (float)height;
		
		scale 		*= rate;
		
		Rect rect = new Rect (pos.x - scale.x * 0.5f, pos.y - scale.y * 0.5f, scale.x, scale.y);
		
		Texture2D tex = new Texture2D ((int)rect.width, (int)rect.height);
		
		tex.ReadPixels (rect, 0, 0);
		tex.Apply ();
		
		var bytes = tex.EncodeToPNG ();
		
		Destroy (tex);
		
		File.WriteAllBytes (SaveFilePath, bytes);
	}
}
