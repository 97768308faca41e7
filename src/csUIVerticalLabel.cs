using UnityEngine;

/// <summary>
/// Vertical (tategaki) message label: characters run top to bottom and columns run right to left.
/// _maxHeight caps a column's height, _minHeight is the shortest column the frame keeps, and
/// _offsetDrawPosX shifts the drawn text sideways inside the frame.
/// </summary>
public class csUIVerticalLabel : UILabel
{
	public float _maxHeight = 0f;

	public int _minHeight = 0;

	public float _offsetDrawPosX = 0f;

	/// <summary>
	/// Columns width by tallest column of the current text, laid out vertically.
	/// </summary>
	public new Vector2 printedSize
	{
		get
		{
			int columns;
			int height = measure(text, out columns);
			if (columns == 0)
			{
				return Vector2.zero;
			}
			float w = columns * fontSize + (columns - 1) * spacingX;
			return new Vector2(w, height);
		}
	}

	/// <summary>
	/// Height of the tallest column the given text (story codes such as "@f:30@" removed) takes,
	/// with columns broken at _maxHeight. An empty argument measures the label's own text.
	/// </summary>
	public int getTextHeight(string codes)
	{
		string str = string.IsNullOrEmpty(codes) ? text : stripCodes(codes);
		int columns;
		return measure(str, out columns);
	}

	private int columnLimit()
	{
		float limit = (_maxHeight > 0f) ? _maxHeight : height;
		return (limit > 0f) ? (int)limit : int.MaxValue;
	}

	/// <summary>
	/// Lays the text into columns: a newline or a full column starts the next one.
	/// </summary>
	private int measure(string str, out int columns)
	{
		columns = 0;
		if (string.IsNullOrEmpty(str))
		{
			return 0;
		}
		str = csAssistFunc.strSubRegex(str, @"\[[0-9A-Fa-f]{6,8}\]");
		str = csAssistFunc.strSubRegex(str, @"\[-\]");

		int limit = columnLimit();
		float step = fontSize + spacingY;
		float tallest = 0f;
		foreach (string line in str.Split('\n'))
		{
			float y = 0f;
			columns++;
			foreach (char ch in line)
			{
				if (y > 0f && y + fontSize > limit)
				{
					if (y > tallest) tallest = y;
					y = 0f;
					columns++;
				}
				y += step;
			}
			if (y > tallest) tallest = y;
		}
		if (tallest > 0f)
		{
			tallest -= spacingY;
		}
		return Mathf.CeilToInt(tallest);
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
