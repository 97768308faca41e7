/*
 * Shows the outcome of one doubt-part answer: a good or bad animation, a combo counter, an HP bar
 * and a result message, followed by a Next button. SetPlayResultInfo must run first, because it
 * turns on either the good or the bad combo object, and PlayCombo and evPlayComboEnd choose their
 * path from that. After the combo fades in, a good result goes straight to the message fade, while
 * a bad result first animates the HP bar and waits for its callback. OnNext raises
 * evDoubtPartResultEnd, and Reset restores the hidden state for the next question.
 */
using System.Collections.Generic;
using UnityEngine;


public class csDoubtPartResult : MonoBehaviour {
	public delegate void DoubtPartResult();
	/// <summary>
	/// Raised from OnNext once the player presses Next after the result message is shown; OnDestroy
	/// clears all subscribers.
	/// </summary>
	public event DoubtPartResult evDoubtPartResultEnd;
	
	private const string kSPRITENAME_TXTCOMBO = "txt_doubt_combo";
	private const float fadeInAmount = 0.95f;
	
	[SerializeField] private UIWidget _widgetGood;					// 정답처리
	[SerializeField] private UIWidget _widgetBad;					// 오답처리
	[SerializeField] private List<UIWidget> _widgetSkeltonItems;	// 정/오답 골격
	[SerializeField] private UILabel _labelResult;
	[SerializeField] private UIButton _buttonNext;
	
	[SerializeField] private UIWidget _widgetCombo;
	[SerializeField] private UISprite _spriteComboCount;
	[SerializeField] private GameObject _objComboGood;
	[SerializeField] private GameObject _objComboBad;
	[SerializeField] private csDoubtPartHpProgressBar _hpProgressBar;
	
	public Color _colorLabelResultGood;
	public Color _colorLabelResultBad;
	
	
	
	
	// Use this for initialization
	private void Awake() 
	{
		// Both HP values start at the current status HP, so the bar shows no change until
		// evPlayComboEnd loads a new curHp after a wrong answer.
		_hpProgressBar.evDoubtPartHpProgressBar += evDoubtPartHpProgressBar;
		_hpProgressBar.prevHp = C.GM().GameInfo.StatusInfo.HP;
		_hpProgressBar.curHp = C.GM().GameInfo.StatusInfo.HP;
	}
	
	private void OnDestroy()
	{
		evDoubtPartResultEnd = null;
	}
	
	public void SetPlayResultInfo( csDoubtPartInfo doubtPartInfo, bool isCorrect )
	{
		if ( isCorrect )
		{
			_labelResult.text = doubtPartInfo.GoodMessage;
			_labelResult.color = _colorLabelResultGood;
			_labelResult.alpha = 0.0f;
			// The sprite shows the combo count after this answer, so a ComboCount of 2 selects
			// "txt_doubt_combo3"; MakePixelPerfect resizes the sprite to the new image.
			_spriteComboCount.spriteName = kSPRITENAME_TXTCOMBO + (doubtPartInfo.ComboCount + 1);
			_spriteComboCount.MakePixelPerfect();
			
			_objComboGood.SetActive(true);
			_objComboBad.SetActive(false);
		}
		else
		{
			_labelResult.text = doubtPartInfo.BadMessage;
			_labelResult.color = _colorLabelResultBad;
			// No combo sprite is set on a wrong answer, because only the bad combo object is
			// shown.
			_labelResult.alpha = 0.0f;
			
			_objComboGood.SetActive(false);
			_objComboBad.SetActive(true);
		}
	}
	
