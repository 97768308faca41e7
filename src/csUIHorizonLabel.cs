using UnityEngine;

/// <summary>
/// Horizontal message label. _maxHeight and _minHeight hold the longest and shortest line length
/// (the names are shared with csUIVerticalLabel, where they limit the column height). With
/// IsAutoFixWidth the label width follows the text between those two limits.
/// </summary>
public class csUIHorizonLabel : UILabel
{
	public bool IsAutoFixWidth = false;

	public float _maxHeight = 0f;

	public int _minHeight = 0;

	public new csNGUIHorizonText.Alignment alignment = csNGUIHorizonText.Alignment.Left;

	/// <summary>
	/// Copies this label's font size, spacing, alignment and wrap width to csNGUIHorizonText, so its
	/// CalculatePrintedSize measures as this label lays out.
	/// </summary>
	public new void UpdateNGUIText()
	{
		csNGUIHorizonText.fontSize = fontSize;
		csNGUIHorizonText.spacingX = 0f;
		csNGUIHorizonText.spacingY = spacingY;
		csNGUIHorizonText.alignment = alignment;
		int wrap = (_maxHeight > 0f) ? (int)_maxHeight : width;
		csNGUIHorizonText.rectWidth = (wrap > 0) ? wrap : 1000000;
	}

	/// <summary>
	/// Width of the longest line of the given text (story codes such as "@f:30@" removed), wrapped
	/// at _maxHeight. An empty argument measures the label's own text.
	/// </summary>
	public int getTextWidth(string codes)
	{
		string str = string.IsNullOrEmpty(codes) ? text : stripCodes(codes);
		UpdateNGUIText();
		Vector2 size = csNGUIHorizonText.CalculatePrintedSize(str);
		int w = Mathf.CeilToInt(size.x);

		if (IsAutoFixWidth)
		{
			int fit = Mathf.Max(w, _minHeight);
			if (_maxHeight > 0f)
			{
				fit = Mathf.Min(fit, (int)_maxHeight);
			}
			width = fit;
		}
		return w;
	}

	private static string stripCodes(string str)
	{
		str = csUIVerticalLabelSpriteFixer.strSubSpeedCode(str);
		str = csUIVerticalLabelSpriteFixer.strSubColorCode(str);
		if (str == null)
		{
			return string.Empty;
		}
		return str.Replace("@d:@", string.Empty).Replace("@b:@", string.Empty).Replace("@/b:@", string.Empty);
	}
}
