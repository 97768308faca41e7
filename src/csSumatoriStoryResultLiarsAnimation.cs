/*
 * Plays named clips on the Animation component forward or in reverse and reports completion
 * through a stored callback. Play sets isAnimating and records the direction. Completion is
 * signalled only when OnAmountOne is called during forward play or OnAmountZero during reverse
 * play; either one clears isAnimating and invokes the callback.
 */
using UnityEngine;

public class csSumatoriStoryResultLiarsAnimation : MonoBehaviour {
	public const string kKEY_ANIMATION_OPENING			= "StoryResultDetectLiarsOpening";
	public const string kKEY_ANIMATION_SELECTCHARACTER_1 = "StoryResultDetectLiarsCharacter1";
	public const string kKEY_ANIMATION_SELECTCHARACTER_2 = "StoryResultDetectLiarsCharacter2";
	public const string kKEY_ANIMATION_SELECTCHARACTER_3 = "StoryResultDetectLiarsCharacter3";
	public const string kKEY_ANIMATION_SELECTSPEECH_1	= "StoryResultDetectLiarsSpeech1";
	public const string kKEY_ANIMATION_SELECTSPEECH_2	= "StoryResultDetectLiarsSpeech2";
	public const string kKEY_ANIMATION_SELECTSPEECH_3	= "StoryResultDetectLiarsSpeech3";

	private Animation animation;

	public bool isAnimating{get;private set;}
	public bool isReverse{get;private set;}

	private System.Action callback;

	void Start () {
		// Play relies on this component cached in Start.
		animation = GetComponent<Animation>();
	}

	private void Play(string animationKey, System.Action callback, bool isReverse)
	{
		// A Play call made while a clip is running is dropped, and so is its callback.
		if(isAnimating)return;

		this.callback = callback;

		isAnimating = true;

		this.isReverse = isReverse;
		if(isReverse)
		{
			// Reverse playback starts at the clip's end and runs at speed -1.
			animation[animationKey].speed = -1;
			animation[animationKey].time = animation[animationKey].length;
		}
		else
		{
			animation[animationKey].speed = 1;
			animation[animationKey].time = 0;
		}

		animation.clip = animation.GetClip(animationKey);
		animation.Play();
	}

	public void PlayOpening(System.Action callback = null, bool isReverse = false)
	{
		Play(kKEY_ANIMATION_OPENING, callback, isReverse);
	}

	public void PlaySelectCharacter(int index, System.Action callback = null, bool isReverse = false)
	{
		// Index 0 and 1 pick the first and second clips; any other index picks the third.
		string key = (index == 0 ? kKEY_ANIMATION_SELECTCHARACTER_1 : (index == 1 ? kKEY_ANIMATION_SELECTCHARACTER_2 : kKEY_ANIMATION_SELECTCHARACTER_3) );

		Play(key, callback, isReverse);
	}

	public void PlaySelectSpeech(int index, System.Action callback = null, bool isReverse = false)
	{
		string key = (index == 0 ? kKEY_ANIMATION_SELECTSPEECH_1 : (index == 1 ? kKEY_ANIMATION_SELECTSPEECH_2 : kKEY_ANIMATION_SELECTSPEECH_3) );
		
		Play(key, callback, isReverse);
	}

	public void OnAmountZero()
	{
		// Only reverse playback ends at amount zero, so forward playback ignores this call.
		if(isReverse)
		{
			isAnimating = false;
			if(callback != null)callback();
		}
	}

	public void OnAmountOne()
	{
		if(!isReverse)
		{
			isAnimating = false;
			if(callback != null)callback();
		}
	}
}
