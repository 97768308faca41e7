using UnityEngine;

/// <summary>
/// Step-through tutorial overlay on the cover-flow map. KeyString is the string key of the first
/// message; step i shows the key numbered i after it (TU000010, TU000011, ...). One step is shown
/// per child of _steps (at least one). When the last step is passed the tutorial is marked done
/// under KeySave and hidden.
/// </summary>
public abstract class csStoryMapThiefViaCoverFlowTutorialBase : MonoBehaviour
{
	public abstract string KeySave { get; }
	public virtual string KeyString { get { return string.Empty; } }

	[SerializeField] protected UILabel _labelMessage;
	[SerializeField] protected GameObject[] _steps = new GameObject[0];

	private int _step = 0;
	private bool _isEnd = false;
	private bool _isActive = false;

	public bool IsEnd { get { return _isEnd; } }
	public bool IsActive { get { return _isActive; } }

	private int StepCount { get { return Mathf.Max(1, _steps.Length); } }

	public void Show()
	{
		_step = 0;
		_isEnd = false;
		_isActive = true;
		gameObject.SetActive(true);
		showStep();
	}

	public void Hide()
	{
		_isActive = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Tap on the overlay: the next step, or the end after the last one.
	/// </summary>
	public virtual void OnNext()
	{
		if (!_isActive)
		{
			return;
		}
		_step++;
		if (_step >= StepCount)
		{
			_isEnd = true;
			PlayerPrefs.SetInt(KeySave, 1);
			PlayerPrefs.Save();
			Hide();
			return;
		}
		showStep();
	}

	private void showStep()
	{
		for (int i = 0; i < _steps.Length; ++i)
		{
			_steps[i].SetActive(i == _step);
		}
		if (_labelMessage != null)
		{
			_labelMessage.text = csGameManager.GetString(messageKey(_step));
		}
	}

	/// <summary>
	/// The key of step i: the digits of KeyString plus i, with the same prefix and width.
	/// </summary>
	private string messageKey(int step)
	{
		string key = KeyString;
		int start = 0;
		while (start < key.Length && !char.IsDigit(key[start]))
		{
			start++;
		}
		if (start >= key.Length)
		{
			return key;
		}
		string digits = key.Substring(start);
		int number = csAssistFunc.ToInt(digits) + step;
		return key.Substring(0, start) + number.ToString(new string('0', digits.Length));
	}
}
