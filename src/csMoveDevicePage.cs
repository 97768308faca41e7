/*
 * Shows the screen where the current user sets a four-character password for their own move-device
 * ID and registers it with the server. showPage creates the prefab under the main-root object and
 * calls Init to store the tutorial key and set the mode to registration; on SUMATORI it also
 * shrinks the page and animates it in. Start, Update and OnOk reuse the input fields and the
 * whitespace filter inherited from csMoveDevicePopup. The ID is not typed by the user; it is read
 * from the user info. OnOk validates the password and sendRegistMoveDevice posts it; receiveData
 * or receiveLoginError then report the result, and on success the page closes through OnCancel.
 */
using UnityEngine;
using System.Text;

public class csMoveDevicePage : csMoveDevicePopup
{
	#region delegate

	public delegate void PageMoveDevice();

	/// <summary>
	/// Raised after the server confirms the registration, before the page closes; OnDestroy clears
	/// its subscribers.
	/// </summary>
	public event PageMoveDevice evPageMoveDevice=null;

	#endregion

	#region enum

	#endregion

	#region field

	private MoveDeviceTypeKind _moveDeviceType;

	#endregion

	#region property

	#endregion

	#region method
	/// <summary>
	/// Init runs before Unity calls Start on the new object, so _key is already set when Start
	/// checks the tutorial.
	/// </summary>
	public static csMoveDevicePage showPage( string key )
	{
		GameObject popup = getPopupPage();

		if(popup != null)
		{
			csMoveDevicePage tPopup = popup.GetComponent<csMoveDevicePage>();
			tPopup.Init( key );

			if( C.kPROJECT == C.PROJECT.SUMATORI )
			{
				popup.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1 );
				csAssistFunc.ScaleAnimationShow(popup );
			}
		}

