/*
 * Loads the liar-intro prefab above the current foreground and plays a judge sound when it starts.
 * A skip button can jump the intro animation close to its end.
 */
using UnityEngine;

public class csStoryResultSumatoriLiarsIntro : csAnimationController {

	[SerializeField] private UIButton _buttonSkip;

	public static csStoryResultSumatoriLiarsIntro Show()
	{
		csStoryResultSumatoriLiarsIntro ret = csAssistFunc.LoadTargetProjectPrefab<csStoryResultSumatoriLiarsIntro>(
			C.MAINROOT(), 
			"StoryResult", 
			"StoryResultSumatoriLiarsIntro");

		UIPanel panel = ret.GetComponent<UIPanel>();
		panel.depth = csAssistFunc.getForegroundDepth() + 1;
		
		return ret;
	}
	
	void Start() {
		C.GM().SoundMgr.play( "Project/Sumatori/Sound/Liar/segw_judge" );
	}

	public void OnSkipAnimation()
	{
		Animation animation = GetComponent<Animation>();
		// Jumps to one second before the clip's end instead of the end itself, so the last second
		// still plays out.
		animation["LiarIntroAni"].time = animation["LiarIntroAni"].length - 1.0f;

		_buttonSkip.isEnabled = false;
	}
}
