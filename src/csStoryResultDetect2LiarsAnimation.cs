/*
 * Plays one named selection clip at a time, either forwards or backwards, and reports its end
 * through a stored callback. Play refuses to start while isAnimating is true, which the
 * liar-selection screen also checks before accepting input. A forward clip finishes when
 * OnAmountOne is called and a reversed one when OnAmountZero is called. The finishing call clears
 * isAnimating and then runs the callback.
 */
using UnityEngine;

/// <summary>
/// 見破れ「犯人Lv2」嘘つき選択アニメーション管理クラス
/// </summary>
public class csStoryResultDetect2LiarsAnimation : MonoBehaviour
{
    public bool isAnimating { get; private set; }
    public bool isReverse { get; private set; }

    public const string kKEY_ANIMATION_OPENING = "StoryResultDetectLiarsOpening";

    public const string kKEY_ANIMATION_SELECTCHARACTER_1 = "StoryResultDetectLiarsCharacter1";
    public const string kKEY_ANIMATION_SELECTCHARACTER_2 = "StoryResultDetectLiarsCharacter2";
    public const string kKEY_ANIMATION_SELECTCHARACTER_3 = "StoryResultDetectLiarsCharacter3";

    public const string kKEY_ANIMATION_SELECTSPEECH_1 = "StoryResultDetectLiarsSpeech1";
    public const string kKEY_ANIMATION_SELECTSPEECH_2 = "StoryResultDetectLiarsSpeech2";
    public const string kKEY_ANIMATION_SELECTSPEECH_3 = "StoryResultDetectLiarsSpeech3";

    /// <summary>
    /// Taken in Start, so Play needs Start to have run first.
    /// </summary>
    private UnityEngine.Animation animation;
    private System.Action callback;

    // Use this for initialization
    void Start()
    {
        animation = GetComponent<Animation>();
    }

    /// <summary>
    /// A call while animating is dropped together with its callback.
    /// </summary>
    private void Play(string animationKey, System.Action callback, bool isReverse)
    {
        if (isAnimating)
            return;

        this.callback = callback;

        isAnimating = true;
        this.isReverse = isReverse;

        if (isReverse)
        {
            // Reversing runs the clip from its end back to its start at speed -1. Forward play
            // starts at time 0 at speed 1.
            animation[animationKey].speed = -1;
            animation[animationKey].time = animation[animationKey].length;
        }
        else
        {
            animation[animationKey].speed = 1;
            animation[animationKey].time = 0;
        }

        // Play() with no argument plays the clip just assigned.
        animation.clip = animation.GetClip(animationKey);
        animation.Play();
    }

    public void PlayOpening(System.Action callback = null, bool isReverse = false)
    {
        Play(kKEY_ANIMATION_OPENING, callback, isReverse);
    }

    /// <summary>
    /// Any index other than 0 or 1 maps to the third clip, so 5 plays Character3.
    /// </summary>
    public void PlaySelectCharacter(int index, System.Action callback = null, bool isReverse = false)
    {
        string animationKey;
        if (index == 0)
        {
            animationKey = kKEY_ANIMATION_SELECTCHARACTER_1;
        }
        else if (index == 1)
        {
            animationKey = kKEY_ANIMATION_SELECTCHARACTER_2;
        }
        else
        {
            animationKey = kKEY_ANIMATION_SELECTCHARACTER_3;
        }
        
        Play(animationKey, callback, isReverse);
    }

    public void PlaySelectSpeech(int index, System.Action callback = null, bool isReverse = false)
    {
        string animationKey;
        if (index == 0)
        {
            animationKey = kKEY_ANIMATION_SELECTSPEECH_1;
        }
        else if (index == 1)
        {
            animationKey = kKEY_ANIMATION_SELECTSPEECH_2;
        }
        else
        {
            animationKey = kKEY_ANIMATION_SELECTSPEECH_3;
        }
        
        Play(animationKey, callback, isReverse);
    }

    /// <summary>
    /// Acts only for a reversed clip, so a forward clip passing its start does not end it.
    /// </summary>
    public void OnAmountZero()
    {
        if (isReverse)
        {
            isAnimating = false;

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Acts only for a forward clip. The callback field is not cleared and stays until the next
    /// Play replaces it.
    /// </summary>
    public void OnAmountOne()
    {
        if (!isReverse)
        {
            isAnimating = false;
            
            if (callback != null)
            {
                callback();
            }
        }
    }
}
