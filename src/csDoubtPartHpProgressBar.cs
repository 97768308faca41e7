/*
 * Animates an HP bar: it slides down from its home position, then runs the slider from prevHp to
 * curHp as fractions of a maximum, and finally raises an event. The caller sets prevHp and curHp
 * and then calls PlayMove, which chains into PlayHp through the tween end callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csDoubtPartHpProgressBar : MonoBehaviour
{
    [SerializeField] private UISlider _slider;

    /// <summary>
    /// Default maximum; Awake replaces it with the key item value "max_hp" when that parses to a
    /// positive number.
    /// </summary>
    [SerializeField] private int _maxHp = 100;
    /// <summary>
    /// HP shown at the start of the animation, in the same units as _maxHp.
    /// </summary>
    public float prevHp;
    public float curHp;

    //------------------------
    // EVENT
    //------------------------
    public delegate void DoubtPartHpProgressBar();
    private DoubtPartHpProgressBar _onDoubtPartHpProgressBar;


    /// <summary>
    /// Captured in Awake; Reset and each PlayMove return the bar to this position.
    /// </summary>
    private Vector3 _homePos = Vector3.zero;

    //------------------------
    // Inspector
    //------------------------
    public float _moveY = -140;

    public event DoubtPartHpProgressBar evDoubtPartHpProgressBar
    {
        add
        {
            this._onDoubtPartHpProgressBar = (DoubtPartHpProgressBar)Delegate.Combine(this._onDoubtPartHpProgressBar, value);
        }
        remove
        {
            this._onDoubtPartHpProgressBar = (DoubtPartHpProgressBar)Delegate.Remove(this._onDoubtPartHpProgressBar, value);
        }
    }

    public UISlider Slider
    {
        get
        {
            return _slider;
        }
    }

    void Awake()
    {
        _homePos = transform.localPosition;

        int num = csAssistFunc.ToInt(C.GM().StrMgr.KeyItems.getString("max_hp"));
        if (num > 0)
        {
            _maxHp = num;
        }
    }

    void OnDestroy()
    {
        _onDoubtPartHpProgressBar = null;
    }

    public void Reset()
    {
        transform.localPosition = _homePos;
    }

    public void PlayMove()
    {
        // Float division because prevHp is a float; with prevHp 80 and a maximum of 100 the slider
        // starts at 0.8.
        float startValue = prevHp / _maxHp;
        _slider.value = startValue;
        transform.localPosition = _homePos;
        // Cancels any running tween on this object so a new call does not mix with the previous
        // animation.
        iTween.Stop(gameObject);
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.6f, 0.0f, "evPlayMoveUpdate", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none, gameObject, "evPlayMoveEnd", gameObject);
    }
    private void evPlayMoveUpdate(float v)
    {
        // Moves the bar by up to _moveY units in y, which is 140 down with the default.
        Vector3 temp = new Vector3(_homePos.x, _homePos.y + _moveY * v, _homePos.z);
        transform.localPosition = temp;
    }

    void evPlayMoveEnd()
    {
        PlayHp();
    }

    private void PlayHp()
    {
        // For example, prevHp 80, curHp 50 and a maximum of 100 make the slider run from 0.8 to
        // 0.5.
        float startValue = prevHp / _maxHp;
        float endValue = curHp / _maxHp;
        _slider.value = startValue;
        iTween.Stop(gameObject);
        // Linear 1 s tween that starts after a 0.2 s delay; its values go directly into the
        // slider.
        iTweenManager.PlayWithHashTable(startValue, endValue, 1.0f, 0.2f, "evPlayHpUpdate", iTween.EaseType.linear.ToString(), iTween.LoopType.none, gameObject, "evPlayHpEnd", gameObject);
    }

    private void evPlayHpUpdate(float v)
    {
        _slider.value = v;
    }

    /// <summary>
    /// Fires only after the HP tween ends, so listeners see the final slider value.
    /// </summary>
    void evPlayHpEnd()
    {
        if (this._onDoubtPartHpProgressBar != null)
        {
            this._onDoubtPartHpProgressBar();
        }
    }
}