	public void Reset()
	{
		Animation aniGood = _widgetGood.GetComponent<Animation>();
		aniGood.Stop("Anim_DoubtGood");
		
		Animation aniBad = _widgetBad.GetComponent<Animation>();
		aniBad.Stop("Anim_DoubtBad");
			
		foreach ( var item in _widgetSkeltonItems )
			item.alpha = 0.0f;
		
		_widgetCombo.alpha = 0.0f;
		if ( _objComboGood.activeSelf )
		{
			// Shifts each csStoryTranslate child by minus its _toPos.y, and only when the good
			// combo was shown, since those children are played only in that case.
			csStoryTranslate[] arrayStoryTranslate = _widgetCombo.GetComponentsInChildren< csStoryTranslate >();
			foreach ( var s in arrayStoryTranslate )
			{
				Vector3 pos = s.transform.localPosition;
				pos.y += -s._toPos.y;
				s.transform.localPosition = pos;
			}
		}
		// The HP the bar last showed becomes its start value, so the next wrong answer animates
		// from here to the new HP.
		_hpProgressBar.prevHp = C.GM().GameInfo.StatusInfo.HP;
		_hpProgressBar.Reset();
			
		_labelResult.alpha = 0.0f;
		// The Next button is disabled and hidden here and appears again only when
		// evPlayResultMessageEnd runs.
		_buttonNext.enabled = false;
		_buttonNext.gameObject.SetActive(false);
	}
	
	public void PlayGood()
	{
		Animation ani = _widgetGood.GetComponent< Animation >();
		ani.Play("Anim_DoubtGood");
	}
	
	public void PlayBad()
	{
		Animation ani = _widgetBad.GetComponent< Animation >();
		ani.Play("Anim_DoubtBad");
	}
	
	public void PlayCombo()
	{
		if ( _objComboGood.activeSelf )
		{
			csStoryTranslate[] arrayStoryTranslate = _widgetCombo.GetComponentsInChildren< csStoryTranslate >();
			foreach ( var s in arrayStoryTranslate )
				s.Play();
		}
		
		_widgetCombo.alpha = 0.0f;
		// Tweens the combo widget alpha from 0 to 1 over 1.4 seconds with ease-out, calling
		// evPlayComboUpdate each step and evPlayComboEnd at the end.
		iTweenManager.PlayWithHashTable (0.0f, 1.0f, 1.4f, 0.0f, "evPlayComboUpdate", iTween.EaseType.easeOutQuad.ToString(), iTween.LoopType.none, gameObject, "evPlayComboEnd", gameObject);
	}
	
	void 					evPlayComboUpdate(float v)
	{
		float alpha = v;
		_widgetCombo.alpha = alpha;
	}
	
	void 					evPlayComboEnd()
	{
		// A wrong answer sends the new HP to the bar and lets evDoubtPartHpProgressBar continue
		// the sequence; a right answer hides the combo and shows the message at once.
		if ( _objComboBad.activeSelf )
		{
			_hpProgressBar.curHp = C.GM().GameInfo.StatusInfo.HP;
			_hpProgressBar.PlayMove();
		}
		else
		{
			_widgetCombo.alpha = 0.0f;
			PlayResultMessage();
		}
	}
	
	/// <summary>
	/// Callback from the HP bar, subscribed in Awake, which ends the wrong-answer path the same way
	/// the right-answer path ends.
	/// </summary>
	void 					evDoubtPartHpProgressBar()
	{
		_widgetCombo.alpha = 0.0f;
		PlayResultMessage();
	}
	
	public void 				PlayResultMessage()
	{
		_labelResult.alpha = 0.0f;
		// Fades the result label in over 0.4 seconds with ease-in, then evPlayResultMessageEnd
		// shows the Next button.
		iTweenManager.PlayWithHashTable (0.0f, 1.0f, 0.4f, 0.0f, "evPlayResultMessageUpdate", iTween.EaseType.easeInQuad.ToString(), iTween.LoopType.none, gameObject, "evPlayResultMessageEnd", gameObject);
	}
	
	void 					evPlayResultMessageUpdate(float v)
	{
		float alpha = v;
		_labelResult.alpha = alpha;
	}
	
	void 					evPlayResultMessageEnd()
	{
		_buttonNext.enabled = true;
		_buttonNext.gameObject.SetActive(true);
	}
	
	public void 				OnNext()
	{
		_buttonNext.enabled = false;
		_buttonNext.gameObject.SetActive(false);
		
		if ( evDoubtPartResultEnd != null )
			evDoubtPartResultEnd.Invoke();
	}
}
