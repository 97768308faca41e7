/*
 * Shows a web page in a native web view sized to the popup's _widgetWebviewRect. The static Show
 * methods load the prefab and store the URL, and Start turns the widget's margins into pixel
 * offsets for csWebView.loadurl. OnClose closes the web view, raises evClosedPopup and runs the
 * base close animation. The Android back button, the error callback and destruction all go through
 * OnClose, and _isClosed stops OnDestroy from closing twice.
 */
using UnityEngine;

public class csWebviewPopup : csPopupComponentBase, IWebviewCallback
{
	public delegate void ClosedPopup();
	public ClosedPopup	evClosedPopup;

	[SerializeField]	internal UILabel					_labelTitle;
	[SerializeField]	private UIWidget					_widgetWebviewRect;
	[SerializeField]	private UITexture					_texture;
	
	internal string		_url;
	private bool		_isClosed;

	public csWebviewPopup()
	{	
	}
	
	/// <summary>
	/// The panel goes one depth above the current foreground. The URL is only stored here; Start
	/// loads it.
	/// </summary>
	public static csWebviewPopup Show(string url, string title = ""){
		

		csWebviewPopup item = csAssistFunc.LoadProjectPrefab<csWebviewPopup>("Common", "WebviewPopup");
		
		
		item.transform.parent = C.MAINROOT().transform;
		item.transform.localScale = new Vector3(1, 1, 1);

		if(item != null)
		{
			UIPanel panel = item.GetComponent<UIPanel>() as UIPanel;
			panel.depth	= csPopup.getForegroundDepth() + 1 ;
		}
		
		item._labelTitle.text = title;
		item._url = url;
		return item;
	}
	
	public static csWebviewPopup ShowPage(string url, string title = ""){
		
		
		csWebviewPopup item = csAssistFunc.LoadProjectPrefab<csWebviewPopup>("Common", "WebviewPage");
		
		
		item.transform.parent = C.MAINROOT().transform;
		item.transform.localScale = new Vector3(1, 1, 1);
		
		if(item != null)
		{
			UIPanel panel = item.GetComponent<UIPanel>() as UIPanel;
			panel.depth	= csPopup.getForegroundDepth() + 1 ;
		}
		
		item._labelTitle.text = title;
		item._url = url;
		return item;
	}
	
	/// <summary>
	/// Uses the page prefab and shows a texture loaded from filename in place of a title.
	/// </summary>
	public static csWebviewPopup	ShowPageWithHeader( string url, string filename )
	{
		csWebviewPopup item = csAssistFunc.LoadProjectPrefab<csWebviewPopup>("Common", "WebviewPage");
		
		
		item.transform.parent = C.MAINROOT().transform;
		item.transform.localScale = new Vector3(1, 1, 1);
		
		if(item != null)
		{
			UIPanel panel = item.GetComponent<UIPanel>() as UIPanel;
			panel.depth	= csPopup.getForegroundDepth() + 1 ;
		}
		
		
		item._url = url;
		item._texture.mainTexture = csAssistFunc.LoadResTexTargetProject(filename); 
		
		return item;
	}	
	
	protected override void Awake(){
		base.Awake();
		
		// Registers the back-button handler; OnDestroy removes it again.
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(evAndroidBackButton);
	}
	
