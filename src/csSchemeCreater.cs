/*
 * Builds share and store URLs whose encoding depends on the device key from C.getDevice(): "I",
 * "A" or "P". Mail links escape the subject and body differently on iOS/PC and Android. The tweet
 * and LINE links escape the message only on iOS and Android. The store link is fixed per platform,
 * with iOS as the fallback.
 */
using System;
using UnityEngine;

public class csSchemeCreater : MonoBehaviour {
	private const string KEY_IOS = "I";
	private const string KEY_ANDROID = "A";
	private const string KEY_PC = "P";

	/// <summary>
	/// iOS向けにエンコードする.
	/// </summary>
	/// <returns>The encode UT.</returns>
	/// <param name="str">String.</param>
	private static string stringEncodeUTF8( string str ) {
		
		
		// Encodes the string to UTF-8 bytes and decodes them back, returning the decoded text.
		System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding ();
		byte[] buf = enc.GetBytes ( str );
		
		return enc.GetString (buf);
	}

	/// <summary>
	/// メール.
	/// </summary>
	/// <returns>The mail URL.</returns>
	/// <param name="message">Message.</param>
	public static string createMailUrl(string title , string body ){

		string device = C.getDevice ();
		string message = string.Empty;
		
		if (device.Equals (KEY_IOS) || device.Equals (KEY_PC)) {
			string[] s = body.Split (' ');
			body = string.Empty;
			foreach (string value in s) {
				body += WWW.EscapeURL (value);
				body += "%20";
			}
		
            s = title.Split(' ');

            title = string.Empty;
            foreach (string value in s)
            {
                title += WWW.EscapeURL(value);
                title += "%20";
            }
            message += "mailto:?subject=" + title + "&body=" + body;
		} else if (device.Equals (KEY_ANDROID)) {
			//Andoroidは、カンマをメール本文に書くと、Escape文字が入ってしまうため、
			//横棒（いわゆる音引）を代わりに利用する。
			//音引自体は、句読点として正式に利用が認められているため、
			//今後特に問題はないと思われる。

			string[] s = body.Split ('|');

			// On Android, '|' marks line breaks. Each segment is escaped, has '+' turned into %20,
			// and is followed by an escaped CR LF, so "a|b" yields a, CRLF, b, CRLF.
			body = string.Empty;
			foreach (string value in s) {
				body += WWW.EscapeURL (value).Replace("+", "%20");
				body += WWW.EscapeURL ("\r\n");
			}
			// The subject is escaped as one piece, spaces becoming %20 through the same
			// replacement, with no trailing separator.
			message += "mailto:?subject=" + WWW.EscapeURL(title).Replace("+", "%20") + "&body=" + body;

		}

		// A device key matching none of the three constants returns an empty string.
		return message;
	}
	/// <summary>
	/// ツイート用URLの作成.
	/// </summary>
	/// <returns>The twitter URL.</returns>
	/// <param name="message">Message.</param>
	public static string createTwitterUrl( string message ){

		string device = C.getDevice();
		// iOS and Android escape the whole message, so spaces become '+'. PC, and any other key,
		// passes the message through unescaped.
		if (device.Equals (KEY_IOS)) {

			message = WWW.EscapeURL( message );
		}else if (device.Equals (KEY_ANDROID)){

			message = WWW.EscapeURL(message );
		}else if( device.Equals( KEY_PC )){
			
		}

		string url = "https://twitter.com/intent/tweet?text=" + message;
		
		return url;
	}

	/// <summary>
	/// LIENが起動できるURLを作成して返す.
	/// </summary>
	/// <returns>The line URL.</returns>
	/// <param name="message">Message.</param>
	public static string createLineUrl( string message ){

		string device = C.getDevice();
		// Follows the same escaping rule as createTwitterUrl, and the message is appended directly
		// after the '?'.
		if (device.Equals (KEY_IOS)) {
			
			message = WWW.EscapeURL( message );
		}else if (device.Equals (KEY_ANDROID)){
			
			message = WWW.EscapeURL( message );
		}else if( device.Equals( KEY_PC )){
			
		}
		
		return "http://line.naver.jp/R/msg/text/?" + message;
	}

	/// <summary>
	/// しのびあい！連絡クノイチのURLを表示.
	/// </summary>
	/// <returns>The shinobi URL.</returns>
	public static string createShinobiUrl(){
		string device = C.getDevice();
		// Android gets the Play store link; iOS and every other key get the App Store link.
		if (device.Equals (KEY_IOS)) {
			//決まったURL.
			return "https://itunes.apple.com/us/app/example-app/id000000000?l=ko&ls=1&mt=8";
		}else if (device.Equals (KEY_ANDROID)){
			//決まったURL
			return "https://play.google.com/store/apps/details?id=com.example.app";
		}

		//開発用.iOS
		return "https://itunes.apple.com/us/app/example-app/id000000000?l=ko&ls=1&mt=8";
	}
}
