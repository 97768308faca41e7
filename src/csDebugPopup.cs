/*
 * Pages through the debug history text, showing up to 10000 characters from _index. _index moves
 * in 300-character steps through an IMGUI button row. Because _index is static, the position
 * carries over between popup instances until CLEAR resets it.
 */
using UnityEngine;

public class csDebugPopup : csPopupComponentBase
{
	private static int _index = 0;

	private const int kPERPAGE = 10000;
	private const int kOFFSET = 300;

	[SerializeField]
	private UILabel _labelStr = null;

	[SerializeField]
	private UILabel _labelIndex = null;

	/// <summary>
	/// Init the log popup.
	/// </summary>
	public static void ShowDebugLogPopup()
	{
		GameObject obj = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common", "DebugPopup") as GameObject;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		_labelStr.text = getString();
	}

	private void OnGUI()
	{
		// The buttons are 70-pixel squares laid out left to right, starting at x = 150.
		float xStart = 150;
		float len = 70;

		if(GUI.Button(new Rect(xStart, 0, len, len), "CLEAR") == true)
		{
			OnClear();
		}

		xStart += len;
		if(GUI.Button(new Rect(xStart, 0, len, len), "<<") == true)
		{
			OnPrev2();
		}
		
		xStart += len;
		if(GUI.Button(new Rect(xStart, 0, len, len), "<") == true)
		{
			OnPrev();
		}
		
		xStart += len;
		if(GUI.Button(new Rect(xStart, 0, len, len), ">") == true)
		{
			OnNext();
		}

		xStart += len;
		if(GUI.Button(new Rect(xStart, 0, len, len), ">>") == true)
		{
			OnNext2();
		}
		
		xStart += len;
		if(GUI.Button(new Rect(xStart, 0, len, len), "X") == true)
		{
			OnBack();
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public void OnClear()
	{
		_index = 0;

		_labelStr.text = string.Empty;

		MyDebug.clearDebugHistoryString();
	}

	public void OnNext()
	{
		// With a length of 1000, _index goes 0 → 300 → 600 → 900 and then stops, since 900 is not
		// below 700. It therefore stays below the length.
		if(_index < MyDebug.getDebugHistoryString().Length-kOFFSET)
		{
			_index += kOFFSET;
		}

		_labelStr.text = getString();
	}

	public void OnPrev()
	{
		if(_index < kOFFSET)
		{
			_index = 0;
		}
		else
		{
			_index -= kOFFSET;
		}

		_labelStr.text = getString();
	}

	public void OnNext2()
	{
		// This moves ten steps, or 3000 characters, and stops early at the same bounds as a single
		// step.
		for(int i=0; i<10; i++)
		{
			OnNext();
		}
	}

	public void OnPrev2()
	{
		for(int i=0; i<10; i++)
		{
			OnPrev();
		}
	}

	private string getString()
	{
		int len = MyDebug.getDebugHistoryString().Length;

		if(len > kPERPAGE)
		{
			len = kPERPAGE;
		}

		// With a length of 25000 and _index at 20000, 5000 characters remain, so len becomes 5000.
		// With _index at 0, len stays at 10000.
		if ((MyDebug.getDebugHistoryString().Length - _index) <= kPERPAGE)
		{
			len = MyDebug.getDebugHistoryString().Length - _index;
		}

		_labelIndex.text = _index + " / " + MyDebug.getDebugHistoryString().Length;

		return MyDebug.getDebugHistoryString().Substring(_index, len);
	}
}
