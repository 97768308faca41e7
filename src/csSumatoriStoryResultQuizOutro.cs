/*
 * Loads the quiz outro animation one depth above the current foreground and plays its sound on
 * start; the game screen waits for its OnFinished.
 */
using UnityEngine;

/// <summary>スマトリリザルトクイズ終了アニメーション</summary>
/// <remarks>Description</remarks>
public class csSumatoriStoryResultQuizOutro : csAnimationController
{

    #region public method
    public static csSumatoriStoryResultQuizOutro Show()
    {
        var obj = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultQuizOutro>(C.MAINROOT(), "StoryResult", "StoryResultSumatoriQuizOutro");
        var panel = obj.GetComponent<UIPanel>();
        panel.depth = csAssistFunc.getForegroundDepth() + 1;
        return obj;
    }
    #endregion public method

    private void Start()
    {
        C.GM().SoundMgr.play("Project/Sumatori/Sound/Quiz/seqz_timeup");
    }

    public void OnSkipAnimation()
    {
        var anim = this.GetComponent<Animation>();
        // Skipping sets a fixed time of 0.99 seconds, not a time relative to the clip's length as
        // the intro does.
        anim["QuizOutroAni"].time = 0.99f;
    }
}
