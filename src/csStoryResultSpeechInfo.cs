/*
 * Holds one speech entry for a story result (id, character number, text, judgement); Init sets all
 * four fields and Clear resets them to "" and 0.
 */
using CodeStage.AntiCheat;

public class csStoryResultSpeechInfo
{
	private string _speechId;
	private int _charNo;
	private string _speech;
	private string _judgement;

	public csStoryResultSpeechInfo()
	{
	}

	public string SpeechId
	{
		get { return _speechId; }
	}

	public int CharNo
	{
		get { return _charNo; }
	}

	public string Speech
	{
		get { return _speech; }
	}

	public string Judgement
	{
		get { return _judgement; }
	}

	public void Clear()
	{
		this._speechId = string.Empty;
		this._charNo = 0;
		this._speech = string.Empty;
		this._judgement = string.Empty;
	}

	public void Init(string speechId, int charNo, string speech, string judgement)
	{
		this._speechId = speechId;
		this._charNo = charNo;
		this._speech = speech;
		this._judgement = judgement;
	}
}
