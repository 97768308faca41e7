using UnityEngine;

/// <summary>
/// Layout settings and printed-size measure for horizontal message labels (csUIHorizonLabel).
/// UpdateNGUIText on a label copies its settings here; CalculatePrintedSize then measures text with
/// them. Wide (CJK) characters take a full font width, others half.
/// </summary>
public static class csNGUIHorizonText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	public static int fontSize = 16;
	public static float spacingX = 0f;
	public static float spacingY = 0f;
	public static int rectWidth = 1000000;
	public static Alignment alignment = Alignment.Left;

	public static float GetGlyphWidth(char ch)
	{
		return ch < 0x2000 ? fontSize * 0.5f : fontSize;
	}

	/// <summary>
	/// Width of the longest line and height of all lines, wrapping at rectWidth. Colour tags such as
	/// "[FF0000]" and "[-]" take no space.
	/// </summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return Vector2.zero;
		}
		text = csAssistFunc.strSubRegex(text, @"\[[0-9A-Fa-f]{6,8}\]");
		text = csAssistFunc.strSubRegex(text, @"\[-\]");

		float maxWidth = 0f;
		int lines = 0;
		foreach (string line in text.Split('\n'))
		{
			float x = 0f;
			lines++;
			foreach (char ch in line)
			{
				float w = GetGlyphWidth(ch) + spacingX;
				if (x > 0f && x + w > rectWidth)
				{
					if (x > maxWidth) maxWidth = x;
					x = 0f;
					lines++;
				}
				x += w;
			}
			if (x > maxWidth) maxWidth = x;
		}
		return new Vector2(maxWidth, lines * fontSize + (lines - 1) * spacingY);
	}
}
