using UnityEngine;

/// <summary>
/// Typewriter on the UILabel of this object: SetText shows the text a few characters at a time
/// (charsPerSecond, on the frame time) and reports the end through evFinishTypeEffect. Stop shows
/// the whole text at once. While characters are still to come the object counts as busy.
/// </summary>
public class TypeEffect : MonoBehaviour, IStandInBusy
{
	public delegate void FinishTypeEffect();
	public event FinishTypeEffect evFinishTypeEffect;

	/// <summary>
	/// Mouth frame for the speaking character (uImgNo of SetText) while the text runs.
	/// </summary>
	public delegate void SetAnimationFrame(int uImgNo, float frame);
	public event SetAnimationFrame evSetAnimationFrame;

	public int charsPerSecond = 20;

	/// <summary>
	/// The text still to come is kept in the label, invisible, so the label keeps its final
	/// size and position while typing.
	/// </summary>
	public bool isCenteringStaticPosition = false;

	/// <summary>True once the whole text is shown.</summary>
	public bool boolDon = true;

	/// <summary>The text being typed; null before the first SetText.</summary>
	public string mText = null;

	private UILabel _label;
	private int _uImgNo;
	private int _shown;
	private float _time;

	public bool IsBusy
	{
		get { return !boolDon && this.enabled && this.gameObject.activeInHierarchy; }
	}

	void Awake()
	{
		_label = this.gameObject.GetComponent<UILabel>();
	}

	public void SetText(string text, int uImgNo = 0)
	{
		if (_label == null)
		{
			_label = this.gameObject.GetComponent<UILabel>();
		}
		mText = text != null ? text : string.Empty;
		_uImgNo = uImgNo;
		_shown = 0;
		_time = 0f;
		boolDon = mText.Length == 0;
		updateLabel();
	}

	/// <summary>
	/// Ends the typing: the whole text shows and the end is reported.
	/// </summary>
	public void Stop()
	{
		if (mText == null || boolDon)
		{
			return;
		}
		_shown = mText.Length;
		finish();
	}

	void Update()
	{
		if (boolDon || mText == null)
		{
			return;
		}

		_time += Time.deltaTime;
		int count = Mathf.Min(mText.Length, (int)(_time * Mathf.Max(1, charsPerSecond)));
		if (count == _shown)
		{
			return;
		}
		_shown = count;

		if (_shown >= mText.Length)
		{
			finish();
			return;
		}

		updateLabel();
		if (_uImgNo > 0 && evSetAnimationFrame != null)
		{
			// Mouth opens and closes with every character.
			evSetAnimationFrame(_uImgNo, (_shown % 2 == 0) ? 0f : 1f);
		}
	}

	private void finish()
	{
		boolDon = true;
		updateLabel();
		if (evFinishTypeEffect != null)
		{
			evFinishTypeEffect();
		}
	}

	private void updateLabel()
	{
		if (_label == null)
		{
			return;
		}
		int count = Mathf.Min(_shown, mText.Length);
		// A line break or NGUI code is never cut in half: the cut moves past a "[...]" code.
		int cut = count;
		int open = mText.LastIndexOf('[', Mathf.Max(0, cut - 1));
		if (open >= 0 && open < cut)
		{
			int close = mText.IndexOf(']', open);
			if (close >= cut)
			{
				cut = close + 1;
			}
		}
		if (boolDon)
		{
			cut = mText.Length;
		}

		string visible = mText.Substring(0, cut);
		if (isCenteringStaticPosition && cut < mText.Length)
		{
			visible += "[00000000]" + mText.Substring(cut) + "[-]";
		}
		_label.text = visible;
	}
}
