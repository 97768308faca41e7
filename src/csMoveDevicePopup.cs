/*
 * Shows the popup where a user types a move-device code and password and sends them to the server
 * as a transfer attempt. showPopup builds the prefab under the main-root object at the Z held in
 * the static posZ, and Init stores the tutorial key and sets the mode to Try. Update strips
 * whitespace from both fields every frame. OnOk validates them, writing any problem into the alert
 * label, before sendTryMoveDevice posts. On success, once the user taps OK, the stored user info
 * is cleared and the game returns to the login scene. csMoveDevicePage derives from this class and
 * reuses its fields, shaveInvalidStrings and OnCancel.
 */
using System;
using System.Text;
using UnityEngine;

public class csMoveDevicePopup : csPopupComponentBase
{
	#region delegate

	public delegate void PopupMoveDevice();

	public event PopupMoveDevice evPopupMoveDevice=null;

	#endregion

	#region enum

	public enum MoveDeviceTypeKind
	{
		Regist,
		Try,
	}

	#endregion

	#region field

	/// <summary>
	/// defaultPosZ is the cap rollbackPosZ applies to posZ, and posOffset is the step it adds each
	/// time.
	/// </summary>
	const int defaultPosZ = -660;
	const int posOffset = 30;
	
	/// <summary>
	/// Assigned in the prefab. Start and Update skip any of these that are null, while OnOk reads
	/// inputAuthCode, inputAuthPass and lbAlert directly.
	/// </summary>
	public UIInput inputAuthCode;
	public UIInput inputAuthPass;
	public GameObject lbAuthCode;	
	public GameObject lbAuthPass;	
	public UILabel labelAuthCodePlaceholder;
	public UILabel labelAuthPassPlaceholder;
	public GameObject lbAlert;	
	public GameObject imgbtnCancel;
	private UIPanel _panel;
	protected string _key;
	protected MoveDeviceTypeKind _moveDeviceType;
	/// <summary>
	/// Shared by every instance: createInstance places each new popup at this Z, and rollbackPosZ
	/// raises it by posOffset but not past defaultPosZ.
	/// </summary>
	static int posZ = -630; 

	#endregion

	#region property

	#endregion

	#region method

	/// <summary>
	/// Init runs before Unity's Start, so _key is set by the time Start checks the tutorial.
	/// </summary>
	public static csMoveDevicePopup showPopup( string key)
	{		
		GameObject popup = getPopup();
		if(popup != null)
		{
			csMoveDevicePopup tPopup = popup.GetComponent<csMoveDevicePopup>();
			tPopup.Init(key);
		}	
		
		return popup.GetComponent<csMoveDevicePopup>();	
	}
	
	private static GameObject getPopup()
	{
		GameObject parent = GameObject.FindWithTag(C.STR_TAG_MAINROOT);

		if(parent == null)
		{
			Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
			return null;
		}
	
		string path = C.STR_PATH_PREFABS_PROJECT +  "/Common/MoveDevicePopup"; 
		return createInstance(parent, path);
	} 

	private static GameObject createInstance(GameObject parent, string path)
	{
		GameObject popup = (GameObject)NGUITools.AddChild(parent, ((GameObject)Resources.Load(path)));
		// Starts at 1% scale before ScaleAnimationShow runs, and gets a depth one above the
		// frontmost panel.
		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1 );
		csAssistFunc.LocalTransformSetZ(popup.transform, posZ );
		csAssistFunc.ScaleAnimationShow(popup );

