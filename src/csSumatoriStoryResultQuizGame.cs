/*
 * Plays the quiz itself as a state machine stepped by callbacks. A question is shown with a typing
 * effect, the answer cards flip open one after another, the countdown starts once every card has
 * stopped, and the first selection or the time-up ends the question. Answers are recorded through
 * csSumatoriStoryResultQuizGameUserSelect, which also decides which question comes next and
 * whether all are done, so a quiz started with saved answers resumes at the first unanswered
 * question. The Next button closes the cards and shows the next question, or after the last one
 * plays the outro; when the outro finishes, the result screen is shown and this screen closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Sumatoriリザルトクイズゲーム</summary>
/// <remarks>Description</remarks>
public class csSumatoriStoryResultQuizGame : csFullSCComponentBase
{
	#region inner fields

	[SerializeField] private UIWidget                                 _widget = null;
    [SerializeField] private UILabel                                  _labelTitle = null;
	[SerializeField] private UISprite                                 _spriteTitle = null;
    [SerializeField] private TypeEffect                               _typeEffectContent = null;
    [SerializeField] private UIButton                                 _buttonNext = null;
    [SerializeField] private List<csSumatoriStoryResultQuizGameCard>  _cards = null;
    [SerializeField] private UITexture                                _texCharacter = null;
    [SerializeField] private UILabel                                  _labelTimerMin = null;
    [SerializeField] private UILabel                                  _labelTimerSecond = null;
    [SerializeField] private List<UISprite>                           _spriteTimerSecondList = null;
    [SerializeField] private UILabel                                  _labelQuestionCount = null;
    [SerializeField] private UILabel                                  _labelCorrectCount = null;
    [SerializeField] private UILabel                                  _labelScore = null;

    /// <summary>
    /// Current step; each event handler returns early unless this holds the step it expects, so
    /// late or repeated events are ignored.
    /// </summary>
    private Sumatori.Quiz.QuizGameState           state;
    private csNokoriTimer                         _timer = null;
    private int                                   _score = 0;
    private int                                   _correctCount = 0;
    private csSumatoriQuizInfo                    _quizInfo;
    private csSumatoriStoryResultQuizGameUserSelect _userSelect;
    private csSumatoriStoryResultQuizOutro         _outro = null;
    private csStoryResultSwapData.Sumatori        _data;

    #endregion inner fields


    #region public method

    public static csSumatoriStoryResultQuizGame Show(csStoryResultSwapData.Sumatori data, csSumatoriQuizInfo quizInfo)
    {
        // Start runs on a later frame than the prefab load, so the data and quiz info set here are
        // in place before Start reads them.
        var obj = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultQuizGame>(C.MAINROOT(), "StoryResult", "StoryResultSumatoriQuizGame");
        obj.setResultData(data);
        obj.setQuizInfo(quizInfo);
        return obj;
    }

    private void setResultData(csStoryResultSwapData.Sumatori data)
    {
        _data = data;
    }

    private void setQuizInfo(csSumatoriQuizInfo quizInfo)
    {
        _quizInfo = quizInfo;
    }

    #endregion public method


    #region strategy method

    protected override void Start()
    {
        base.Start();
        // Cards are subscribed and turned back face up before the first question, so the opening
        // flip always starts from the closed state.
        this._typeEffectContent.evFinishTypeEffect += this.evFinishTypeEffect;
        foreach(var item in this._cards)
        {
            item.OnSelectedQuestion += this.OnButtonSelected;
            item.OnOpenFinished += this.OpenCardsFinished;
            item.OnCloseFinished += this.CloseCardsFinished;
            item.Close();
        }
        StartQuizGame();
    }

    #endregion Override


    #region Method

    private void StartQuizGame()
    {
        state = Sumatori.Quiz.QuizGameState.StartGame;
        _widget.alpha = 0;
        // The constructor reads any saved answers; if every question already has one, the game
        // goes straight to the result screen without an outro, and FinishQuizGame then passes a
        // null _outro.
        _userSelect = new csSumatoriStoryResultQuizGameUserSelect(_quizInfo.questionItems);
        if (_userSelect.IsFinishAll())
        {
            FinishQuizGame();
        }
        else
        {
            StartQuestion(_userSelect.CurrentQuestion());
        }
    }

    private void setLabelCorrectCount()
    {
        this._labelCorrectCount.text = this._correctCount.ToString("0");
        this._labelQuestionCount.text = this._quizInfo.questionItems.Count.ToString("0");
    }

    private void setLabelScore()
    {
        // Two-digit format: a score of 5 shows as 05.
        this._labelScore.text = this._score.ToString("00");
    }

    private void setButtonResult(int selectedNumber)
    {
        var question = this._userSelect.CurrentQuestion();
        foreach(var item in this._cards)
        {
            // Every card shows a result: the card holding the answer shows correct and the others
            // incorrect, while selectedNumber decides which card plays its animation fully.
            var isCorrect = (item.number == question.answer);
            item.ShowResult(isCorrect, selectedNumber);
        }
    }

    private void setLabelTimeLeft(int leftSeconds)
    {
        // Example: 75 seconds gives 01 and 15 on the labels, and after clamping to 0..99 the
        // sprites quiz_time_7 and quiz_time_5 with the tens sprite visible. At 3 seconds or less
        // the red set is used: 3 gives quiz_time_0red and quiz_time_3red, and the tens sprite is
        // hidden because 3 is below 10.
        this._labelTimerMin.text = (leftSeconds / 60).ToString("00");
        this._labelTimerSecond.text = (leftSeconds % 60).ToString("00");

        this._spriteTimerSecondList[0].spriteName = string.Empty;

        int intLeftSeconds = Mathf.Clamp(leftSeconds, 0, 99);
        string fileName = (intLeftSeconds > 3) ? "quiz_time_@d" : "quiz_time_@dred";

        this._spriteTimerSecondList[0].spriteName = fileName.Replace("@d", (intLeftSeconds / 10).ToString());
        this._spriteTimerSecondList[1].spriteName = fileName.Replace("@d", (intLeftSeconds % 10).ToString());

        this._spriteTimerSecondList[0].gameObject.SetActive((10 <= intLeftSeconds));
    }

    private void StartQuestion(csSumatoriQuizInfo.Question question)
    {
        state = Sumatori.Quiz.QuizGameState.StartQuestion;
        // Runs before the new question's images are loaded, so assets no longer referenced, such
        // as earlier character textures, can be released.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        _widget.alpha = 1;
        // The title image comes from the count of answered questions: after 2 answers it is
        // quiz_number_3.
        this._spriteTitle.spriteName = "quiz_number_" + (_userSelect.FinishQuestionCount() + 1);
        this._spriteTitle.GetComponent<csStoryTranslate>().Play();
        C.GM().SoundMgr.play("Project/Sumatori/Sound/Quiz/seqz_shutsudai");
        _typeEffectContent.SetText(question.content, 0);
        foreach(var item in this._cards)
        {
            // Card text is set without flipping; the flip waits until the question text has
            // finished typing.
            item.SetQuestion(question.GetSelection(item.number), isPlayOpen:false);
        }
        ((Component)_buttonNext).gameObject.SetActive(false);

        // 問題設定
        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + question.characterImage);
        // A missing image leaves the character view empty instead of keeping the previous picture.
        if (tex != null)
        {
            _texCharacter.mainTexture = tex;
            _texCharacter.MakePixelPerfect();
        }
        else
        {
            _texCharacter.mainTexture = null;
        }

        setLabelCorrectCount();

        // The timer is created here but started only in OpenCardsFinished, so the labels are
        // filled now with the full limit.
        _timer = new csNokoriTimer((int)(question.limitedSeconds));
        _timer.evUpdateTime = this.setLabelTimeLeft;
        _timer.evFinished = () => OnTimeUp();
        setLabelTimeLeft((int)(question.limitedSeconds));
    }

    private void evFinishTypeEffect()
    {
        // Typing also finishes for result messages; this check keeps those from reopening the
        // cards.
        if (this.state != Sumatori.Quiz.QuizGameState.StartQuestion) return;

        foreach(var item in this._cards)
        {
            // Staggered flips: card number 3 starts 0.75 seconds in.
            float delay = 0.25f * item.number;
            item.PlayOpen(delay);
        }
    }
    private void OpenCardsFinished(int selectedNumber)
    {
        // Each card reports its own flip, and only the call that finds no card still animating
        // starts the timer. The card clears isAnimating before reporting, so the last card's call
        // gets through.
        foreach(var item in this._cards)
        {
            if (item.isAnimating) return;
        }

        _timer.Start();
        state = Sumatori.Quiz.QuizGameState.WaitingSelect;
    }
    #endregion Method



    #region ButtonEvent

    private void OnButtonSelected(int selectedNumber)
    {
        // Blocks taps before the cards are open, and a second tap or a time-up after the first
        // answer.
        if (this.state != Sumatori.Quiz.QuizGameState.WaitingSelect) return;

        state = Sumatori.Quiz.QuizGameState.DidSelected;
        _timer.Stop();
        setButtonResult(selectedNumber);
        csSumatoriQuizInfo.Question question = _userSelect.CurrentQuestion();
        // Storing the answer, which is also saved to PlayerPrefs, moves CurrentQuestion on to the
        // next unanswered question, so the question has to be read before this call.
        _userSelect.AddSelected(question, selectedNumber.ToString());

        ((Component)_buttonNext).gameObject.SetActive(true);

        var isCorrect = selectedNumber == question.answer;
        var message = isCorrect ? question.correctMessage : question.failureMessage;
        var imageFilename = isCorrect ? question.correctImage : question.failureImage;
        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + imageFilename);
        if (tex != null)
        {
            _texCharacter.mainTexture = tex;
            _texCharacter.MakePixelPerfect();
        }
        _typeEffectContent.SetText(message, 0);

        if (isCorrect)
        {
            // Only a correct answer adds the question's score; a wrong answer or a time-up adds
            // nothing.
            ++_correctCount;
            _score += question.score;
            C.GM().SoundMgr.play("Project/Sumatori/Sound/Quiz/seqz_correct");
        }
        else
        {
            C.GM().SoundMgr.play("Project/Sumatori/Sound/Quiz/seqz_wrong");
        }
        setLabelCorrectCount();
        setLabelScore();
    }

    private void OnTimeUp()
    {
        if (this.state != Sumatori.Quiz.QuizGameState.WaitingSelect) return;

        this.state = Sumatori.Quiz.QuizGameState.DidSelected;
        this._timer.Stop();
        // 0 is passed as the selection, so each card whose number is not 0 stops its result
        // animation right after it starts. The stored empty string still counts as answered
        // because it is not NONE.
        this.setButtonResult(0);
        csSumatoriQuizInfo.Question question = _userSelect.CurrentQuestion();
        _userSelect.AddSelected(question, string.Empty);
        ((Component)_buttonNext).gameObject.SetActive(true);

        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + question.timeupImage);
        if (tex != null)
        {
            _texCharacter.mainTexture = tex;
            _texCharacter.MakePixelPerfect();
        }
        _typeEffectContent.SetText(question.timeupMessage, 0);
        C.GM().SoundMgr.play("Project/Sumatori/Sound/Quiz/seqz_wrong");
    }

    // 次の問題へ
    public void OnNextQuestion()
    {
        // Only acts after an answer or a time-up.
        if (this.state != Sumatori.Quiz.QuizGameState.DidSelected) return;

        this.FinishQuestion();
    }

    #endregion ButtonEvent
    private void FinishQuestion()
    {
        this.state = Sumatori.Quiz.QuizGameState.FinishQuestion;
        // Checked after the answer was stored, so the last question leads to the outro instead of
        // closing the cards.
        if (_userSelect.IsFinishAll())
        {
            ShowFinishAnimation();
        }
        else
        {
            CloseCards();
        }
    }

    #region
    private void CloseCards()
    {
        this.state = Sumatori.Quiz.QuizGameState.CloseCards;
        foreach(var item in this._cards)
        {
            float delay = 0.25f * item.number;
            item.PlayClose(delay);
        }
    }

    private void CloseCardsFinished(int selectedNumber)
    {
        // As with opening, the next question starts only when the last card has finished closing;
        // by then CurrentQuestion already returns the next unanswered question.
        foreach(var item in this._cards)
        {
            if (item.isAnimating) return;
        }

        StartQuestion(_userSelect.CurrentQuestion());
    }
    #endregion

    private void ShowFinishAnimation()
    {
        _outro = csSumatoriStoryResultQuizOutro.Show();
        // The outro instance goes on to the result screen; FinishQuizGame then drops this screen's
        // reference and closes it.
        _outro.OnFinished = this.FinishQuizGame;
    }

    private void FinishQuizGame()
    {
        state = Sumatori.Quiz.QuizGameState.FinishQuizGame;
        csSumatoriStoryResultQuizResult.Show(_data, _userSelect, _outro);
        _outro = null;
        OnBack();
    }
}
