/*
 * Holds one liar entry for a story result: a character number plus survey, judgement and thumbnail
 * text. Init fills every field in one call, Clear resets them, and the two sprite-name properties
 * map the character number to fixed sprite names.
 */
using CodeStage.AntiCheat;

public class csStoryResultLiarInfo
{
	private int _charNo;
	private string _thumbChar;
	private string _thumbMessage;
	private string _charSurvey;
	private string _judgement;

	public csStoryResultLiarInfo()
	{
	}

	public int CharNo
	{
		get { return _charNo; }
	}

	public string ThumbChar
	{
		get { return _thumbChar; }
	}

	public string ThumbMessage
	{
		get { return _thumbMessage; }
	}

	/// <summary>
	/// Character 2 maps to the butler sprite and 5 to the doctor. Every other number, including 0
	/// after Clear, maps to the "al" sprite. CharSpriteName follows the same mapping.
	/// </summary>
	public string BGSpriteName
	{
		get
		{
			if (_charNo == 1) { return "bg_doubt_al"; }
			if (_charNo == 2) { return "bg_doubt_batlar"; }
			if (_charNo == 3) { return "bg_doubt_al"; }
			if (_charNo == 4) { return "bg_doubt_al"; }
			if (_charNo == 5) { return "bg_doubt_doctor"; }
			if (_charNo == 6) { return "bg_doubt_al"; }
			return "bg_doubt_al";
		}
	}

	public string CharSpriteName
	{
		get
		{
			if (_charNo == 1) { return "chara_doubt_al"; }
			if (_charNo == 2) { return "chara_doubt_batlar"; }
			if (_charNo == 3) { return "chara_doubt_al"; }
			if (_charNo == 4) { return "chara_doubt_al"; }
			if (_charNo == 5) { return "chara_doubt_doctor"; }
			if (_charNo == 6) { return "chara_doubt_al"; }
			return "chara_doubt_al";
		}
	}

	public string CharSurvey
	{
		get { return _charSurvey; }
	}

	public string Judgement
	{
		get { return _judgement; }
	}

	/// <summary>
	/// Survey and judgement become empty strings, but both thumbnail fields become null, so callers
	/// must allow for both kinds of empty.
	/// </summary>
	public void Clear()
	{
		this._charNo = 0;
		this._charSurvey = string.Empty;
		this._judgement = string.Empty;
		this._thumbChar = null;
		this._thumbMessage = null;
	}

	public void Init(int charNo, string charSurvey, string judgement, string thumbChar, string thumbMessage)
	{
		this._charNo = charNo;
		this._charSurvey = charSurvey;
		this._judgement = judgement;
		this._thumbChar = thumbChar;
		this._thumbMessage = thumbMessage;
	}
}
