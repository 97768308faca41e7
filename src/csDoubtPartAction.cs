/*
 * Runs the "doubt" gesture stage: it shows image items for a scenario stage, and when a drag moves
 * far enough it shatters the glass and fires a finish event. PlayDoubtPartAction spawns one
 * csDoubtPartActionItem per configured entry and holds touch input off until the longest item
 * delay has passed. DelayToEnable then turns touch on, showing a one-time tutorial popup first if
 * needed. Drag callbacks from csTouchFollow anchor a start point and call OnDoubt once the finger
 * travels past doubtRadius. OnDoubt runs only once per Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csDoubtPartAction : MonoBehaviour
{
    [SerializeField] private UIWidget _widgetImages;
    [SerializeField] private UIWidget _widgetTutorial;
    [SerializeField] private csTouchFollow _touchFollow;
    [SerializeField] private ParticleSystem _particleLightning;
    [SerializeField] private Light _lightGlass;
    [SerializeField] private csColorUpdater _colorGlass;
    [SerializeField] private GameObject _objGlassbreak;
    [SerializeField] private GameObject _objGlassParentLU;
    [SerializeField] private GameObject _objGlassParentRU;
    [SerializeField] private GameObject _objGlassParentLD;
    [SerializeField] private GameObject _objGlassParentRD;
    [SerializeField] private GameObject _objSpriteParent;
    [SerializeField] private GameObject _objExplotionTarget;

    private const float kVALUE_GLASS_THICKNESS = 0.6f;
    private const float kVALUE_GLASS_EXPLOSIONDISTANCE = 4.0f;
    /// <summary>
    /// True while a drag is inside the touch rect; it makes the lightning particles start only on
    /// the first in-rect event of a drag.
    /// </summary>
    private bool isFollow;
    /// <summary>
    /// One-shot latch for OnDoubt; only Reset clears it.
    /// </summary>
    private bool isDoubted;


    //------------------------
    // EVENT
    //------------------------
    public delegate void DoubtPartAction();
    /// <summary>
    /// Subscribers run synchronously at the end of OnDoubt, right after the explosion forces are
    /// applied, not after the glass animation finishes.
    /// </summary>
    private DoubtPartAction _onDoubtPartActionFinish;




    //------------------------
    // Inspector
    //------------------------
    public float explosionPower = 505.0f;
    public Vector3 explosionPosition = Vector3.zero;
    public float explosionRadius = 11.0f;
    public float doubtRadius = 300;

    /// <summary>
    /// Anchor point of the current drag, where Vector2.zero means "not yet set". A drag that begins
    /// exactly at (0,0) is anchored at its next position instead.
    /// </summary>
    private Vector2 doubtPosition = Vector2.zero;


    public event DoubtPartAction evDoubtPartActionFinish
    {
        add
        {
            // Delegate.Combine appends the handler, so the same handler added twice is invoked
            // twice.
            this._onDoubtPartActionFinish = (DoubtPartAction)Delegate.Combine(this._onDoubtPartActionFinish, value);
        }
        remove
        {
            this._onDoubtPartActionFinish = (DoubtPartAction)Delegate.Remove(this._onDoubtPartActionFinish, value);
        }
    }

    void Start()
    {
        this._touchFollow.evTouchFollowInRect += new csTouchFollow.TouchFollowAction(this.evTouchFollowInRect);
        this._touchFollow.evTouchFollowTouchUp += new csTouchFollow.TouchFollowAction(this.evTouchFollowTouchUp);
    }

    void OnDestroy()
    {
        // Drops every subscriber so that no callback reaches destroyed listeners.
        this._onDoubtPartActionFinish = null;
    }

    /// <summary>
    /// Puts the stage back to hidden and idle, with touch off and the glass fully transparent.
    /// Clearing isDoubted lets OnDoubt fire again.
    /// </summary>
    public void Reset()
    {
        _widgetImages.gameObject.SetActive(false);
        _widgetImages.alpha = 0.0f;
        _widgetTutorial.gameObject.SetActive(false);
        _widgetTutorial.alpha = 0.0f;
        _particleLightning.Stop(true);
        _colorGlass.updateAlpha(0.0f);
        _colorGlass.gameObject.SetActive(false);
        _touchFollow.touchEnable = false;
        isDoubted = false;
    }

    public void PlayDoubtPartAction(string sceStageId)
    {
        _widgetImages.gameObject.SetActive(true);
        _widgetImages.alpha = 1.0f;
        _colorGlass.updateAlpha(0.0f);
        // Touch is enabled here, but the branch below decides the final state.
        _touchFollow.touchEnable = true;
        float delayTime = 0;

        //해당 ScenarioId로 행가리 이미지들 온오프시키기
        List<csDoubtPartActionInfo> actionInfoList = C.GM().StrMgr.DoubtAction.GetDoubtActionList(sceStageId);
        // A null list from the string manager is treated as empty, so no items are created and
        // touch is enabled at once.
        foreach (csDoubtPartActionInfo actionInfo in actionInfoList ?? new List<csDoubtPartActionInfo>())
        {
            csDoubtPartActionItem item = csDoubtPartActionItem.createInstanceFromPrefab(_widgetImages.gameObject, actionInfo);
            item.transform.localPosition = new Vector3(actionInfo.XPos, actionInfo.YPos, 0);
            // Tracks the longest per-item appearance delay. For example, delays 0.2 and 0.8 give
            // 0.8.
            delayTime = Mathf.Max(delayTime, actionInfo.Delay);
        }

        if (0 < delayTime)
        {
            _touchFollow.touchEnable = false;
            // Waits for the last item to finish appearing plus half a second; delays 0.2 and 0.8
            // give a 1.3 s wait.
            StartCoroutine(DelayToEnable(delayTime + 0.5f));
        }
        else
        {
            _touchFollow.touchEnable = true;
        }
    }

    /// <summary>
    /// Enables dragging after the wait. The tutorial popup appears only when the PlayerPrefs key is
    /// missing, and in that case touch and the tutorial widget come on only after the popup reports
    /// back.
    /// </summary>
    IEnumerator DelayToEnable(float wait)
    {
        yield return new WaitForSeconds(wait);

        bool isFirst = !PlayerPrefs.HasKey("kuserkeythiefdoubtaction");
        if (isFirst)
        {
            csDoubtPartActionTutorialPopup p = csDoubtPartActionTutorialPopup.showPopup();
            p.evDoubtPartActionTutorialPopup += (popup) =>
            {
                _touchFollow.touchEnable = true;
                _widgetTutorial.gameObject.SetActive(true);
                _widgetTutorial.alpha = 1.0f;
            };
            // The key is written as soon as the popup is shown, so the popup never appears again
            // even if it is never closed.
            PlayerPrefs.SetString("kuserkeythiefdoubtaction", "kuserkeythiefdoubtaction");
        }
        else
        {
            _touchFollow.touchEnable = true;
            _widgetTutorial.gameObject.SetActive(true);
            _widgetTutorial.alpha = 1.0f;
        }
    }




    /// <summary>
    /// Shatters the glass: it stops input, starts the glass fade-in tween, thickens the break
    /// object and applies explosion forces. It fires the finish event last.
    /// </summary>
    public void OnDoubt()
    {
        if (isDoubted)
        {
            return;
        }
        isDoubted = true;
        _particleLightning.Stop(true);
        _touchFollow.touchEnable = false;

        DoubtAnimation();

        Vector3 gs = _objGlassbreak.transform.localScale;
        // Adds 0.6 to the x scale each time this runs; Reset does not restore it.
        gs.x = gs.x + kVALUE_GLASS_THICKNESS;
        _objGlassbreak.transform.localScale = gs;

        Vector3 explosionPos = gameObject.transform.position + explosionPosition;
        Rigidbody[] rigidbodyChildren;
        rigidbodyChildren = _objSpriteParent.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody child in rigidbodyChildren)
        {
            // Sprite pieces get three times the normal power, pushed from this object's position
            // plus the explosionPosition offset.
            child.AddExplosionForce(explosionPower * 3, explosionPos, explosionRadius);
        }

        // The glass quadrants use the explosion target object as their centre instead of this
        // object.
        explosionPos = _objExplotionTarget.transform.position + explosionPosition;

        rigidbodyChildren = _objGlassParentLU.GetComponentsInChildren<Rigidbody>();
        {
            // The centre for this group sits 4 units right, 4 down and 2 toward the camera of the
            // target, so AddExplosionForce pushes these pieces away from that point. Each quadrant
            // below mirrors the offset in x and/or y.
            Vector3 temp = explosionPos + new Vector3(kVALUE_GLASS_EXPLOSIONDISTANCE, -kVALUE_GLASS_EXPLOSIONDISTANCE, -2);
            foreach (Rigidbody child in rigidbodyChildren)
            {
                child.AddExplosionForce(explosionPower, temp, explosionRadius);
            }

            rigidbodyChildren = _objGlassParentRU.GetComponentsInChildren<Rigidbody>();
            temp = explosionPos + new Vector3(-kVALUE_GLASS_EXPLOSIONDISTANCE, -kVALUE_GLASS_EXPLOSIONDISTANCE, -2);
            foreach (Rigidbody child in rigidbodyChildren)
            {
                child.AddExplosionForce(explosionPower, temp, explosionRadius);
            }

            rigidbodyChildren = _objGlassParentLD.GetComponentsInChildren<Rigidbody>();
            // The lower groups use +2 in z, where the upper groups use -2.
            temp = explosionPos + new Vector3(kVALUE_GLASS_EXPLOSIONDISTANCE, kVALUE_GLASS_EXPLOSIONDISTANCE, 2);
            foreach (Rigidbody child in rigidbodyChildren)
            {
                child.AddExplosionForce(explosionPower, temp, explosionRadius);
            }

            rigidbodyChildren = _objGlassParentRD.GetComponentsInChildren<Rigidbody>();
            temp = explosionPos + new Vector3(-kVALUE_GLASS_EXPLOSIONDISTANCE, kVALUE_GLASS_EXPLOSIONDISTANCE, 2);
            foreach (Rigidbody child in rigidbodyChildren)
            {
                child.AddExplosionForce(explosionPower, temp, explosionRadius);
            }

            if (this._onDoubtPartActionFinish != null)
            {
                this._onDoubtPartActionFinish();
            }
        }
    }



    private void DoubtAnimation()
    {
        _colorGlass.gameObject.SetActive(true);
        // A 0.3 s ease-out tween from 0 to 1 drives evDoubtAnimationUpdate and then
        // evDoubtAnimationEnd; both are looked up by name on this gameObject.
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.3f, 0.0f, "evDoubtAnimationUpdate", iTween.EaseType.easeOutQuad.ToString(), iTween.LoopType.none, gameObject, "evDoubtAnimationEnd", gameObject);
    }
    /// <summary>
    /// As v goes from 0 to 1, the tutorial widget fades 1→0, the glass light goes 0→8, and the
    /// glass alpha rises 0→0.6. At v=0.5 these are 0.5, 4 and 0.3.
    /// </summary>
    private void evDoubtAnimationUpdate(float v)
    {
        float a = (1.0f - v);
        _widgetTutorial.alpha = a;
        _lightGlass.intensity = 8 * v;
        _colorGlass.updateAlpha(kVALUE_GLASS_THICKNESS * v);
    }

    void evDoubtAnimationEnd()
    {
        _widgetTutorial.gameObject.SetActive(false);
    }


    /// <summary>
    /// Called for each drag position inside the follow rect; the first call of a drag sets the
    /// anchor.
    /// </summary>
    void evTouchFollowInRect(Vector2 position)
    {
        if (!isFollow)
        {
            _particleLightning.Play(true);
        }

        isFollow = true;

        if (doubtPosition.Equals(Vector2.zero) == true)
        {
            doubtPosition = position;
        }

        // Fires once the finger is more than doubtRadius from the anchor. With the default 300, an
        // anchor at (10,0) and a position at (320,0) give a distance of 310, which triggers.
        if (doubtRadius < Vector2.Distance(doubtPosition, position))
        {
            OnDoubt();
        }
    }


    /// <summary>
    /// Ends a drag: it clears the follow flag and the anchor so the next drag starts fresh.
    /// </summary>
    void evTouchFollowTouchUp(Vector2 position)
    {
        if (!isFollow)
        {
            _particleLightning.Stop(true);
        }

        isFollow = false;
        doubtPosition = Vector2.zero;
    }
}
