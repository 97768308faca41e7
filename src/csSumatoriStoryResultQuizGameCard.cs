/*
 * Drives one answer card that flips around its Y axis. Angles between 90 and 270 show the back (no
 * text, sprite quiz_btn_select0), and other angles show the front with this card's number sprite
 * and answer text. PlayOpen tweens from 180 to 360 and PlayClose from 0 to 180 over 0.6 seconds
 * after a delay, with a flip sound after the same delay. When the tween ends, the final angle
 * decides whether OnOpenFinished or OnCloseFinished is raised. isAnimating blocks new flips and
 * taps while a flip runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Sumatoriリザルトクイズカード</summary>
/// <remarks>Description</remarks>
public class csSumatoriStoryResultQuizGameCard : MonoBehaviour
{
	#region inner fields

	[SerializeField] private UISprite _sprite = null;
	[SerializeField] private UILabel  _labelContent = null;
    [SerializeField] private GameObject _objCorrect = null;
    [SerializeField] private GameObject _objIncorrect = null;

	#endregion inner fields

	#region public fields

    /// <summary>
    /// True from the start of a flip until evEndRotate; the game screen checks it on every card to
    /// tell when the last flip has ended.
    /// </summary>
    public bool isAnimating {get; private set;}
    public Action<int> OnSelectedQuestion;
    public Action<int> OnOpenFinished;
    public Action<int> OnCloseFinished;

    /// <summary>
    /// Compared with the question's answer and the player's selection; it also names the front
    /// sprite and sets the flip delay on the game screen.
    /// </summary>
    public int number = 0;
    private csSumatoriQuizInfo.Question question;
	#region strategy method

	private void Start()
	{
		// Cards stay untappable until their first open flip ends.
		this.GetComponent<UIButton>().isEnabled = false;
	}

    public void SetQuestion(string content, bool isPlayOpen = true)
    {
        this.question = question;
        this._labelContent.text = content;
        this._objCorrect.gameObject.SetActive(false);
        this._objIncorrect.gameObject.SetActive(false);
        if (isPlayOpen){
            this.PlayOpen();
        }
    }
    #endregion Override

    private void SwitchButtonEnable()
    {
        this.GetComponent<UIButton>().isEnabled = !this.isAnimating;

        
    }

    public void ShowResult(bool isCorrect, int selectedNumber)
    {
        if (isCorrect)
        {
            this._objCorrect.gameObject.SetActive(true);
            this._objIncorrect.gameObject.SetActive(false);
            string animationKey = "QuizCardCorrectAni";
            var animation = _objCorrect.GetComponent<Animation>();
            animation[animationKey].time = 0;
            animation.Play(animationKey);
            // Only the selected card plays the full animation; on the other cards it is stopped
            // 0.01 seconds after starting.
            if (selectedNumber != this.number)
            {
                StartCoroutine(DelayStop(_objCorrect, animationKey));
            }
        }
        else
        {
            this._objCorrect.gameObject.SetActive(false);
            this._objIncorrect.gameObject.SetActive(true);
            // An incorrect card is disabled; a correct card keeps its button state.
            this.GetComponent<UIButton>().isEnabled = false;
            string animationKey = "QuizCardIncorrectAni";
            var animation = _objIncorrect.GetComponent<Animation>();
            animation[animationKey].time = 0;
            animation.Play(animationKey);
            if (selectedNumber != this.number)
            {
                StartCoroutine(DelayStop(_objIncorrect, animationKey));
            }
        }
    }

    private IEnumerator DelayStop(GameObject target, string key)
    {
        yield return new WaitForSeconds(0.01f);
        var animation = target.GetComponent<Animation>();
        animation.Stop(key);
    }

    private IEnumerator DelayPlaySound(float delay)
    {
        yield return new WaitForSeconds(delay);
        C.GM().SoundMgr.play("Project/Sumatori/Sound/se99_ascard");
    }
    #endregion


    #region ButtonEvent
    // ボタン押した時
    public void OnButtonSelected()
    {
        if (isAnimating) return;

        if (OnSelectedQuestion != null)
        {
            OnSelectedQuestion(number);
        }
    }
    #endregion ButtonEvent

    public void Open()
    {
        this.evUpdateRotate(0);
    }

    public void Close()
    {
        this.evUpdateRotate(180);
    }

    public void PlayOpen(float delay = 0)
    {
        // A card that is already flipping ignores the request, so repeated calls cannot stack
        // tweens.
        if (this.isAnimating) return;
        isAnimating = true;
        // isAnimating is already true, so this disables the button for the flip.
        this.SwitchButtonEnable();
        // Snaps to the closed angle first so the tween starts from the back.
        this.evUpdateRotate(180);
        this._objCorrect.gameObject.SetActive(false);
        this._objIncorrect.gameObject.SetActive(false);
        StartCoroutine(DelayPlaySound(delay));

        float time = 0.6f;
        iTween.EaseType Ease = iTween.EaseType.linear;
        iTween.LoopType LoopType = iTween.LoopType.none;
        // The tween is given the method names evUpdateRotate and evEndRotate along with this
        // gameObject, which is how these private handlers are reached on each step and at the end.
        iTweenManager.PlayWithHashTable("PlayOpen", 180f, 360f, time, delay,
                                        "evUpdateRotate", Ease.ToString(), LoopType, this.gameObject,
                                        "evEndRotate", this.gameObject);
    }

    public void PlayClose(float delay = 0)
    {
        if (this.isAnimating) return;
        isAnimating = true;
        this.SwitchButtonEnable();
        this.evUpdateRotate(0);
        this._objCorrect.gameObject.SetActive(false);
        this._objIncorrect.gameObject.SetActive(false);
        StartCoroutine(DelayPlaySound(delay));

        float time = 0.6f;
        iTween.EaseType Ease = iTween.EaseType.linear;
        iTween.LoopType LoopType = iTween.LoopType.none;
        iTweenManager.PlayWithHashTable("PlayClose", 0f, 180f, time, delay,
                                        "evUpdateRotate", Ease.ToString(), LoopType, this.gameObject,
                                        "evEndRotate", this.gameObject);
    }

    private void evUpdateRotate(float val)
    {
        csAssistFunc.RotationformSetY(this.transform, val);
        // The angle is read back from localEulerAngles, which Unity reports within 0 to 360, so
        // the 360 at the end of an open flip reads as 0 and counts as the front.
        float val2 = this.transform.localEulerAngles.y;
        if (val2 < 90 || 270 < val2)
        {
            this._labelContent.alpha = 1;
            this._sprite.spriteName = "quiz_btn_select" + this.number;
        }
        else
        {

            this._labelContent.alpha = 0;
            this._sprite.spriteName = "quiz_btn_select0";
        }

    }
    private void evEndRotate()
    {
        this.isAnimating = false;
        float val = this.transform.localEulerAngles.y;
        // Facing front means an open flip has ended, so the button is re-enabled; a close flip
        // leaves it disabled.
        if (val < 90 || 270 < val)
        {
            this.SwitchButtonEnable();
            if (OnOpenFinished != null){
                OnOpenFinished(this.number);
            }
        }
        else
        {
            if (OnCloseFinished != null){
                OnCloseFinished(this.number);
            }
        }
    }
}
