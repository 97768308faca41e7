/*
 * Drives a circular play button: the circle sprite's fill shows progress, and one setter controls
 * the alpha of all three sprites. setShowFlag enables or disables the button, its sound and its
 * sprites together.
 */
using UnityEngine;

// 구 이름 = cpImageSliceProcessBar

public class csStoryMapThiefPlayBtn : MonoBehaviour
{
    public UIButton _button;
    public csButtonSound _buttonSound;
    public UISprite _spriteCircle;
    public UISprite _spritePlay;
    public UISprite _spriteBack;

    public float alpha
    {
        get
        {
            // The circle sprite's alpha stands for the whole button.
            return _spriteCircle.alpha;
        }

        set
        {
            if(_spriteCircle.alpha != value) {
                _spriteCircle.alpha = value;
            }
            if(_spritePlay.alpha != value) {
                _spritePlay.alpha = value;
            }
            if(_spriteBack.alpha != value) {
                _spriteBack.alpha = value;
            }
        }
    }

    
    public void setIndex(int index, int max)
    {
        // The progress is the ratio of index to max; a max of zero or less counts as 1. For
        // example, index 3 of 4 gives 0.75.
        if(max <= 0) max = 1;
        float progress = (float)index / (float)max;
        setProgress(progress);
    }

    public void setProgress(float percent)
    {
        // Values are clamped to 0 through 1, so 1.4 becomes 1.
        if(percent < 0)
            percent = 0;
        else if(percent > 1)
            percent = 1;

        // Stopping the running tween first keeps two tweens from writing the fill at once.
        iTween.Stop(gameObject);

        float time = 0.5f;

        float delayTime = 0.1f;

        // Animates linearly from 0 to the target over 0.5 s after a 0.1 s delay, so each call
        // refills the circle from empty. Each step calls updateVal and completion calls endVal on
        // this object.
        iTweenManager.PlayWithHashTable(
            0.0f,
            percent,
            time,
            delayTime,
            "updateVal",
            iTween.EaseType.linear.ToString(),
            iTween.LoopType.none,
            gameObject,
            "endVal",
            gameObject
            );

    }

    public void setStatus(ThiefStageData data)
    {
        setShowFlag(data.IsCanRead);
    }

    public void setShowFlag(bool flag)
    {
        if(_button != null) {
            // Components are switched off rather than deactivated; missing references are skipped.
            _button.enabled = flag;
        }
        if(_buttonSound != null) {
            _buttonSound.enabled = flag;
        }
        if(_spritePlay != null) {
            _spritePlay.enabled = flag;
        }
        if(_spriteBack != null) {
            _spriteBack.enabled = flag;
        }
        if(_spriteCircle != null) {
            _spriteCircle.enabled = flag;
        }
    }

    private void updateVal(float val)
    {
        // Receives each tweened value and writes it to the circle sprite's fill.
        _spriteCircle.fillAmount = val;
    }

    private void endVal()
    {
    }
}
