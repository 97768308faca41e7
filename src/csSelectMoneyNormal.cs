/*
 * Shows a choice of two or three answers taken from the answers whose localId matches actionId.
 * The number of matches picks the intro clip. _isAnimationNow blocks taps during the intro and
 * from the first tap on. Each tap stores its answer and plays a matching close clip, and
 * finishedSelectedAnimation raises evSelectedItem 0.1 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csSelectMoneyNormal : MonoBehaviour {
	public delegate void SelectedItem(SelectData data);
	public event SelectedItem evSelectedItem;

	[SerializeField]
	private Animation _showAnimation;
	
	[SerializeField]
	private UILabel[] _labelSelects;
	[SerializeField]
	private UILabel _labelQuestion;
	
	private SelectData _answer01Data;
	private SelectData _answer02Data;
	private SelectData _answer03Data;

	private SelectData _selectedData;
	private bool _isAnimationNow;
	
	public void setData(string question, List<SelectData> answerList, string actionId) {
		_labelQuestion.text = question;
	
		// Counts matches in list order: the first goes to slot 01, the second to 02 and the third
		// to 03.
		int labelIdx = 0;
		for( int i = 0 ; i < answerList.Count ; i++ )
		{
			SelectData item = answerList[i];
			if( false == item.localId.Equals( actionId ) )
			{
				continue;
			}
			
			_labelSelects[ labelIdx ].text = item.text;
			if( 0 == labelIdx )
			{
				_answer01Data = item;
			}
			else if( 1 == labelIdx )
			{
				_answer02Data = item;
			}
			else if( 2 == labelIdx )
			{
				_answer03Data = item;
			}
			
			labelIdx++;
		}
		
		// Two matches play the two-button clip and three play the three-button clip. Any other
		// count starts no clip but still sets the flag below.
		if( 2 == labelIdx )
		{
			_showAnimation.clip = _showAnimation.GetClip("SelectNormal02");
			_showAnimation.Play();
		}
		else if( 3 == labelIdx )
		{
			_showAnimation.clip = _showAnimation.GetClip("SelectNormal03");
			_showAnimation.Play();
		}
		
		_isAnimationNow = true;
	}
	
	/// <summary>
	/// The two finished callbacks differ only in name, one for each intro clip, and both open the
	/// buttons for taps.
	/// </summary>
	public void finishedShowAnimation02() {
		_isAnimationNow = false;
	}

	public void finishedShowAnimation03() {
		_isAnimationNow = false;
	}
	
	public void finishedSelectedAnimation() {
		StartCoroutine( sendEvent( _selectedData ) );
    }

	/// <summary>
	/// Sets the flag before playing, so a second tap during or after the close clip is ignored. The
	/// flag is not cleared again in this class.
	/// </summary>
	public void OnSelect01() {
		if (_isAnimationNow) {
			return;
		}
		_isAnimationNow = true;
		
		_showAnimation.clip = _showAnimation.GetClip("SelectNormalClose01");
		_showAnimation.Play();
		_selectedData = _answer01Data;
	}
	
	public void OnSelect02() {
		if (_isAnimationNow) {
			return;
		}
		_isAnimationNow = true;
		
		_showAnimation.clip = _showAnimation.GetClip("SelectNormalClose02");
		_showAnimation.Play();
		_selectedData = _answer02Data;
	}
	
	public void OnSelect03() {
		if (_isAnimationNow) {
			return;
		}
		_isAnimationNow = true;
		
		_showAnimation.clip = _showAnimation.GetClip("SelectNormalClose03");
		_showAnimation.Play();
		_selectedData = _answer03Data;
	}

	private IEnumerator sendEvent(SelectData data) {
		yield return new WaitForSeconds(0.1f);
		if (evSelectedItem != null) {
			evSelectedItem( data );
		}
	}
}
