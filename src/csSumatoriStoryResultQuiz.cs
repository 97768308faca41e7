/*
 * Runs the quiz entry screen shown after a story stage. Awake puts the intro animation on top,
 * hides this screen's widget and requests the stage's quiz info; the response fills the character,
 * intro text and rank list, then makes the widget visible again. When the intro reports it has
 * finished, the BGM and this screen's own animation start and the intro object is destroyed.
 * OnSkip and OnPlay do nothing until evFinishOpeningAnimation clears _isOpeningAnimationNow. Play
 * hands the stage data and quiz info to the quiz game screen and closes this one; Skip asks for
 * confirmation, sends a skip request and, once it succeeds, fades out to the story map.
 */
using UnityEngine;

public class csSumatoriStoryResultQuiz : csStoryResultBase
{
	[SerializeField] private UIWidget       _widget = null;                 //!< ウィジットです
	[SerializeField] private UILabel        _labelIntroduct = null;         //!< 導入文言です
	[SerializeField] private UITexture      _textureCharacter = null;       //!< キャラクター画像です
	[SerializeField] private UIGrid         _rankGrid = null;               //!< ランク一覧用グリッドです
	[SerializeField] private csSumatoriStoryResultQuizRankItem _rankTemplate = null;  //!< ランクテンプレートです

	private csSumatoriQuizInfo                   _quizInfo;
	private csStoryResultSwapData.Sumatori       _data = null;              //!< Sumatoriリザルトデータです
	private Animation                            _anim = null;              //!< アニメーターです
	private csSumatoriStoryResultQuizIntro       _intro = null;             //!< イントロデータです
	private bool                                 _isOpeningAnimationNow = true;
	#region 初期化

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_anim = gameObject.GetComponent<Animation>();
		_intro = csSumatoriStoryResultQuizIntro.Show();
		_intro.OnFinished = OnIntroFinished;
		csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
		// Without Sumatori data in the swap data there is no stage id to request, so the player is
		// sent back to the title with an error.
		if (swapData != null && swapData.SumatoriData != null)
		{
			_data = swapData.SumatoriData;
            // Kept invisible until OnGetQuizRequest has built the views and sets alpha back to 1.
            this._widget.alpha = 0.0f;
            this.sendGetQuizSelection(_data.StageId);
		}
		else
		{
			GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000025"), 7508);
		}
	}

	private void OnIntroFinished()
	{
		GM.SoundMgr.playBGM("Project/Sumatori/Sound/Quiz/bgmqz_playing");
		_anim.Play();
		GameObject.Destroy(_intro.gameObject);
		_intro = null;
	}

    private void setViews(csSumatoriQuizInfo quizInfo)
    {
        this.setCharacterAndMessage(quizInfo);

        // One row per rank: each clone of the template is named with a four-digit index (i = 3
        // gives RankItem0003) and parented under the grid without keeping its world position.
        for (int i = 0; i < quizInfo.rankItems.Count; ++i)
        {
            csSumatoriQuizInfo.Rank rank = quizInfo.rankItems[i];
            csSumatoriStoryResultQuizRankItem item = GameObject.Instantiate(_rankTemplate) as csSumatoriStoryResultQuizRankItem;
            item.SetRank(rank);
            item.gameObject.name = "RankItem" + i.ToString("0000");
            item.transform.SetParent(_rankGrid.transform, false);
        }

        // The template is deactivated only after all clones exist, so the clones keep the active
        // state they were copied with while the template itself stays out of the list; Reposition
        // then lays out the grid's children.
        _rankTemplate.gameObject.SetActive(false);
        _rankGrid.Reposition();
    }

    private void setCharacterAndMessage(csSumatoriQuizInfo quizInfo)
    {
        _labelIntroduct.text = quizInfo.introductMessage;
        _textureCharacter.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + quizInfo.characterImage);
        _textureCharacter.MakePixelPerfect();
    }

    #endregion


    public void evFinishOpeningAnimation()
    {
        _isOpeningAnimationNow = false;
    }

    #region ボタンイベント

	public void OnSkip()
	{
        if (_isOpeningAnimationNow)
        {
            return;
        }

		string message = csGameManager.GetString("QZ000004");
		// Only the YES handler sends the skip request; NO just closes the popup.
		csPopup.showFitPopupYESNO(string.Empty, string.Empty, message, delegate(string result)
		{
			sendQuizSkip(_data.StageId);
		}, delegate(string result)
		{
			// nothing to do
		}
		);
	}

	public void OnPlay()
	{
        if (_isOpeningAnimationNow)
        {
            return;
        }
		csSumatoriStoryResultQuizGame.Show(_data, _quizInfo);
		OnBack();
	}

	#endregion


	#region 通信

    private void sendGetQuizSelection(string stageId)
    {
        var request = csNetRequest<csSumatoriQuizInfo, csNetGetQuizRequest>.GetRequest(this.gameObject);
        request.AddParam("sce_stage_id", stageId);
        request.OnResult = this.OnGetQuizRequest;
        request.Send();
    }

    private void OnGetQuizRequest(csSumatoriQuizInfo quizInfo)
    {
        _quizInfo = quizInfo;
        this.setViews(quizInfo);
        this._widget.alpha = 1.0f;
    }

    private void sendQuizSkip(string stageId)
    {
        var request = csNetRequest<object, csNetSetSkipQuizRequest>.GetRequest(this.gameObject);
        request.AddParam("sce_stage_id", stageId);
        request.OnResult = this.OnQuizSkip;
        request.Send();
    }

    private void OnQuizSkip(object result)
    {
		// The scene change runs inside the fade-out callback, so the story map loads only after
		// the screen has faded; the swap data carries the stage id back.
		csMoveSceneAnimation.FadeOutAlpha(delegate(csMoveSceneAnimation anim)
		{
			csStoryMapSumatoriSwapData swapData = new csStoryMapSumatoriSwapData(csGameManager.SceneState.STORY_MAP, 14, 0);
			swapData.setData(_data.StageId);
			GM.MoveScene(csGameManager.SceneState.STORY_MAP, swapData);
			OnBack();
		});
    }

    #endregion

}