		UIPanel panel = popup.GetComponent<UIPanel>();
		panel.depth = csAssistFunc.getForegroundDepth() + 1;
		return popup;
	}

	void Start()
	{		
		if(string.IsNullOrEmpty(this._key) == false)
		{
			csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Popup, this._key );
		}

		bool useClose = false;
		addFadeBlackImg(this.gameObject, useClose );
		
		if(inputAuthCode != null)
		{
			inputAuthCode.value = string.Empty;
		}
		
		if(inputAuthPass != null)
		{
			inputAuthPass.value = string.Empty;
		}
		
		if(this._panel == null)
		{
			this._panel = this.gameObject.GetComponent<UIPanel>();
		}
	} 

	void Init( string key )
	{		
		_key = key;	
		_moveDeviceType = MoveDeviceTypeKind.Try;
	}

	void OnDestory()
	{
		this.evPopupMoveDevice = null;
	}

	/// <summary>
	/// Each frame, strips the text of both fields and shows each placeholder only while its field
	/// is empty.
	/// </summary>
	void Update()
	{		
		if(this.inputAuthCode != null)
		{
			inputAuthCode.text = shaveInvalidStrings( inputAuthCode.text );
		}

		if(this.inputAuthPass != null)
		{
			inputAuthPass.text = shaveInvalidStrings( inputAuthPass.text );
		}

		if( this.labelAuthCodePlaceholder != null)
		{
			this.labelAuthCodePlaceholder.gameObject.SetActive(string.IsNullOrEmpty(inputAuthCode.text));
		}

		if( this.labelAuthPassPlaceholder != null)
		{
			this.labelAuthPassPlaceholder.gameObject.SetActive(string.IsNullOrEmpty(inputAuthPass.text));
		}
	}

	protected string shaveInvalidStrings(string org)
	{
		string text = org;
		text = text.Replace(" ", string.Empty);
		text = text.Replace("　", string.Empty);
		text = text.Replace("\n", string.Empty);
		return text;
	}

	/// <summary>
	/// Steps posZ back before closing through OnBack.
	/// </summary>
	public virtual void OnCancel()
	{		
		rollbackPosZ();
		OnBack();
	}

	/// <summary>
	/// Validation stops at the first failure and writes its message into lbAlert, in this order:
	/// empty password, empty code, password format, code format. Unlike csMoveDevicePage, there is
	/// no length check here.
	/// </summary>
	public virtual void OnOk()
	{
		string authCode = shaveInvalidStrings( inputAuthCode.text );
		string authPass = shaveInvalidStrings( inputAuthPass.text );	
		UILabel label = lbAlert.GetComponent<UILabel>(); 
		label.text = string.Empty;
		
		if(string.IsNullOrEmpty(authPass))
		{
			label.text = csGameManager.GetString( "CM000092");
			return;
		}

		if(string.IsNullOrEmpty(authCode))
		{
			label.text = csGameManager.GetString( "CM000091");
			return;
		}		

		if(!csAssistFunc.IsAuthCode(authPass))
		{
			label.text = csGameManager.GetString("CM000094");
			return;
		}

		if(!csAssistFunc.IsAuthCode(authCode))
		{
			label.text = csGameManager.GetString("CM000093");
			return;
		}	
		
		sendTryMoveDevice(authCode, authPass);
	}

	#region NetWork
	
	void sendTryMoveDevice( string authCode, string authPass )
	{
		// Only the password is encrypted, as UTF-8; nameValues alternates field name and value.
		authPass = csFileManager.EncriptString( authPass, Encoding.UTF8 );	

		string[] nameValues = { "auth_code", authCode ,"auth_pass", authPass };
		C.GM().NetMgr.SendPacket( nameValues,  csNetManager.Url_Type.UserTryMoveDevice, this.gameObject, this.receiveData, this.receiveLoginError);
	}
	
	bool receiveData(csNetManager.Url_Type type, string jsonStr )
	{
		if(jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}
		
		JSONObject result_data = new JSONObject(jsonStr);

		if(jsoUtil.jsoResultCheck(result_data))
		{
			switch ( type )
			{
				case csNetManager.Url_Type.UserTryMoveDevice:
				{					
					csGameManager gm = C.GM();
					// The OK callback runs later, when the user taps OK; it clears the stored user
					// info and moves to the login scene without keeping a scene stack. Meanwhile
					// the event fires and this popup closes at once.
					csPopup.showFitPopupOK(string.Empty, string.Empty, csGameManager.GetString("CM000097"), (string key) => { //移行先端末でのご利用ありがとうございます。
								C.GM().GameInfo.UserInfo.ClearUserInfo();
					        	gm.MoveSceneNoStack(csGameManager.SceneState.LOGIN, new csSceneSwapData() ); //タイトル画面に遷移する。
					        }, null);
					if(this.evPopupMoveDevice != null)
					{
						this.evPopupMoveDevice();
					}
					rollbackPosZ();	
					OnBack();
				}
				break;				
			}			
		}
		// Returns true for any non-empty body, even when jsoResultCheck fails; returns false only
		// for a null or empty body.
		return true;
	}	
		
	/// <summary>
	/// Writes the error JSON's res_message into the alert label instead of opening a popup; an
	/// empty message returns false.
	/// </summary>
	bool receiveLoginError(csNetManager.Url_Type type, string errorMessage ) 
	{	
		if(string.IsNullOrEmpty(errorMessage))
		{
			return false;
		}
		
		JSONObject json_data = new JSONObject(errorMessage);
		UILabel label = lbAlert.GetComponent<UILabel>(); 
		label.text = jsoUtil.jsoStringRead(json_data, "res_message");
		return true;
	}

	#endregion

	/// <summary>
	/// Adds posOffset to the shared posZ and clamps it at defaultPosZ. From the initial -630,
	/// adding 30 gives -600, which is above -660, so posZ becomes -660.
	/// </summary>
	void rollbackPosZ()
	{
		posZ += posOffset;

		if(posZ > defaultPosZ)
		{
			posZ = defaultPosZ;
		}
	}
	#endregion
}
