/*
 * Shows one character's profile from a csCharProfileInfo: name and furigana labels, profile text,
 * three images and a favorite marker. createInstanceFromPrefab stores the profile and raises the
 * panel depth before Start runs, and Start reads the profile to fill and lay out the view.
 * OnFavorite sends the chosen favorite number to the server. receiveData then stores the server's
 * value in the shared status info and updates the marker.
 */
using System;

using UnityEngine;

public class csInformationPersonDetail : MonoBehaviour
{

	#region field
	
	csCharProfileInfo	_charProfileInfo;
	
	[SerializeField]
	UILabel 				_labelNameLast		= null;
	
	[SerializeField]
	UILabel 				_labelNameFirst		= null;

	[SerializeField]
	UILabel 				_labelFuriganaLast	= null;
	
	[SerializeField]
	UILabel 				_labelFuriganaFirst	= null;
	
	[SerializeField]
	UILabel 				_labelCodename		= null;
	
	[SerializeField]
	UILabel 				_labelProfile		= null;	
	
	[SerializeField]
	UITexture				_textureImage		= null;
	
	[SerializeField]
	UITexture				_textureImageBackground = null;
	
	[SerializeField]
	UITexture				_textureImageName	= null;

	[SerializeField]
	GameObject				_objFavoriteSpriteOn	= null;


	#endregion

	public csCharProfileInfo CharProfileInfo
	{
		get { return _charProfileInfo; }
	}

	public static csInformationPersonDetail createInstanceFromPrefab( csCharProfileInfo info )
	{
		csInformationPersonDetail obj = csAssistFunc.LoadTargetProjectPrefab<csInformationPersonDetail>(
					C.MAINROOT()
					, "Information"
					, "InformationPersonDetail");

		// Stored here, before Start runs, because Start reads it immediately.
		obj._charProfileInfo = info;

        // 表示の depth を＋１しておく
        UIPanel panel = obj.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            int d = csAssistFunc.getForegroundDepth();
            // One step above the current foreground depth, so the detail covers what is already
            // shown.
            panel.depth = ++d;
        }

		return obj;
	}
	// Use this for initialization
	void Start()
	{
		_labelNameLast.text				= _charProfileInfo.NameLast;
		_labelNameFirst.text			= _charProfileInfo.NameFirst;
		_labelFuriganaLast.text			= _charProfileInfo.FuriganaLast;   
		_labelFuriganaFirst.text        = _charProfileInfo.FuriganaFirst;           
		_labelCodename.text				= _charProfileInfo.Codename;			  
		_labelProfile.text				= _charProfileInfo.Profile;

		// The labels are resized to fit their text first, so the widths used below match the new
		// text.
		_labelNameLast.MakePixelPerfect();
		_labelNameFirst.MakePixelPerfect();
		_labelFuriganaLast.MakePixelPerfect();
		_labelFuriganaFirst.MakePixelPerfect();

		// The first name starts 20 units after the end of the last name, and each furigana label
		// is moved to its name's x plus half that name's width. E.g. a last name at x=0 with width
		// 100 puts the first name at x=120 and the last-name furigana at x=50.
		csAssistFunc.LocalTransformSetX( _labelNameFirst.transform, _labelNameLast.gameObject.transform.localPosition.x + _labelNameLast.width + 20 );
		csAssistFunc.LocalTransformSetX( _labelFuriganaLast.transform, _labelNameLast.transform.localPosition.x + _labelNameLast.width  *0.5f);
		csAssistFunc.LocalTransformSetX( _labelFuriganaFirst.transform, _labelNameFirst.transform.localPosition.x + _labelNameFirst.width *0.5f);

		_textureImage.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/"+_charProfileInfo.Image );
		_textureImage.MakePixelPerfect();
		
		_textureImageBackground.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/"+_charProfileInfo.ImageBackground );
		_textureImageBackground.MakePixelPerfect();	
		
		_textureImageName.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/"+_charProfileInfo.ImageName );
		_textureImageName.MakePixelPerfect();	
        
        int favoCharNo = C.GM().GameInfo.StatusInfo.FavoCharNo;
   		// The marker shows only when this character's number equals the stored favorite number.
   		_objFavoriteSpriteOn.SetActive(_charProfileInfo.CharNo == favoCharNo);
	}
	
	
	public void OnClose()
	{
		Destroy(gameObject);
	}
	
	
	public void OnFavorite()
	{
		int favoCharNo = _charProfileInfo.CharNo;
		// お気に入りのキャラのアイコンをトグルさせる
		if( C.GM().GameInfo.StatusInfo.FavoCharNo == favoCharNo )
		{
			// Tapping the current favorite again sends 0 instead of this character's number.
			favoCharNo = 0;
		}
		sendNoticeList(favoCharNo);			
	}
	
	void sendNoticeList(int favoCharNo)
	{
	    string[] param =
	    {
			"favo_char_no", favoCharNo.ToString()
	    };
        C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.MyRegistFavoCharNo, gameObject, receiveData);
	}
	
	bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if( jsonStr == null ||  jsonStr.Equals(string.Empty ))
		{
			return false;
		}		
		
		JSONObject jso = new JSONObject( jsonStr );
		
		if(jsoUtil.jsoResultCheck(jso))
		{
			switch( type)
			{
			case csNetManager.Url_Type.MyRegistFavoCharNo:
				// The marker and the shared status are set from the number the server returns, not
				// from the number that was requested.
				int favoCharNo    = jsoUtil.jsoIntRead(jso,"res_data","favo_char_no");
				C.GM().GameInfo.StatusInfo.FavoCharNo = favoCharNo;
				_objFavoriteSpriteOn.SetActive(_charProfileInfo.CharNo == favoCharNo);
				break;

			default:
				break;
			}
		}
		return true;
	}

}
