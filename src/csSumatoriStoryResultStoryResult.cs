/*
 * Result screen after a story stage, showing one card for each story it unlocked. Data comes from
 * Show, or from GM.SwapData in Start when Show was not used. Start fills the grid, the character
 * picture and the first message. When the character animation ends, a paper texture animation
 * plays; side stories then go straight to the story map, and other stories fire the "showContent"
 * animator trigger. PlayFlipAnimation flips the cards in order, then shows the second message and
 * sets animationCompleted. The next button and card touches are ignored until animationCompleted
 * is set. The next button goes to the quiz result scene while a quiz is pending and unplayed, and
 * to the story map otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class csSumatoriStoryResultStoryResult : csStoryResultBase
{
    /// story item
    [SerializeField]
    [Header("Prefabs")]
    private csSumatoriStoryResultStoryItem storyItemPrefab;

    [SerializeField]
    [Header("Character")]
    private UITexture characterTexture;

    [SerializeField]
    private UILabel messageLabel;

    [Header("will be moved")]
    [SerializeField]
    private UIButton nextButton;

    [SerializeField]
    private UISprite infoSprite;

    [SerializeField]
    [Header("Position")]
    private Transform buttonPosTransfromNoAS;

    [Header("Scroll View")]
    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private float flipAnimDuration;

    [SerializeField]
    private csTexturePaperAnimation _animationFinishTexture = null;

    /// <summary>
    /// False until the flip sequence in PlayFlipAnimation completes; OnPressedNextButton and
    /// evTouchedItem return early until then.
    /// </summary>
    private bool animationCompleted;

    private csStoryResultSwapData.Sumatori _data;

    protected override void Start()
    {
        base.Start();

        // When Show did not set the data, it is read from the scene swap data; if that is missing,
        // the move to the title screen with an error is requested.
        if (this._data == null)
        {
            csStoryResultSwapData sd = GM.SwapData as csStoryResultSwapData;
            if (sd != null && sd.SumatoriData != null)
                this._data = sd.SumatoriData;
            else
                GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000025"), 7508);
        }

        AddDataToScrollView();

        // If the stage has no message info, the character texture and message label keep their
        // prefab contents.
        csStageMessageInfo stageResultMsg = C.GM().StrMgr.StageMessage.getInfo(this._data.StageId);

        if(stageResultMsg != null)
        {
            Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + stageResultMsg.EndImg);

            this.characterTexture.mainTexture = tex;
            this.characterTexture.MakePixelPerfect();

            this.messageLabel.text = stageResultMsg.FirstMsg;
        }

        C.GM().SoundMgr.play("Project/Sumatori/Sound/se99_fin");
    }

    /// <summary>
    /// ボタンから離したときの処理
    /// </summary>
    public void OnPressedNextButton()
    {
        if(!this.animationCompleted)
        {
            return;
        }

        // A quiz follows only when IsNextQuiz is set and QuizPlayCount is 0; e.g. IsNextQuiz with
        // a count of 1 goes to the map instead.
        if (this._data.IsNextQuiz && this._data.QuizPlayCount == 0)
        {
            csMoveSceneAnimation.FadeOutAlpha((anim) =>
            {
                // The SumatoriQuiz result type, with the stage id, quiz flags and unlock list
                // copied across, makes the next result scene the quiz.
                csStoryResultSwapData storyResultSwapData = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0,  csStoryResult.StoryResultType.SumatoriQuiz);
                storyResultSwapData.SumatoriData.setResultData(this._data.StageId, this._data.IsNextQuiz, this._data.QuizPlayCount, this._data.UnlockASDataList);

                GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, storyResultSwapData);

                this.OnBack();
            });
        }
        else
        {
            csMoveSceneAnimation.FadeOutAlpha((anim) =>
            {
                csStoryMapSumatoriSwapData storyMapSumatoriSwapData = new csStoryMapSumatoriSwapData(csGameManager.SceneState.STORY_MAP, 14, 0);
                storyMapSumatoriSwapData.setData(this._data.StageId);

                GM.MoveScene(csGameManager.SceneState.STORY_MAP, storyMapSumatoriSwapData);

                this.OnBack();
            });
        }
    }

    /// <summary>
    /// キャラクター画像のアニメーションが終了した時の処理
    /// </summary>
    public void evFinishedCharacterAnimation()
    {
        // Without an assigned texture animation this method does nothing.
        if(this._animationFinishTexture != null)
        {
            this._animationFinishTexture.Play();
            
            // Assigned with =, so a later call replaces this handler rather than adding another.
            this._animationFinishTexture.evFinishAnimation = () =>
            {
                // サイドストーリーの場合は直接リザルトを閉じる
                if (this._data.SceStoryType == StoryType.SIDESTORY)
                {
                    csMoveSceneAnimation.FadeOutAlpha((anim) =>
                    {
                        csStoryMapSumatoriSwapData storyMapSumatoriSwapData = new csStoryMapSumatoriSwapData(csGameManager.SceneState.STORY_MAP, 14, 0);
                        storyMapSumatoriSwapData.setData(this._data.StageId);

                        GM.MoveScene(csGameManager.SceneState.STORY_MAP, storyMapSumatoriSwapData);

                        this.OnBack();
                    });
                }
                else
                {
                    // The trigger name must match a parameter in this object's animator
                    // controller.
                    Animator anim = this.gameObject.GetComponent<Animator>();
                    anim.SetTrigger("showContent");
                }
            };
        }
    }

    /// <summary>
    /// Touches are ignored until the flips have finished; afterwards the touched card's data opens
    /// the story popup.
    /// </summary>
    public void evTouchedItem(SumatoriFileData data)
    {
        if(!this.animationCompleted)
        {
            return;
        }

        csSumatoriStoryResultOpenedStoryPopup.Show(data);
    }

    /// <summary>
    /// Stores the data before Start runs, so Start skips the swap data fallback.
    /// </summary>
    public static csSumatoriStoryResultStoryResult Show(csStoryResultSwapData.Sumatori data)
    {
        csSumatoriStoryResultStoryResult result = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultStoryResult>(C.MAINROOT(), "StoryResult", "StoryResultSumatoriStoryResult");

        result.setResultData(data);

        return result;
    }

    /// <summary>
    /// フリップアニメーションを開始する
    /// </summary>
    public void PlayFlipAnimation()
    {
        // With no cards a delay of twice flipAnimDuration, the length of one card flip, still
        // comes before the second message; e.g. 0.3 gives 0.6 seconds.
        Sequence seq = DOTween.Sequence();

        // リストが0の場合は、ディレイを挿入する
        if(this.grid.transform.childCount == 0)
        {
            seq.SetDelay(this.flipAnimDuration * 2);
        }

        // Each card's flip is appended, so cards flip one after another; n cards take 2n times
        // flipAnimDuration.
        foreach(Transform t in this.grid.GetChildList())
        {
            csSumatoriStoryResultStoryItem item = t.GetComponent<csSumatoriStoryResultStoryItem>();
            seq.Append(item.GetFlipAnimation(this.flipAnimDuration));
        }

        // Only after every flip has finished does the second message replace the first and the
        // screen accept input.
        seq.OnComplete(() => 
        {
            csStageMessageInfo messageInfo = C.GM().StrMgr.StageMessage.getInfo(this._data.StageId);

            if (messageInfo != null)
            {
                this.messageLabel.text = messageInfo.SecondMsg;
            }

            this.animationCompleted = true;
        });

        seq.Play();
    }

    private void setResultData(csStoryResultSwapData.Sumatori data)
    {
        this._data = data;
    }

    /// <summary>
    /// スクロールビューのデータの追加
    /// </summary>
    private void AddDataToScrollView()
    {
        // Removes any cards left in the grid before new ones are added.
        this.ClearScrollView();

        StoryInfoSumatori storyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoSumatori>();

        // A null list hides the info sprite and moves the next button to the no-card position; an
        // empty list keeps both and adds no cards.
        if(this._data.UnlockASDataList != null)
        {
            for (int i = 0; i < this._data.UnlockASDataList.Count; i++)
            {
                // アンロックされていない場合は処理しない
                if (string.IsNullOrEmpty(this._data.UnlockASDataList[i].unlock_sce_stage_id))
                {
                    continue;
                }

                // Stays null when no stage data exists for the id; the card is still created, and
                // touching it sends the player to the title with an error.
                SumatoriFileData fileData = null;

                SumatoriStageData stageData = C.GM().StrMgr.SceStage.getSumatoriStageData(this._data.UnlockASDataList[i].unlock_sce_stage_id);

                if(stageData != null)
                {
                    fileData = new SumatoriFileData();
                    fileData.SceStageId = stageData.StageID;
                    fileData.StageTitle = stageData.Title;
                    fileData.Thumbnail = stageData.Thumbnail;
                    fileData.StageSubTitle = stageData.SubTitle;
                    fileData.StrContents = stageData.Contents;
                    // Marked unlocked, and the page group is stored as text for the card's premium
                    // frame check.
                    fileData.StrIsLock = "0";
                    fileData.StrPageGroup = stageData.PageGroup.ToString();
                }

                csSumatoriStoryResultStoryItem item = Instantiate<csSumatoriStoryResultStoryItem>(storyItemPrefab);
                item.setData(fileData);

                // Card touches come back to evTouchedItem on this screen.
                item.evTouchedItem += evTouchedItem;

                this.grid.AddChild(item.transform);
                // Reset to unit scale after the card is added to the grid.
                item.transform.localScale = Vector3.one;
            }
        }
        else
        {
            this.infoSprite.gameObject.SetActive(false);

            this.nextButton.transform.localPosition = this.buttonPosTransfromNoAS.localPosition;
        }

        // Lays out the grid and moves the scroll view back to its start after the cards change.
        this.grid.Reposition();
        this.scrollView.ResetPosition();
    }

    private void ClearScrollView()
    {
        foreach(Transform t in this.grid.GetChildList())
        {
           Destroy(t.gameObject);
        }
    }
}
