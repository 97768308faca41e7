/*
 * Extends UIButton so that, when isEnableAnimation is true, the button slides down into place on
 * Start and slides up before its normal click runs. Both slides drive evUpdateOpen or
 * evUpdateClose through iTweenManager with a value going from 0 to 1. The static
 * _animatingCloseButton marks that a button is mid-slide until evEndOpen or evEndClose clears it.
 * With isEnableAnimation false, nothing moves and clicks go straight to UIButton.
 */
using System;
using UnityEngine;

// 閉じるボタン
// UIButtonからコンポーネントを拡張
public class csThiefCloseButton : UIButton
{
    private const float kVALUE_MOVE_DISTANCE = 150.0f;
    private const float kVALUE_MOVE_OPEN_DURATION = 0.38f;
    private const iTween.EaseType kVALUE_MOVE_OPEN_EASETYPE = iTween.EaseType.easeOutCubic;
    private const float kVALUE_MOVE_CLOSE_DURATION = 0.3f;
    private const iTween.EaseType kVALUE_MOVE_CLOSE_EASETYPE = iTween.EaseType.easeInCubic;

    private static csThiefCloseButton _animatingCloseButton = null;
    /// <summary>
    /// Shared by all instances: true while any close button is sliding, with the latest one to
    /// start overwriting the field.
    /// </summary>
    public static bool IsAnimating  { get { return _animatingCloseButton != null; } }

    private Vector3 _basePosition = Vector3.zero;
    private bool isEnableAnimation;
    
    void Start()
    {
        if (isEnableAnimation == false)
        {
            return;
        }

        if (this.isEnabled == false)
        {
            // 使用不可状態だったら、表示開始状態を使用不可状態にする（mainImgStartColorとは別に最初から指定が出来れば良いのだが）
            this.SetState(UIButtonColor.State.Disabled, true);
        }
        // The position at Start is taken as the resting place, and both slides are offsets from
        // it.
        _basePosition = base.gameObject.transform.localPosition;
        _animatingCloseButton = this;
        // Stops any tween already running on this object, so two tweens never drive the position
        // at once.
        iTweenManager.Stop(base.gameObject);
        // Applies the start value at once, so the first frame already shows the button 150 units
        // above its resting place.
        evUpdateOpen(0.0f);
        iTweenManager.PlayWithHashTable(0.0f, 1.0f,
                                        kVALUE_MOVE_OPEN_DURATION, 0.0f,
                                        "evUpdateOpen", kVALUE_MOVE_OPEN_EASETYPE.ToString(), iTween.LoopType.none,
                                        base.gameObject, "evEndOpen", base.gameObject);
    }

    protected override void OnClick()
    {
        if (isEnableAnimation == false)
        {
            base.OnClick();
            return;
        }

        // The normal click is held back here; evEndClose runs it after the slide finishes.
        _animatingCloseButton = this;
        iTweenManager.Stop(base.gameObject);
        evUpdateClose(0.0f);
        iTweenManager.PlayWithHashTable(0.0f, 1.0f,
                                        kVALUE_MOVE_CLOSE_DURATION, 0.0f,
                                        "evUpdateClose", kVALUE_MOVE_CLOSE_EASETYPE.ToString(), iTween.LoopType.none,
                                        base.gameObject, "evEndClose", base.gameObject);
    }
    
    void evUpdateOpen(float v)
    {
        Vector3 currentPosition = _basePosition;
        // At v = 0 the button is 150 above its base, at 0.5 it is 75 above, and at 1 it rests at
        // the base.
        currentPosition.y = _basePosition.y + kVALUE_MOVE_DISTANCE * (1.0f - v);
        base.gameObject.transform.localPosition = currentPosition;
    }

    void evEndOpen()
    {
        _animatingCloseButton = null;
    }

    void evUpdateClose(float v)
    {
        Vector3 currentPosition = _basePosition;
        // The reverse of the open slide: 0 puts the button at its base and 1 puts it 150 above.
        currentPosition.y = _basePosition.y + kVALUE_MOVE_DISTANCE * v;
        base.gameObject.transform.localPosition = currentPosition;
    }

    void evEndClose()
    {
        _animatingCloseButton = null;
        // ここで通常の押下動作に処理を戻す
        base.OnClick();

        // Manual GC.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

    }
}
