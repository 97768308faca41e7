using UnityEngine;

/// <summary>
/// On a label with a link ("[url=...]text[/url]"), a click opens the link's address. The label
/// shows one link at most, so the first one is taken.
/// </summary>
public class OpenURLOnClick : MonoBehaviour
{
	private const string kURL_START = "[url=";

	void OnClick()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null || string.IsNullOrEmpty(label.text))
		{
			return;
		}
		string text = label.text;
		int start = text.IndexOf(kURL_START);
		if (start < 0)
		{
			return;
		}
		start += kURL_START.Length;
		int end = text.IndexOf(']', start);
		if (end > start)
		{
			Application.OpenURL(text.Substring(start, end - start));
		}
	}
}
