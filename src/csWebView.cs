// Stand-in for an outside service: the web view plugin (there is no browser; nothing is drawn).
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The web view over the game's screens. There is no browser here: loadurl opens a web view object
/// under the main root that holds the URL (every URL loaded is kept in LoadedUrls), loads the page
/// and shows its words in a label, and reports the load back to the callback (a failed load as an
/// error); CloseWebview removes it. The Show* methods open the game's pages in a
/// web view popup.
/// </summary>
public class csWebView : MonoBehaviour
{
	public static List<string> LoadedUrls = new List<string>();

	private static csWebView _current;

	private string _url;
	private IWebviewCallback _callback;

	public string Url { get { return _url; } }

	public static void loadurl(string url, IWebviewCallback callback, int top, int bottom, int left, int right)
	{
		CloseWebview();
		if (string.IsNullOrEmpty(url))
		{
			if (callback != null) callback.callbackError("no url");
			return;
		}

		GameObject obj = NGUITools.AddChild(C.MAINROOT());
		obj.name = "WebView";
		_current = obj.AddComponent<csWebView>();
		_current._url = url;
		_current._callback = callback;
		LoadedUrls.Add(url);
		_current.StartCoroutine(_current.load());
	}

	private IEnumerator load()
	{
		WWW www = new WWW(_url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			if (_callback != null) _callback.callbackError(www.error);
			yield break;
		}
		UILabel label = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
		label.name = "Page";
		label.text = Regex.Replace(Regex.Replace(System.Text.Encoding.UTF8.GetString(www.bytes), "<[^>]*>", " "), "\\s+", " ").Trim();
		if (_callback != null) _callback.callback(_url);
	}

	public static void CloseWebview()
	{
		if (_current != null)
		{
			Destroy(_current.gameObject);
		}
		_current = null;
	}

	public static void ShowTerms()
	{
		show("terms");
	}

	public static void ShowPrivacy()
	{
		show("privacy");
	}

	public static void ShowTokusho()
	{
		show("tokusho");
	}

	public static void ShowShikin()
	{
		show("shikin");
	}

	public static void ShowQNA()
	{
		show("qna");
	}

	public static void ShowInformation()
	{
		show("information");
	}

	public static void ShowDefaultNoticePage()
	{
		show("notice");
	}

	/// <summary>
	/// Opens the server's page of that name, for example C.URL_CURRENT + "/webview/terms".
	/// </summary>
	private static void show(string page)
	{
		csWebviewPopup.ShowPage(C.URL_CURRENT + "/webview/" + page);
	}
}
