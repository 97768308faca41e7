// ------------------------------------------------------
// @file    Assets/Scripts/_01_Platform/csStory/csStoryClearView.cs
// @brief   csStoryClearView
// ------------------------------------------------------
using System;
using System.Collections;
using UnityEngine;

/// <exclude />
public class csStoryClearView : MonoBehaviour
{
    /// <summary>
    /// Each of these is played after the end of the frame, whatever the scenario type.
    /// </summary>
    [SerializeField]
    private csStoryTranslate[] animations;
    [SerializeField]
    private csStoryTranslate trueEndingTitle;
    [SerializeField]
    private csStoryTranslate anotherEndingTitle;

    /// <summary>
    /// Disabled in Awake and enabled by PlayAnimation, so the collider is active only once the
    /// clear view plays.
    /// </summary>
    private BoxCollider _box;

    csStory story;
    public csStory Story
        {
        get { return story;}
        set { story = value;}
        }

    private csStageBodyMessage _bodyMessage;
    
    /// <summary>
    /// Replaced on each PlayAnimation call; the confirm button does nothing while it is null.
    /// </summary>
    private System.Action OnCompleted;

    private void Awake()
    {
        _box = gameObject.GetComponent<BoxCollider>();
        _box.enabled = false;
    }

    /// <summary>
    /// OKボタンを押下
    /// </summary>
    public void OnPressedConfirmButton()
    {
        if (OnCompleted != null)
        {
            OnCompleted();
        }
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    public void PlayAnimation(DetectFileData fileData, DetectScenarioType scenarioType, System.Action callback)
    {
        OnCompleted = callback;

        _box.enabled = true;

        this.ShowClearMessage( fileData, scenarioType);
        // The message is shown immediately, and the title animations start one frame later.
        StartCoroutine(this.PlayAnimationAfterDelay(scenarioType));
    
    }
        
    ///一度目がclear済みだと2回目のclearStageMessage が呼び出されないのでメッセージが残ったままになる対応
    public void clearStageMessage()
        {
        // Hides the message from the last ShowClearMessage, if any.
        if( _bodyMessage != null )
            {
            _bodyMessage.HideAnimation();
            }
        }

    private IEnumerator PlayAnimationAfterDelay(DetectScenarioType scenarioType)
    {
        yield return new WaitForEndOfFrame();

        // Ending plays the true title and AnotherEnding the other title; any other type plays no
        // title.
        switch (scenarioType)
        {
            case DetectScenarioType.Ending: trueEndingTitle.Play(); break;
            case DetectScenarioType.AnotherEnding: anotherEndingTitle.Play(); break;
        }

        if (animations != null)
        {
            foreach (var comp in animations)
            {
                comp.Play();
            }
        }
    }
    /// <summary>
    /// クリア人物メッセージ
    /// </summary>
    private void ShowClearMessage(DetectFileData fileData, DetectScenarioType scenarioType)
        {
        var type = csStageBodyMessage.ViewType.End;
        if (scenarioType == DetectScenarioType.AnotherEnding)
            {
            type = csStageBodyMessage.ViewType.AnotherEnd;
            }

        // When no info exists for the stage id, the message is only logged and _bodyMessage keeps
        // any earlier value.
        var msgInfo = C.GM().StrMgr.StageMessage.getInfo(fileData.SceStageId);
        if (msgInfo != null)
            {
            _bodyMessage = csStageBodyMessage.Show(msgInfo, type , gameObject, 6, 1f);
            }
        else
            {
            Debug.Log("Message info Not found. stage id = " + fileData.SceStageId);
            }
        }
}
