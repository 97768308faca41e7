/*
 * Auto-play toggle button. A touch flips the global AutoPlay setting. Update checks that setting
 * every frame and, only when it changed, swaps the sprite, runs tweens and passes the value to the
 * scene's csStory. Awake stores the inverse of the setting, so the first Update always applies the
 * current state.
 */
using UnityEngine;

public class csStoryAutoPlayBtn : MonoBehaviour
{
	[SerializeField]
	private UISprite _sprite;

	[SerializeField]
	private csColorUpdater _colorUpdate;

	[SerializeField]
	private csScaleUpdater _scaleUpdate;

	private csGameManager GM;
	private bool isAutoPlay;
	private csStory _story;

	/// <summary>
	/// The sprite name depends on C.kPROJECT, with a fallback for any other project. kSpriteNameOff
	/// follows the same pattern.
	/// </summary>
	public static string kSpriteNameOn
	{
		get {
			return
				C.kPROJECT == C.PROJECT.DETECT2 ? "btn_auto_on" : 
					C.kPROJECT == C.PROJECT.SUMATORI ? "story_btn_stop" : "img_auto";
		}
	}
	public static string kSpriteNameOff
	{
		get {
			return
				C.kPROJECT == C.PROJECT.DETECT2 ? "btn_auto_off" : 
					C.kPROJECT == C.PROJECT.SUMATORI ? "story_btn_start" : "img_auto_off";
		}
	}

	void Awake()
	{
		GM = C.GM();
		isAutoPlay = !GM.GameInfo.AutoPlay;

		// The csStory instance is found once here, and Update uses it on every change.
		_story = FindObjectOfType<csStory>();
	}

	void Update()
	{
		if(isAutoPlay == GM.GameInfo.AutoPlay) {
			return;
		}
		
		isAutoPlay = GM.GameInfo.AutoPlay;

		// When turning on, the button pulses both alpha and scale. When turning off, it stops the
		// alpha tween but still plays one scale pulse.
		if(isAutoPlay) {
			_sprite.spriteName = kSpriteNameOn;
			this.DoAlphaAnimation();
			this.DoScaleAnimation();
			_story.setSettingAutoPlay(isAutoPlay);
		}
		else {
			_sprite.spriteName = kSpriteNameOff;
			if(_colorUpdate != null) {
				iTween.Stop(_colorUpdate.gameObject);
			}
			this.DoScaleAnimation();
			_story.setSettingAutoPlay(isAutoPlay);
		}
	}

	public void OnTouchBtn()
	{
		GM.GameInfo.AutoPlay = !GM.GameInfo.AutoPlay;
	}

	void DoAlphaAnimation()
	{
		if(_colorUpdate == null) return;
		_colorUpdate.updateAlpha(0f);
		// Alpha goes from 0 to 0.5 over 0.7 s after a 0.3 s delay, then ping-pongs until
		// iTween.Stop is called on that object.
		iTween.ValueTo(_colorUpdate.gameObject, 
			iTween.Hash(
			"from", 0.0f,
			"to",  0.5f,
			"time", 0.7f, 
			"delay", 0.3f,
			"onupdate", "updateAlpha",
			"easetype", iTween.EaseType.linear.ToString(),
			"looptype", iTween.LoopType.pingPong));
	}

	private float kScaleMax = 1.2f;
	private float kScaleMin = 1.0f;

    void DoScaleAnimation()
    {
		if(_scaleUpdate == null) return;
		iTween.Stop(_scaleUpdate.gameObject);
		evScaleUpdate(0.0f);
		// Any running scale tween is stopped and the scale reset first. The tween then feeds its
		// value into evScaleUpdate with no looping.
		iTweenManager.PlayWithHashTable(0f, 1f, 0.5f, 0.1f, 
    	"evScaleUpdate", iTween.EaseType.easeInOutSine.ToString(), iTween.LoopType.none,
        	this.gameObject, "evScaleEnd", this.gameObject);
    }

    /// <summary>
    /// Maps 0..1 to a rise and fall. At val 0.25, diff is 0.25, per is 0.5 and scale is 1.1. At 0.5
    /// it peaks at 1.2, and at 0 or 1 it is 1.0.
    /// </summary>
    void evScaleUpdate(float val)
    {
        float diff = Mathf.Abs(0.5f - val);
        float per = ((0.5f - diff) * 2f);
        float scale = Mathf.Lerp(kScaleMin, kScaleMax, per);
		_scaleUpdate.updateXY(scale);
    }

    void evScaleEnd()
    {
    }
}
