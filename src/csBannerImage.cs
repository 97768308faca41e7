/*
 * Downloads the image at the serialized url and shows it on this object's UITexture. A
 * csDownloadManager on the same object calls finishedDownloadImage back by name.
 */
using UnityEngine;



public class csBannerImage : MonoBehaviour {


	[SerializeField] private string url;

	private csDownloadManager _downloadManager;
	// Use this for initialization
	void Start () {

		if(url == null)
			return;

		_downloadManager = gameObject.GetComponent<csDownloadManager>();

		// The requested size is the local scale truncated to int, so 320.7 becomes 320.
		_downloadManager.addDownloadTexture( url, 
		                                    csAssistFunc.ConvertUrlImageToFilename(url), 
		                                    (int)gameObject.transform.localScale.x, (int)gameObject.transform.localScale.y,
		                                    gameObject,
		                                    "finishedDownloadImage" );
			      
	}

	void finishedDownloadImage(csDownloadObject downloadObj){

		if(downloadObj.texture == null){
			
			gameObject.GetComponent<UITexture>().mainTexture = null;
			return;
		}
		
		gameObject.GetComponent<UITexture>().mainTexture = downloadObj.texture;
	}
}