		return popup.GetComponent<csMoveDevicePage>();
	}
	
	private static GameObject getPopupPage()
	{
		GameObject parent = GameObject.FindWithTag(C.STR_TAG_MAINROOT);

		if(parent == null)
		{
			Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
			return null;
		}
		
		string path = C.STR_PATH_PREFABS_PROJECT +  "/Common/" + "MoveDevicePage"; 
		return createInstance(parent, path);
	} 

	/// <summary>
	/// Returns the highest depth among active NGUI panels, starting from 0, so all-negative depths
	/// give 0. With depths 3, 7 and -2 it returns 7, and createInstance gives the page depth 8.
	/// </summary>
	public static int getForegroundDepthPage()
	{
		UIPanel[] panels = NGUITools.FindActive<UIPanel>();
		int depth = 0;
		foreach( UIPanel panel in panels )
		{
			if( panel.depth > depth )
			{
				depth = panel.depth;
			}
		}	
		
		return depth;
	}	
	
	private static GameObject createInstance(GameObject parent, string path)
	{
		// THIEF starts the page at 1% scale and animates it in, while other projects place it at
		// full scale. Z is fixed at -630 here, unlike csMoveDevicePopup, which uses its shared
		// posZ.
		GameObject popup = (GameObject)NGUITools.AddChild(parent, ((GameObject)Resources.Load(path)));
		if(C.kPROJECT == C.PROJECT.THIEF)
		{
			popup.transform.localScale = new Vector3(0.01f, 0.01f, 1 );
			csAssistFunc.ScaleAnimationShow(popup );
		}
		else
		{			
			popup.transform.localScale = new Vector3(1, 1, 1 );			
		}
		csAssistFunc.LocalTransformSetZ(popup.transform, -630 );
		
		UIPanel panel = popup.GetComponent<UIPanel>();
		panel.depth = getForegroundDepthPage() + 1;
		return popup;
	}

	void Start()
	{		
		if(string.IsNullOrEmpty(this._key) == false)
		{
			csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Popup, this._key );
		}

		bool useClose = false;
		// Adds the black fade behind the page, with useClose passed as false.
		addFadeBlackImg(this.gameObject, useClose );

		if(inputAuthPass != null)
		{
			inputAuthPass.value = string.Empty;
		}

		// The label shows the HE000013 text with its @s marker replaced by the user's move-device
		// ID.
		UILabel label = this.lbAuthCode.GetComponent<UILabel>();
		label.text =  csGameManager.GetString( "HE000013").Replace( "@s", C.GM().GameInfo.UserInfo.GetMoveDeviceUserId() );
	} 

	void Init( string key )
	{		
		_key = key;	
		_moveDeviceType = MoveDeviceTypeKind.Regist;
	}

	void OnDestroy()
	{
		this.evPageMoveDevice = null;
	}

	/// <summary>
	/// Every frame, strips spaces, full-width spaces and newlines from the typed password, and
	/// shows the placeholder only while the field is empty.
	/// </summary>
	void Update()
	{
		inputAuthPass.text = shaveInvalidStrings( inputAuthPass.text );
		
		if( this.labelAuthPassPlaceholder != null)
		{
			this.labelAuthPassPlaceholder.gameObject.SetActive(string.IsNullOrEmpty(inputAuthPass.text));
		}
	}
	
	/// <summary>
	/// Copies the user's move-device ID to the system clipboard and confirms with a popup whose OK
	/// callback does nothing.
	/// </summary>
	public void OnWriteClipBoard()
	{
		string text = C.GM().GameInfo.UserInfo.GetMoveDeviceUserId();
		UniClipboard.SetText(text);
		
		string title = csGameManager.GetString("CM000154");    //移行コードをクリップボードにコピーしました
		string message = csGameManager.GetString("CM000155");  //コードの有効期限は24時間です。
		string ok = csGameManager.GetString("CM000156");       //OK
		csPopup.showPopupOK(string.Empty, title, message, (key) => {}, ok);

	}
	
	/// <summary>
	/// THIEF closes through the base method, which also steps the shared posZ; other projects
	/// destroy the page object directly.
	/// </summary>
	public override void OnCancel()
	{
		if(C.kPROJECT == C.PROJECT.THIEF)
		{
			base.OnCancel();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Checks run in order and stop at the first failure, each shown as an OK popup: empty
	/// password, then IsAuthCode, then a length other than 4. For example, "12 34" becomes "1234"
	/// after stripping and passes all three if IsAuthCode accepts it.
	/// </summary>
	public override void OnOk()
	{
		string authCode = C.GM().GameInfo.UserInfo.GetMoveDeviceUserId();
		string authPass = shaveInvalidStrings( inputAuthPass.text );
		
		if(lbAlert != null)
		{
			UILabel label = lbAlert.GetComponent<UILabel>();
			label.text = string.Empty;
		}

		if(string.IsNullOrEmpty(authPass))
		{
			csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetString( "CM000092"), (string key) => {return; }, null);
			return;
		}

		if(!csAssistFunc.IsAuthCode(authPass))
		{
			csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetString("CM000094"), (string key) => {return; }, null);
			return;
		}

		if(authPass.Length != 4)
		{
			csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetString("CM000095"), (string key) => {return; }, null);
			return;
		}
		
		sendRegistMoveDevice(authCode, authPass);
	}

	#region NetWork
	
	void sendRegistMoveDevice( string authCode, string authPass )
	{
		// Only the password is encrypted, as UTF-8; the ID is sent as is. nameValues alternates
		// field name and value.
		authPass = csFileManager.EncriptString( authPass, Encoding.UTF8 );	

		string[] nameValues = { "auth_code", authCode ,"auth_pass", authPass };
		// receiveData handles a successful response and receiveLoginError an error response.
		C.GM().NetMgr.SendPacket( nameValues,  csNetManager.Url_Type.MyRegistMoveDevice, this.gameObject, this.receiveData, this.receiveLoginError);
	}

	bool receiveData(csNetManager.Url_Type type, string jsonStr )
	{
		// Returns false only when no body arrived; any non-empty body returns true, whether or not
		// jsoResultCheck passes.
		if(jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}
		
		JSONObject result_data = new JSONObject(jsonStr);

		if(jsoUtil.jsoResultCheck(result_data))
		{
			switch ( type )
			{
				case csNetManager.Url_Type.MyRegistMoveDevice:
				{
					csGameManager gm = C.GM();
					// The success popup is shown and subscribers are notified before OnCancel
					// closes or destroys this page.
					csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM000096")) ;
					if(this.evPageMoveDevice != null)
					{
						this.evPageMoveDevice();
					}
					OnCancel();
				}
				break;				
			}			
		}
		
		return true;
	}	
		
	bool receiveLoginError(csNetManager.Url_Type type, string errorMessage ) 
	{	
		// Shows the res_message field of the error JSON in an OK popup; an empty message returns
		// false and shows nothing.
		if(string.IsNullOrEmpty(errorMessage))
		{
			return false;
		}
		
		JSONObject json_data = new JSONObject(errorMessage);
		csPopup.showPopupOK(string.Empty, string.Empty, jsoUtil.jsoStringRead(json_data, "res_message"), (string key) => {return; }, null);
		return true;
	}

	#endregion

#endregion
}
