/*
 * Popup that shows a thumbnail loaded from local documents by file name. It puts its close button
 * at the image's top-right corner and raises evClosedPopup when closed. Show sets the file name,
 * which Start then reads.
 */
using UnityEngine;

public class csImageViewPopup : csPopupComponentBase
{
	internal string _filename;
	[SerializeField] private UITexture _texture;
	[SerializeField] private Transform _transCloseBtn;

	private bool _isClosed;

	public delegate void ClosedPopup();
	public ClosedPopup evClosedPopup;

	public static csImageViewPopup Show(string filename, string title = null)
	{
		csImageViewPopup popup
			= csAssistFunc.LoadProjectPrefab<csImageViewPopup>("Common", "ImageViewPopup");
		
		popup.transform.parent = C.MAINROOT().transform;
		popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		if (popup != null) {
			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = csPopup.getForegroundDepth() + 1;
		}

		popup._filename = filename;

		return popup;
	}

	override protected void Start() 
	{
		_isClosed = false;

		Texture tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _filename);

		// If the image cannot be loaded, the popup closes at once.
		if(tex == null) {
			OnClose();
			return;
		}

		_texture.mainTexture = tex;
		_texture.MakePixelPerfect();

		int w = _texture.width;
		int h = _texture.height;

		// MakePixelPerfect sizes the widget to the texture, so a 200×100 image puts the button at
		// (100, 50).
		_transCloseBtn.localPosition = new Vector3(w/2, h/2, _transCloseBtn.localPosition.z);
	}

	void OnDestroy() {
		// _isClosed keeps OnClose from running a second time when destruction follows an explicit
		// close.
		if (_isClosed) return;
		OnClose ();
	}

	public void OnClose()
	{
		_isClosed = true;
		if(evClosedPopup != null) {
			evClosedPopup();
		}
		OnBack ();
	}
}
