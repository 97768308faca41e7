using System;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

/**
 * 접속 로그 매니저
 * <br/># 어플리케이션 실행되었지만 게임실행되지 않은 초기 활성화 로그<br/>
 * <br/>- 로그를 보낸 후 성공하면 실패 목록 파일이 없어지도록...<br/>
 * activatelogfailedlist.ztx
 * <pre>
 *	yyyyMMdd HHmmss:actType;
 *	I=Initial
 *	C=Comeback
 * </pre>
 */
public class csActiveLogManager : MonoBehaviour {

	#region Define

	private const string kDATE_FORMAT = "yyyyMMdd HHmmss";
	private const string kACTIVATELOG_FILENAME = "activatelogfailedlist.ztx";
	
	private const char kCOL_SP = ':';
	private const char kRET_SP = ';';

	#endregion define

	#region Variables

	/// <summary>
	/// I	Initial		활성화 최초 실행<br/>
	/// C	Comeback	컴백 후 최초 실행
	/// </summary>
	public static readonly string kACTIVE_TYPE_INITIAL = "I";
	public static readonly string kACTIVE_TYPE_COMEBACK = "C";

	#endregion variables

	#region Methods

	public void Send(string actType)
	{
		if(C.IsActiveLogDebugLog == true)
		{
			MyDebug.Log("******************************* csActiveLogManager Send: type=" + actType);
		}
		// Activate 로그 보낸다.
		this.sendActivateLog(actType);
	}

	#region --------------------------------------
	#region Save & Load & Send


	/**
	 * 활성화 로그를 보낸다.
	 * 이전에 실패한 로그에 이번 로그를 덧붙여 파일에 저장한 후 서버에 보낸다.
	 */
	private void sendActivateLog(string actType)
	{
		string str = null;
		DateTime deviceDate = csTimeChecker.getInstance.getDeviceDate();
		
		str = deviceDate.ToString(kDATE_FORMAT);

		// -- 실패한 것을 가져온다.
		string readFileActivateLog = csFileManager.readFile(kACTIVATELOG_FILENAME);
		// Each record is "yyyyMMdd HHmmss:type;" appended to earlier unsent ones, e.g. "20240101
		// 093000:I;" followed by a second record. A null read concatenates as empty.
		string requestData = readFileActivateLog + str + kCOL_SP + actType + kRET_SP;

		if(C.IsActiveLogDebugLog == true)
		{
			MyDebug.Log("csActiveLogManager sendActiveLog requestData:" + requestData);			
		}
		// The file is written before sending, so if the send fails or the app quits, this record
		// is still on disk for the next attempt.
		csFileManager.writeFile(kACTIVATELOG_FILENAME, requestData);
		
		string[] parameters = new string[]{"activate_log", requestData};
		C.GM().NetMgr.SendBackgroundPacket(parameters, 
		                                   csNetManager.Url_Type.UserSetActiveLog, 
		                                   gameObject, 
		                                   new Func<csNetManager.Url_Type, string, bool>(receiveData), 
		                                   new Func<csNetManager.Url_Type, string, bool>(receiveError));
	}

	/// <summary>
	/// 활성화 로그 응답을 처리한다.
	/// </summary>
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// An empty response returns false and leaves the file, so records are resent next time.
		if(jsonStr == null || jsonStr.Equals(string.Empty) == true)	
		{
			return false;
		}
		
		if(C.IsActiveLogDebugLog == true)
		{
			MyDebug.Log ("csActiveLogManager receiveData: " + jsonStr);
		}		

		JSONObject obj = new JSONObject(jsonStr);
		if(obj.jsoResultCheck() == true)
		{
			if(C.IsActiveLogDebugLog == true)
			{
				MyDebug.Log ("csActiveLogManager receiveData success");
			}			
			// 보내기에 성공했으니, 실패 목록 파일을 지운다.
			csFileManager.deleteFile (kACTIVATELOG_FILENAME);
		}
		else
		{
			if(C.IsActiveLogDebugLog == true)
			{
				MyDebug.Log ("csActiveLogManager receiveData failed");
			}						
		}
		// Returns true for any non-empty response, even when the result check fails and the file
		// is kept.
		return true;
	}

	private bool receiveError(csNetManager.Url_Type type, string errorMessage)
	{
		if(string.IsNullOrEmpty(errorMessage) == true)	
		{
			return false;
		}
		
		if(C.IsActiveLogDebugLog == true)
		{
			MyDebug.Log ("csActiveLogManager receiveError "+errorMessage);
		}
		// The file is kept on error, so all records are resent with the next Send.
		return true;
	}

	#endregion Save & Load & Send
	#endregion --------------------------------------
	#endregion methods

}