	protected override void Start(){
		_isClosed = false;
		
		//=========================================================================================
		// 레터박스에 가려지는 부분+ 올려진 부분을 포함한 영역을 계산하여 웹뷰 크기 조정
		
		int w = (int)csOrientChekcer.SCWidth;
		int h = (int)csOrientChekcer.SCHeight;
		
		Debug.Log("w = " + w + ", h = " + h);

		// horizontalRate stays 1 throughout, and verticalRate changes only in landscape; the
		// portrait branch only logs.
		float verticalRate = 1.0f;
		float horizontalRate = 1.0f;
		
		
		if( csOrientChekcer.IsPortrait )
		{
			bool isNarrowView = ((float)w / (float)h) > ((float)C.kSC_HEIGHT / (float)C.kSC_WIDTH );
			
			if( isNarrowView )
			{
				Debug.Log( "VV" );
			}else{
				Debug.Log( "VV1" );
			}
		}else
		{
			bool isNarrowView = ((float)h / (float)w) > ((float)C.kSC_HEIGHT / (float)C.kSC_WIDTH );
			
			if( isNarrowView )
			{
				double Hd_checkWidth = w;
				double Hd_checkHeight = h;
				double Hd_baseSCWidth = C.kSC_WIDTH;
				double Hd_baseSCHeight = C.kSC_HEIGHT;
				
				// Divides the design aspect by the screen aspect, both as height over width. A
				// design ratio of 0.5625 on a 0.75 screen gives 0.75, and dividing the offsets by
				// it later makes them a third larger.
				verticalRate = (float)((Hd_baseSCHeight / Hd_baseSCWidth) / (Hd_checkHeight / Hd_checkWidth));

				Debug.Log("ff1 = " + ((float)h / (float)w) + ", " + ((float)C.kSC_HEIGHT / (float)C.kSC_WIDTH));
				Debug.Log("verticalRate = " + verticalRate);
			}
		}
		
		
		// Each value is the design-space gap between one edge of the widget and the design frame.
		// For a design height of 640 and a 440-tall widget at y 0, the top and bottom gaps are
		// both 100.
		float topViewVal =	C.kSC_HEIGHT / 2f - Mathf.Abs( _widgetWebviewRect.transform.localPosition.y + _widgetWebviewRect.height/2);
		float bottomViewVal = C.kSC_HEIGHT / 2f - Mathf.Abs( _widgetWebviewRect.transform.localPosition.y - _widgetWebviewRect.height/2);
		
		float leftViewVal = C.kSC_WIDTH / 2f - Mathf.Abs( _widgetWebviewRect.transform.localPosition.x + _widgetWebviewRect.width/2);
		float rightViewVal = C.kSC_WIDTH / 2f - Mathf.Abs( _widgetWebviewRect.transform.localPosition.x - _widgetWebviewRect.width/2);
		
		
		int topViewOffset;
		
		if( topViewVal > 0 )
		{
			float topViewRate = topViewVal / (float)C.kSC_HEIGHT;
			// The gap becomes screen pixels through its share of the design height. Continuing the
			// example on a 1280-pixel-tall screen with verticalRate 1, 100/640 gives 200 pixels.
			topViewOffset = (int)(h * topViewRate / verticalRate);
		}else
		{
			topViewOffset = 0;
		}

		int bottomViewOffset;
		
		if( bottomViewVal > 0 )
		{
			float bottomViewRate = bottomViewVal / (float)C.kSC_HEIGHT;
			
			bottomViewOffset = (int)(h * bottomViewRate / verticalRate);
		}else
		{
			bottomViewOffset = 0;
		}
		
		
		
		
		int rightViewOffset;
		
		// leftViewVal is measured at x + width/2, the widget's right edge, which is why it feeds
		// rightViewOffset.
		if( leftViewVal > 0 )
		{
			float leftViewRate = leftViewVal / (float)C.kSC_WIDTH;
			
			rightViewOffset = (int)(w * leftViewRate * horizontalRate);
		}else
		{
			rightViewOffset = 0;
		}

		int leftViewOffset;
		
		if( rightViewVal > 0 )
		{
			float rightViewRate = rightViewVal / (float)C.kSC_WIDTH;
			
			leftViewOffset = (int)(w * rightViewRate * horizontalRate);
		}else
		{
			leftViewOffset = 0;
		}
		
		MyDebug.Log(	"top = " + topViewOffset + ", bottom = " + bottomViewOffset +
						", right = " + rightViewOffset + ", left = " + leftViewOffset ); 
		
		csWebView.loadurl( _url, this, (int)(topViewOffset ), 
										(int)(bottomViewOffset ), 
										rightViewOffset, leftViewOffset );
		
		
	}
	
	void OnDestroy(){
		
		if( SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null ){
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(evAndroidBackButton);
		}
		
		// A popup already closed through OnClose stops here. Otherwise, destroying it still closes
		// the web view and raises evClosedPopup.
		if( _isClosed == true ) return;
		
		OnClose();
	} 
	
	private void evAndroidBackButton(){
		OnClose();
	}
	
	/// <summary>
	/// Sets _isClosed first, so the OnDestroy that follows the base close does not call OnClose
	/// again.
	/// </summary>
	public void OnClose(){
		_isClosed = true;


		csWebView.CloseWebview();


		if( evClosedPopup != null ) evClosedPopup();

		// In this project the close runs while the screen is faded out, and the fade back in
		// starts right after OnBack.
		if(C.kPROJECT == C.PROJECT.SUMATORI){
			csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation anim)=>{
				OnBack();
				csMoveSceneAnimation.FadeInAlpha();
				if(anim != null){
					anim.Remove();
				}					
			});
		}else{
			OnBack();
		}
	}

	public void TestCloseWebview(){
		csWebView.CloseWebview();
	}
	
	//==============================================================================
	// WebviewCallback
	//==============================================================================
	public void callback(string message)
	{
	}

	public void callbackError(string message){

		csWebView.CloseWebview();

		// Both the OK callback and the cancel callback of the error popup close this popup.
		csPopup.showPopupOK( string.Empty, string.Empty, csGameManager.GetLocalString("ER000022"), delegate( string key ){
			OnClose();
		},
		delegate( string key ){
			OnClose();
		} );
	}

}
