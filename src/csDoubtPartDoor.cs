/*
 * Controls one of the two selectable doors. It grows while the key is dragged over it, can blink a
 * white hint, and plays a two-stage opening that shows a good or bad result. csDoubtPartKey calls
 * InRect on every drag event. A controller assigns IsGood and DoubtPartSound before calling Open,
 * which chains into Open2 through the tween callback. ResetDoorRotate restores everything for
 * another round.
 */
using UnityEngine;

public class csDoubtPartDoor : MonoBehaviour
{
    [SerializeField] private Light _light;
    [SerializeField] private csColorUpdater _colorBackgroundShadow;
    [SerializeField] private csColorUpdater _colorBackgroundHintWhite;
    [SerializeField] private GameObject _objLeftDoor;
    [SerializeField] private GameObject _objRightDoor;
    [SerializeField] private GameObject _objBGResult;
    [SerializeField] private GameObject _objGoodBG;
    [SerializeField] private GameObject _objBadBG;
    /// <summary>
    /// Hit area in the same coordinate space as the touch positions passed to InRect.
    /// </summary>
    [SerializeField] private Rect _doorArea;
    [SerializeField] private float _doorRotate1 = 50;
    [SerializeField] private float _doorRotate2 = 50;
    [SerializeField] private float _doorDistance = 0.46f;
    [SerializeField] private float _scaleSize = 0.1f;
    [SerializeField] private float _scaleSpeed = 1.0f;

    private const float kVALUE_RANGE = 8.0f;
    private const float kVALUE_INTENSITY = 4.0f;
    /// <summary>
    /// Hover-growth amount from 0 to 1, raised or lowered at _scaleSpeed per second in InRect.
    /// </summary>
    private float _scaleProgress;
    private bool _isSelecting;
    /// <summary>
    /// Seconds the key has stayed inside the door area, capped at 1; it drops to 0 as soon as the
    /// key leaves.
    /// </summary>
    private float _openProgress;
    private bool _blinkEnable;
    /// <summary>
    /// Phase of the hint blink, running from 0 to 2 and wrapping around.
    /// </summary>
    private float _blinkProgress;
    private csDoubtPartSound _doubtPartSound;
    private bool _isGood;

    void Start()
    {
        _colorBackgroundShadow.updateAlpha(1);
        StopHintBlink();
        _isSelecting = false;
    }

    void Update()
    {
        if (_blinkEnable)
        {
            // Advances one unit per second, so a full blink cycle lasts 2 s.
            _blinkProgress += 1.0f * Time.deltaTime;
            if (2.0f < _blinkProgress)
            {
                _blinkProgress += -2.0f;
            }
            // Triangle wave: the alpha is 1 at phase 0 and 2 and dips to 0.4 at phase 1. At phase
            // 0.5 it is 1 − 0.6×0.5 = 0.7.
            float a = 1.0f - 0.6f * Mathf.Clamp01(1.0f - Mathf.Abs(1.0f - _blinkProgress));
            _colorBackgroundHintWhite.updateAlpha(a);
        }
        else
        {
            _colorBackgroundHintWhite.updateAlpha(0.0f);
        }
    }

    public Rect DoorArea
    {
        get
        {
            return _doorArea;
        }
    }

    public bool IsSelected
    {
        get
        {
            return _isSelecting;
        }
    }

    public float OpenProgress
    {
        get
        {
            return _openProgress;
        }
    }

    public bool IsBlink
    {
        get
        {
            return _blinkEnable;
        }
    }

    public float BlinkProgress
    {
        get
        {
            return _blinkProgress;
        }
    }

    public csDoubtPartSound DoubtPartSound
    {
        get
        {
            return _doubtPartSound;
        }
        set
        {
            _doubtPartSound = value;
        }
    }

    public bool IsGood
    {
        get
        {
            return _isGood;
        }
        set
        {
            _isGood = value;
        }
    }

    public void StopHintBlink()
    {
        _blinkProgress = 0;
        _blinkEnable = false;
    }

    public void StartHintBlink()
    {
        _blinkProgress = 0;
        _blinkEnable = true;
    }

