using UnityEngine;

public class SchemeCreater : MonoBehaviour
{
    /// <summary>
	/// 메일 주소 Url을 구한다.
	/// </summary>
	/// <returns>The mail URL.</returns>
	/// <param name="title">Title.</param>
	/// <param name="body">Body.</param>
	public static string createMailUrl(string title, string body)
    {
        //문장은 |으로 개행됨.
        string[] arrStrs = body.Split('|');
        // Each '|'-separated segment is escaped on its own and followed by an escaped CR LF, so
        // "a|b" yields a, CR LF, b, CR LF, with a line break after the last segment too.
        body = string.Empty;
        foreach (string str in arrStrs)
        {
            body += WWW.EscapeURL(str).Replace("+", "%20");
            body += WWW.EscapeURL("\r\n");
        }
        // The body was escaped segment by segment above and is not escaped again; only the title
        // is escaped here.
        return "mailto:?subject=" + WWW.EscapeURL(title).Replace("+", "%20") + "&body=" + body;
    }

    /// <summary>
	/// 카카오톡 Url을 구한다.
	/// </summary>
	/// <returns>The kakao URL.</returns>
	/// <param name="message">Message.</param>
	/// <param name="url">URL.</param>
	/// <param name="appVer">App version.</param>
	/// <param name="appId">App identifier.</param>
	public static string createKakaoUrl(string message, string url, string appVer, string appId)
    {
       message = WWW.EscapeURL(message).Replace("+", "%20");
       // The url, appId and appVer values are inserted as given, so callers must pass values that
       // already fit a query string.
       return "kakaolink://sendurl?msg=" + message + "&url=" + url + "&appid=" + appId + "&appver=" + appVer;
    }

    public static string stringEncodeUTF8(string str)
    {
        System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
        byte[] encodedBytes = utf8.GetBytes(str);
        string encodedStr = utf8.GetString(encodedBytes);
        return encodedStr;
    }

    /// <summary>
	/// 라인 Url을 구한다.
	/// </summary>
	/// <returns>The line URL.</returns>
	/// <param name="message">Message.</param>
	/// <param name="url">URL.</param>
	/// <param name="appVer">App version.</param>
	/// <param name="appId">App identifier.</param>
	public static string createLineUrl(string message, string url, string appVer, string appId)
    {
        string spl = "\n";
        // The message and url are escaped separately and then joined by an escaped newline, so
        // they land on two lines of the shared text.
        message = WWW.EscapeURL(message);
        url = WWW.EscapeURL(url);
        spl = WWW.EscapeURL(spl);
        return "http://line.naver.jp/R/msg/text/?" + message + spl + url;
    }
    public static string createJumpWebpage(string url)
    {
        url = stringEncodeUTF8(url);
        return url;
    }
}
