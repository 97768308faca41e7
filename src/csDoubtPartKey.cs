/*
 * Provides the draggable key used to pick one of two doors. Init connects the true (left) and
 * doubt (right) doors and a selection callback. Each drag event mirrors and shrinks the key by its
 * x position and hit-tests both doors, which also drives their hover effects. On touch-up, a door
 * the key was over at the last drag event is chosen: the key snaps to that door's centre, touch
 * turns off, and the callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csDoubtPartKey : MonoBehaviour
{
    //------------------------
    // EVENT
    //------------------------
    public delegate void DoubtPartKeySelected(csDoubtPartDoor selectedDoor);
    /// <summary>
    /// Receives the chosen door; Init adds to it and OnDestroy clears it.
    /// </summary>
    private DoubtPartKeySelected _onDoubtPartKeySelected;

    [SerializeField] private UIWidget _widget;
    [SerializeField] private UISprite _spriteKey;

    [SerializeField] private csTouchFollow _touchFollow;
    [SerializeField] private ParticleSystem _particle;
    [SerializeField] private AudioSource _audioKeyKira;

    private csDoubtPartDoor _targetLeftTrueDoor;
    private csDoubtPartDoor _targetRightDoubtDoor;
    /// <summary>
    /// Set during each drag event and read on touch-up; cleared at the end of touch-up so that a
    /// stale hit never selects later.
    /// </summary>
    private bool _isLeftInRect;
    private bool _isRightInRect;

    //------------------------
    // Inspector
    //------------------------
    public float radius = 200.0f;

    public event DoubtPartKeySelected evDoubtPartKeySelected
    {
        add
        {
            this._onDoubtPartKeySelected = (DoubtPartKeySelected)Delegate.Combine(this._onDoubtPartKeySelected, value);
        }
        remove
        {
            this._onDoubtPartKeySelected = (DoubtPartKeySelected)Delegate.Remove(this._onDoubtPartKeySelected, value);
        }
    }

    void Start()
    {
        _touchFollow.evTouchFollowInRect += new csTouchFollow.TouchFollowAction(this.evTouchFollowInRect);
        _touchFollow.evTouchFollowTouchUp += new csTouchFollow.TouchFollowAction(this.evTouchFollowTouchUp);
        StopParticle();
    }

    void OnDestroy()
    {
        this._onDoubtPartKeySelected = null;
    }

    public void Init(csDoubtPartDoor left, csDoubtPartDoor right, DoubtPartKeySelected doubtPartKeySelected)
    {
        _targetLeftTrueDoor = left;
        _targetRightDoubtDoor = right;
        // Adds rather than replaces, so calling Init more than once registers the callback again.
        this._onDoubtPartKeySelected += doubtPartKeySelected;
    }

    public float alpha
    {
        get
        {
            return _widget.alpha;
        }
        set
        {
            // Keeps the widget and the key sprite at the same transparency.
            float a = value;
            _widget.alpha = a;
            _spriteKey.alpha = a;
        }
    }

    public bool touchEnable
    {
        get
        {
            return _touchFollow.touchEnable;
        }
        set
        {
            _touchFollow.touchEnable = value;
        }
    }

    /// <summary>
    /// Hides the key and turns off touch; the follow component is also asked to return to its base
    /// position.
    /// </summary>
    public void Reset()
    {
        _widget.alpha = 0;
        _widget.transform.localScale = Vector3.one;
        _touchFollow.touchEnable = false;
        _touchFollow.ResetBasePosition();
    }

    public void PlayParticle()
    {
        _particle.Play();
    }

    public void StopParticle()
    {
        _particle.Stop();
    }

    public void ToEnable()
    {
        _widget.gameObject.SetActive(true);
        // The sparkle sound plays only when the game manager exists.
        if (C.GM() != null)
        {
            _audioKeyKira.Play();
        }

        ShowKeyAnimation();
    }


    /// <summary>
    /// Mirrors the key horizontally depending on which side of x=0 it is, and shrinks it with
    /// distance up to 250 units. At x=125, t=0.3, so the scale is (-0.7, 0.7, 1); at x=0 it is (1,
    /// 1, 1).
    /// </summary>
    void evTouchFollowInRect(Vector2 position)
    {

        float t3 = 0.0f;
        if (0 < position.x)
        {
            t3 = -1.0f;
        }
        else
        {
            t3 = 1.0f;
        }
        float t = Mathf.Clamp(Mathf.Abs(position.x), 0, 250) / 250 * 0.6f;
        _widget.transform.localScale = new Vector3(t3 * (1.0f - t), (1.0f - t), 1.0f);

        _isLeftInRect = false;
        _isRightInRect = false;

        // Both doors are tested every time, because InRect also updates each door's hover scale
        // and timer.
        if (_targetLeftTrueDoor.InRect(position))
        {
            _isLeftInRect = true;
        }

        if (_targetRightDoubtDoor.InRect(position))
        {
            _isRightInRect = true;
        }
    }

    void evTouchFollowTouchUp(Vector2 position)
    {

        float t3 = 0.0f;
        if (0 < position.x)
        {
            t3 = -1.0f;
        }
        else
        {
            t3 = 1.0f;
        }
        float t = Mathf.Clamp(Mathf.Abs(position.x), 0, 250) / 250 * 0.6f;
        _widget.transform.localScale = new Vector3(t3 * (1.0f - t), (1.0f - t), 1.0f);

        if (_targetLeftTrueDoor != null)
        {
            _targetLeftTrueDoor.InRect(position);
        }

        if (_targetLeftTrueDoor != null)
        {
            _targetRightDoubtDoor.InRect(position);
        }

        // Selection uses the flags from the last drag event, not the release position.
        if (_isLeftInRect)
        {
            // Parks the key at the chosen door's centre and blocks further dragging.
            _touchFollow.BasePos = _targetLeftTrueDoor.DoorArea.center;
            _touchFollow.touchEnable = false;
            if (this._onDoubtPartKeySelected != null)
            {
                this._onDoubtPartKeySelected(_targetLeftTrueDoor);
            }
        }

        if (_isRightInRect)
        {
            _touchFollow.BasePos = _targetRightDoubtDoor.DoorArea.center;
            _touchFollow.touchEnable = false;
            if (this._onDoubtPartKeySelected != null)
            {
                this._onDoubtPartKeySelected(_targetRightDoubtDoor);
            }
        }

        _isLeftInRect = false;
        _isRightInRect = false;
    }

    /// <summary>
    /// Starts the sparkle particles, enables dragging at once, and fades the key in over 1 s
    /// through the alpha property.
    /// </summary>
    public void ShowKeyAnimation()
    {
        PlayParticle();
        _touchFollow.touchEnable = true;
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 1.0f, 0.0f, "evUpdate", iTween.EaseType.easeOutQuad.ToString(), iTween.LoopType.none, gameObject, "evEnd", gameObject);
    }
    private void evUpdate(float v)
    {
        float a = v;
        alpha = a;
    }

    void evEnd()
    {
    }
}