    /// <summary>
    /// Shows the good or bad result background before the doors move. DoubtPartSound must already
    /// be set, because the second stage uses it.
    /// </summary>
    public void Open()
    {
        _objGoodBG.SetActive(_isGood);
        _objBadBG.SetActive(!_isGood);

        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.4f, 0.0f, "evOpenUpdate", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none, gameObject, "evOpenEnd", gameObject);
    }
    private void evOpenUpdate(float v)
    {
        // First stage, 0.4 s: the doors swing to ±_doorRotate1 degrees in opposite directions
        // while the shadow fades out.
        float rotation = _doorRotate1 * v;
        _objLeftDoor.transform.localRotation = Quaternion.Euler(0, rotation, 0);
        _objRightDoor.transform.localRotation = Quaternion.Euler(0, -rotation, 0);
        float a = (1.0f - v);
        _colorBackgroundShadow.updateAlpha(a);
    }

    void evOpenEnd()
    {
        Open2();
    }

    private void Open2()
    {
        // A good door plays the explosion sound and any other door plays the glass sound.
        _doubtPartSound.Play(_isGood == true ? csDoubtPartSound.SoundTypeKind.Door_Explosion : csDoubtPartSound.SoundTypeKind.Door_glass, 0.0f);
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.6f, 0.0f, "evOpen2Update", iTween.EaseType.easeInSine.ToString(), iTween.LoopType.none, gameObject, "evOpen2End", gameObject);
    }
    private void evOpen2Update(float v)
    {
        // Second stage: the doors slide from ±_doorDistance outward by 0.2 more. With the default
        // 0.46 they end at ±0.66.
        float distance = _doorDistance + 0.2f * v;
        _objLeftDoor.transform.localPosition = new Vector3(-distance, 0, 0);
        _objRightDoor.transform.localPosition = new Vector3(distance, 0, 0);

        // Rotation keeps going from _doorRotate1 to _doorRotate1 + _doorRotate2, which is 50° to
        // 100° with the defaults.
        float rotation = _doorRotate1 + _doorRotate2 * v;
        _objLeftDoor.transform.localRotation = Quaternion.Euler(0, rotation, 0);
        _objRightDoor.transform.localRotation = Quaternion.Euler(0, -rotation, 0);

        // The result background grows from 1.23 and is clamped at 3.0. It reaches the cap near
        // v=0.74, so the last part of the tween holds it at 3.
        float scale = Mathf.Clamp(1.23f + v * 2.4f, 1.0f, 3.0f);
        _objBGResult.transform.localScale = new Vector3(scale, scale, 1.0f);

        if (_isGood)
        {
            // A good result doubles the light (range 8→16, intensity 4→8), while a bad one dims it
            // to 0.
            _light.range = kVALUE_RANGE + kVALUE_RANGE * v;
            _light.intensity = kVALUE_INTENSITY + kVALUE_INTENSITY * v;
        }
        else
        {
            _light.range = kVALUE_RANGE - kVALUE_RANGE * v;
            _light.intensity = kVALUE_INTENSITY - kVALUE_INTENSITY * v;
        }
    }

    void evOpen2End()
    {
    }


    /// <summary>
    /// Puts the doors, lighting, shadow, result backgrounds, blink and selection flag back to their
    /// starting state; _scaleProgress and _openProgress are not reset.
    /// </summary>
    public void ResetDoorRotate()
    {
        _objLeftDoor.transform.localPosition = new Vector3(-_doorDistance, 0, 0);
        _objRightDoor.transform.localPosition = new Vector3(_doorDistance, 0, 0);
        _objLeftDoor.transform.localRotation = Quaternion.Euler(0, 0, 0);
        _objRightDoor.transform.localRotation = Quaternion.Euler(0, 0, 0);
        _objBGResult.transform.localScale = Vector3.one;
        _objGoodBG.SetActive(false);
        _objBadBG.SetActive(false);
        _colorBackgroundShadow.updateAlpha(1);
        StopHintBlink();
        _light.range = kVALUE_RANGE;
        _light.intensity = kVALUE_INTENSITY;
        _isSelecting = false;
    }

    public void FixSelected()
    {
        _isSelecting = true;
    }

    /// <summary>
    /// Hit-tests the key position and also updates the hover scale and open timer. These advance by
    /// Time.deltaTime on each call, which assumes one call per frame.
    /// </summary>
    public bool InRect(Vector2 position)
    {
        bool isIn = _doorArea.Contains(position);
        if (isIn)
        {
            _scaleProgress = Mathf.Clamp01(_scaleProgress + _scaleSpeed * Time.deltaTime);
            _openProgress = Mathf.Clamp01(_openProgress + (1.0f) * Time.deltaTime);
        }
        else
        {
            _scaleProgress = Mathf.Clamp01(_scaleProgress - _scaleSpeed * Time.deltaTime);
            _openProgress = 0.0f;
        }
        // With the defaults, a full hover scales the door to 1 + 1×0.1 = 1.1; after half a second
        // inside it is 1.05.
        float scale = 1.0f + _scaleProgress * _scaleSize;
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
        return isIn;
    }
}
