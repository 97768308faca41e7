/*
 * Loads the quiz intro animation one depth above the current foreground, then stops the BGM and
 * plays the intro sound when it starts.
 */
using UnityEngine;

/// <summary>Sumatoriリザルトクイズ開始アニメーション</summary>
/// <remarks>Description</remarks>
public class csSumatoriStoryResultQuizIntro : csAnimationController
{
	#region inner fields
	[SerializeField] private UIButton            _buttonSkip = null;     // スキップボタン
	#endregion inner fields


	#region public method

	public static csSumatoriStoryResultQuizIntro Show()
	{
		var obj = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultQuizIntro>(C.MAINROOT(), "StoryResult", "StoryResultSumatoriQuizIntro");
		var panel = obj.GetComponent<UIPanel>();
		panel.depth = csAssistFunc.getForegroundDepth() + 1;
		return obj;
	}

	#endregion public method


	#region strategy method

	private void Start()
	{
		C.GM().SoundMgr.StopBGM(true);
		C.GM().SoundMgr.play("Project/Sumatori/Sound/Quiz/seqz_beginning");
	}
    #endregion Override


    #region Method
    public void OnSkipAnimation()
    {
        var anim = this.GetComponent<Animation>();
        // Skipping jumps to one second before the end of QuizIntroAni and disables the skip button
        // so it cannot be pressed again.
        anim["QuizIntroAni"].time = anim["QuizIntroAni"].length - 1;
        this._buttonSkip.isEnabled = false;
    }
    #endregion Method
}
