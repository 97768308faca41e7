/*
 * Shows a two-answer choice. setData keeps the answers whose localId matches actionId, plays the
 * intro clip and blocks taps until finishedShowAnimation. A tap stores the answer and plays its
 * exit clip. finishedHideAnimation then raises evSelectedItem after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csSelectMoneyDoubt : MonoBehaviour {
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

	private SelectData _selectedData;
	private bool _isAnimationNow;
	private string _animationActionId;
	
	public void setData(string question, List<SelectData> answerList, string actionId) {
		_labelQuestion.text = question;
		_animationActionId = actionId;
		
		// Counts only matching answers, so the first match goes to label 0 and the second to label
		// 1. Any further match fills a label but stores no data.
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
			
			labelIdx++;
		}
		
		_showAnimation.clip = _showAnimation.GetClip("SelectDobon");
		_showAnimation.Play();
		_isAnimationNow = true;
	}
	
	public void finishedShowAnimation() {
		_isAnimationNow = false;
		
		//첫 선택지에서 튜토리얼 처리
		csTutorialManager.CheckTutorial( csTutorialMasterInfo.StartType.SelectDoubts , _animationActionId );
	}
	
	public void finishedHideAnimation() {
		StartCoroutine( sendEvent( _selectedData ) );
	}
	
	/// <summary>
	/// Does not set the animation flag, so taps are not blocked while the exit clip plays.
	/// </summary>
	public void OnSelect01() {
		if (_isAnimationNow) {
			return;
		}
		_selectedData = _answer01Data;
		_showAnimation.clip = _showAnimation.GetClip("SelectDobonSelect01");
		_showAnimation.Play();
	}
	
	public void OnSelect02() {
		if (_isAnimationNow) {
			return;
		}
		_selectedData = _answer02Data;
		_showAnimation.clip = _showAnimation.GetClip("SelectDobonSelect02");
		_showAnimation.Play();
	}

	/// <summary>
	/// Waits 0.1 s after the exit clip before notifying listeners. A null event is skipped.
	/// </summary>
	private IEnumerator sendEvent(SelectData data) {
		yield return new WaitForSeconds(0.1f);
		if (evSelectedItem != null) {
			evSelectedItem(data);
		}
	}
}
