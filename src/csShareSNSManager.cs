/*
 * Hands one share request to an Android Java plugin and reports the outcome through a ShareResult
 * callback. createManager builds a scene-persistent object and stores the callback, and a send
 * method records the pending service in _type before calling the static bridge. The plugin's
 * answer arrives at responseSuccess or responseFail, which match it against _type and then destroy
 * the object, so each manager serves a single share.
 */
using UnityEngine;

/// <summary>
/// SNSへのシェア
/// </summary>
public class csShareSNSManager : MonoBehaviour {

	#region 関数

	/// <summary>
	/// Receives true on success and false on failure; for a LINE failure on iPhone it is not
	/// called.
	/// </summary>
	public delegate void ShareResult(bool isSuccess);

	public enum SNSType
	{
		None,			// 補助
		Line,			// LINE
		Facebook,		// Facebook
		Twitter			// Twitter
	}

	#endregion

	#region 変数

	/// <summary>
	/// Holds the service whose answer is pending; responses naming another service are dropped, and
	/// it is reset to None after each response.
	/// </summary>
	private ShareResult _evResult;						// 結果親コールバック
	private SNSType _type;								// SNSタイプ

	#endregion

#region 初期化

	/// <summary>
	/// Names the new object SNSMGR, and the send methods pass that name to ShareListener as the
	/// response target; any response destroys it.
	/// </summary>
	public static csShareSNSManager createManager(ShareResult ev) {
		GameObject obj = new GameObject("SNSMGR");
		csShareSNSManager snsMgr = obj.AddComponent<csShareSNSManager>();

		snsMgr._evResult = ev;
		return snsMgr;
	}

	void Awake() {
		GameObject.DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Only resuming (pauseStatus false) matters here. On Android, a pending LINE share counts as
	/// success on return to the app, then the object is destroyed.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus) {
			return;
		}

		// Android版のLINEのみ、フォーカスが合った時にコールバックしてあげる
		if(_type == SNSType.Line && Application.platform == RuntimePlatform.Android) {
			_evResult(true);
			DestroyObject(gameObject);
			return;
		}
	}

	#endregion

	#region Twitter SMS Facebook

	/// <summary>
	/// Sets _type before calling the bridge so the later response can be matched to this request.
	/// </summary>
	public void sendTwitter(string text)
	{
		// リザルトメソッドを登録
		_type = SNSType.Twitter;
		csShareSNSManager.ShareListener(this.gameObject.name, "responseSuccess", "responseFail");
		csShareSNSManager.ShareTwitter(text);
		
		return;
	}
	
	// Share to Facebook.
	public void sendFacebook(string text, string url)
	{
		// リザルトメソッドを登録
		_type = SNSType.Facebook;
		csShareSNSManager.ShareListener(this.gameObject.name, "responseSuccess", "responseFail");
		csShareSNSManager.ShareFacebook(text, url);
		
		return;
	}
	
	// Share to Line.
	public void sendLine(string text)
	{
		_type = SNSType.Line;
		csShareSNSManager.ShareListener(this.gameObject.name, "responseSuccess", "responseFail");
		csShareSNSManager.ShareLine(text);

		return;
	}

#endregion

	#region Messageメソッド

	/// <summary>
	/// str is the service name sent back; the callback fires only if it matches _type, but the
	/// object is destroyed in every case, including an unknown name.
	/// </summary>
	public void responseSuccess(string str)
	{
		switch(str)
		{
		case "Line": 
			if(_type == SNSType.Line) {
					_evResult(true);
			}
			break;
		case "Twitter": 
			if(_type == SNSType.Twitter) {
				_evResult(true);
			}
			break;
		case "Facebook": 
			if(_type == SNSType.Facebook) {
				_evResult(true);
			}
			break;
		default: 
			break;
		}

		_type = SNSType.None;
		DestroyObject(gameObject);
		return;
	}
	
	public void responseFail(string str)
	{
		switch(str)
		{
		case "Line": 
			if(_type == SNSType.Line) {
				// On iPhone, a LINE failure shows an OK popup with string CM000119 instead of
				// calling _evResult.
				if(Application.platform == RuntimePlatform.IPhonePlayer) {
					csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM000119"));
				}
				else {
					_evResult(false);
				}
			}
			break;
		case "Twitter": 
			if(_type == SNSType.Twitter) {
				_evResult(false);
			}
			break;
		case "Facebook": 
			if(_type == SNSType.Facebook) {
				_evResult(false);
			}
			break;
		default: 
			break;
		}

		_type = SNSType.None;
		DestroyObject(gameObject);
		return;
	}
	
#endregion

#region 回線実装

	/**
	 * Twitterとかのレスポンスのリスナをセットする
	 * @param objName responseが返ってくるGameObjectの名前(Urlschemeの""に入る文字列)
	 * @param methodName 成功した時に返す、objNameに対して呼ばれるmethod
	 * @param failmethodName 失敗した時に返す、objNameに対して呼ばれるmetho
     */
	public static void ShareListener(string objName, string methodName, string failMethodName)
	{
		
	}
	
	/// <summary>
	/// Gets the current activity from UnityPlayer and calls the plugin's static method, disposing
	/// the Java references afterwards; only url reaches the plugin, and str is only logged.
	/// </summary>
	public static void ShareFacebook(string str, string url)
	{
		// Fecebook
		using (var pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var pluginIntent2 = new AndroidJavaClass("com.lannelia.sharesns.ShareSns"))
		{
			pluginIntent2.CallStatic("shareFB", activity, url);
			MyDebug.Log("FACEBOOK = " + str);
		}
	}
	
	public static void ShareTwitter(string str)
	{
		// Twitter
		using (var pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var pluginIntent2 = new AndroidJavaClass("com.lannelia.sharesns.ShareSns"))
		{
			pluginIntent2.CallStatic("shareTwitter", activity, str);
			MyDebug.Log("TWITTER = " + str);
		}
	}
	
	public static void ShareLine(string str)
	{
		// Line
		using (var pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var pluginIntent2 = new AndroidJavaClass("com.lannelia.sharesns.ShareSns"))
		{
			pluginIntent2.CallStatic<bool>("shareLine", activity, str);
			MyDebug.Log("LINE = " + str);
		}
	}
	
	public static bool isShareAppInstall(SNSType type)
	{
		using (var pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		
		using (var activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
		
		using (var pluginIntent2 = new AndroidJavaClass("com.lannelia.sharesns.ShareSns")) 
		{
			MyDebug.Log("isShareAppInstall = " + type);
			return pluginIntent2.CallStatic<bool>("isShareAppInstall", activity, (int)type);
		}
	}

#endregion
}
