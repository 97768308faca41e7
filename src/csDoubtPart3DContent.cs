/*
 * Plays the door scene of one doubt question and tells listeners when each timed part has
 * finished. The opening shows the question count, for example "2/5" for question 2 of 5. It raises
 * its event after _openingTime. A left or right choice swaps the door for the success or failure
 * object and raises its own event after _selectTime. ResetDoubtPart cancels any pending event and
 * restores the closed-door state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The door scene of the THIEF doubt part: the opening (door number of total), the action, and
/// the two answers (left = true, right = doubt). Each played part reports its end.
/// </summary>
public class csDoubtPart3DContent : MonoBehaviour
{
	public delegate void DoubtPart3DContentEvent();
	public event DoubtPart3DContentEvent evDoubtPart3DContentOpeningEnd;
	public event DoubtPart3DContentEvent evDoubtPart3DContentLeftTrueEnd;
	public event DoubtPart3DContentEvent evDoubtPart3DContentRightDoubtEnd;

	[SerializeField]
	private UILabel _labelNumber;
	[SerializeField]
	private GameObject _objDoor;
	[SerializeField]
	private GameObject _objSuccess;
	[SerializeField]
	private GameObject _objFailure;
	[SerializeField]
	private float _openingTime = 1.0f;
	[SerializeField]
	private float _selectTime = 1.0f;

	public void ResetDoubtPart()
	{
		// Stopping the coroutines drops any end event that has not fired yet, so a reset scene
		// never reports the end of an earlier play.
		StopAllCoroutines();
		_objDoor.SetActive(true);
		_objSuccess.SetActive(false);
		_objFailure.SetActive(false);
		_labelNumber.text = string.Empty;
	}

	public void PlayOpening(int totalNumber, int currentNumber)
	{
		_labelNumber.text = currentNumber.ToString() + "/" + totalNumber.ToString();
		// The event is read through a lambda when the timer ends, not now. Handlers added during
		// the wait are therefore still called.
		StartCoroutine(raiseAfter(_openingTime, () => evDoubtPart3DContentOpeningEnd));
	}

	public void PlayDoubtPartAction()
	{
		// Restores the door that showResult hides.
		_objDoor.SetActive(true);
	}

	public void SelectLeftTrue(bool isSuccess)
	{
		showResult(isSuccess);
		StartCoroutine(raiseAfter(_selectTime, () => evDoubtPart3DContentLeftTrueEnd));
	}

	public void SelectRightDoubt(bool isSuccess)
	{
		showResult(isSuccess);
		StartCoroutine(raiseAfter(_selectTime, () => evDoubtPart3DContentRightDoubtEnd));
	}

	private void showResult(bool isSuccess)
	{
		_objDoor.SetActive(false);
		_objSuccess.SetActive(isSuccess);
		_objFailure.SetActive(!isSuccess);
	}

	private IEnumerator raiseAfter(float sec, System.Func<DoubtPart3DContentEvent> getEvent)
	{
		// If nothing is subscribed when the wait ends, the part finishes silently.
		yield return new WaitForSeconds(sec);
		DoubtPart3DContentEvent ev = getEvent();
		if (ev != null)
		{
			ev();
		}
	}
}
