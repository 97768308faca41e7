/*
 * Shows a short-lived message bar under the object tagged MainRoot, with an optional icon beside a
 * text label. The bar plays a show animation, waits for the viewing time and plays a close
 * animation, then notifies evClose subscribers and destroys itself. The static showMessage
 * overloads lead to the four-argument one. It loads the project's prefab, sets that prefab's panel
 * depth above the active panels, positions it, and calls Init before Unity runs Start. Start reads
 * the icon type that Init stored, so Init must run first. The three static arrays are indexed by
 * IconType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csBottomMessagePop : MonoBehaviour
{
    private const int centeredLabelWidth  = 280;
    private const        int       defaultPosZ        = -660;
    private const        int       posOffset          = 30;
    /// <summary>
    /// Both the show and the close paths look up the Animation state by this name, so the prefab
    /// must carry a clip with this name for the current project.
    /// </summary>
    private              string _aniName              = (C.kPROJECT == C.PROJECT.THIEF ? "BottomMessageHighHeight" : "BottomMessage");
    /// <summary>
    /// There is one entry per IconType value before Max, indexed by (int)IconType; None maps to an
    /// empty sprite name and zero offsets.
    /// </summary>
    private static readonly string[] kImgIcons          = {string.Empty, "img_popup_attention", "img_home_star_star", "icon_as_small"};
    /// <summary>
    /// These are local icon offsets per icon type, paired with kPosLabels. For example,
    /// ThiefUseCoin puts the icon at x -88 and the label at x -65.
    /// </summary>
    private static readonly Vector2[]   kPosIcons        = {Vector2.zero, new Vector2(-110f, 0f), new Vector2(-88f, 0f), new Vector2(-164f, -1f)};
    private static readonly Vector2[]   kPosLabels = {Vector2.zero, new Vector2( 36f, -1f),   new Vector2( -65f, 1.5f), new Vector2(-104f,  -1f)};
    /// <summary>
    /// createInstance applies this Z to every new instance; showMessage later sets only X and Y, so
    /// this Z remains.
    /// </summary>
    private static       int       posZ               = -630;
    private IconType _iconType;
    private string   _strMessage;
    private float    _viewingTime;
    public  enum IconType
    {
        None,
        KaitouUsedTicket,
        ThiefUseCoin,
        Detect2ReleaseAs,
        Max
    }

    public delegate  void  OnClose (csBottomMessagePop messagePop);
    /// <summary>
    /// Invoked once, from closePopup, just before the popup's GameObject is destroyed.
    /// </summary>
    private          OnClose _onClose;

    public event OnClose evClose
    {
        add
        {
            _onClose += value;
        } 
        remove
        {
            _onClose -= value;
        }
    }
    
    [SerializeField]
    private UIPanel      _panel;
    [SerializeField]
    private UILabel      _labelMessage;
    [SerializeField]
    private Animation    _anim;
    [SerializeField]
    private UISprite     _spriteIcon;

    public static GameObject showMessage(IconType type, string message)
    {
        // Defaults to a 1.5 second viewing time and the position (0, -275).
        return showMessage(type, message, 1.5f);
    }

    public static GameObject showMessage(IconType type, string message, float viewingTime)
    {
        return showMessage(type, message, viewingTime, new Vector2(0, -275));
    }

    /// <summary>
    /// Returns null when no MainRoot-tagged object exists, and in that case nothing is positioned
    /// or initialised.
    /// </summary>
    public static GameObject showMessage(IconType type, string message, float viewingTime, Vector2 pos)
    {
        GameObject obj = getPop();

        if (obj != null)
        {
            csBottomMessagePop pop = obj.GetComponent<csBottomMessagePop>();
            csAssistFunc.LocalTransformSetXAndY(pop.transform, pos.x, pos.y);
            pop.Init(type, message, viewingTime);
        }
        return obj;
    }

    private static GameObject getPop()
    {
        GameObject obj = null;

        GameObject parent = GameObject.FindWithTag("MainRoot");
        if (parent == null)
        {
            Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainRoot $$$$$$$$$$$$$$");
        }
        else
        {
            obj = createInstance(parent);
        }

        return obj;
    }

    /// <summary>
    /// Scans every active UIPanel and returns the highest depth, or 0 when none are found. Callers
    /// add 1 so their panel draws in front.
    /// </summary>
    public static int getForegroundDepth()
    {
        UIPanel[] t_uip = NGUITools.FindActive<UIPanel>();

        int maxDepth = 0;
        foreach (UIPanel p in t_uip)
        {
            if (maxDepth < p.depth)
                maxDepth = p.depth;
        }
        
        return maxDepth;
    }

    private static GameObject createInstance(GameObject parent)
    {
        int maxDepth = getForegroundDepth();

        // Each listed project has its own prefab path.
        string path = (C.kPROJECT == C.PROJECT.THIEF ? "Project/Thief/Prefabs/Common/BottomMessage" :
                        (C.kPROJECT == C.PROJECT.MONEY ? "Project/Money/Prefabs/Common/BottomMessage":
                        (C.kPROJECT == C.PROJECT.DETECT ? "Project/Detect/Prefabs/Common/BottomMessage" :
                        (C.kPROJECT == C.PROJECT.DETECT2 ? "Project/Detect2/Prefabs/Common/BottomMessage" : 
                        (C.kPROJECT == C.PROJECT.SUMATORI ? "Project/Sumatori/Prefabs/Common/BottomMessage" : string.Empty)))));

        GameObject obj = NGUITools.AddChild(parent, Resources.Load(path) as GameObject) as GameObject;
        // Resets the scale to 1 after the prefab is parented under MainRoot.
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        csAssistFunc.LocalTransformSetZ(obj.transform, posZ);

        UIPanel panel = obj.GetComponent<UIPanel>();
        // One above the deepest active panel, so the bar covers everything currently shown.
        panel.depth = maxDepth + 1;

        return obj;
    }

    void Start()
    {
        if (_spriteIcon != null)
        {
            // The sprite is chosen by icon type; None gives an empty sprite name, and the icon
            // object is hidden below.
            _spriteIcon.spriteName = kImgIcons[(int)_iconType];

            // With no icon, the label is centred at a fixed width of 280 so the text fills the
            // bar. Otherwise it is left-pivoted so the text starts to the right of the icon.
            if (_iconType == IconType.None)
            {
                _labelMessage.pivot = UIWidget.Pivot.Center;
                _labelMessage.alignment = NGUIText.Alignment.Center;
                _labelMessage.width = centeredLabelWidth;
                _labelMessage.MarkAsChanged();
            } else {
                _labelMessage.pivot = UIWidget.Pivot.Left;
            }
            
            _spriteIcon.gameObject.SetActive(_iconType != IconType.None);
            csAssistFunc.LocalTransformSetXAndY(_spriteIcon.transform, kPosIcons[(int)_iconType].x, kPosIcons[(int)_iconType].y);
            csAssistFunc.LocalTransformSetXAndY(_labelMessage.transform, kPosLabels[(int)_iconType].x, kPosLabels[(int)_iconType].y);
            
        }
        // The animation and the timed close run even when _spriteIcon is null.
        animationShow();
    }

    /// <summary>
    /// Must run before Start, because Start reads _iconType.
    /// </summary>
    void Init(IconType type, string title, float viewingTime)
    {
        _strMessage = title;
        _viewingTime = viewingTime;
        _iconType = type;

        if (_labelMessage != null)
            _labelMessage.text = _strMessage;
    }

    void OnDestory()
    {
        _strMessage = null;
        _onClose = null;
    }

    /// <summary>
    /// Handlers run before Destroy, so they can still read the popup while it exists.
    /// </summary>
    private void closePopup()
    {
        if (_onClose != null)
        {
            _onClose(this);
        }

        Destroy(this.gameObject);
    }

   private IEnumerator delay()
    {
        // Waits _viewingTime seconds of scaled time and then starts closing.
        yield return new WaitForSeconds(_viewingTime);
        animationClose();
    }

    private void animationShow()
    {
        _anim.clip = _anim.GetClip("BottomMessage");

        // Rewinds the state to the start at normal speed, so the show animation always plays from
        // the beginning.
        _anim.GetComponent<Animation>()[_aniName].speed = 1;
        _anim.GetComponent<Animation>()[_aniName].time = 0f;

        _anim.Play(_aniName);

        StartCoroutine(delay());
    }

    /// <summary>
    /// If the prefab has no BottomMessageClose clip, the show animation is replayed backwards from
    /// its end (speed -1, time = length). Otherwise the close clip plays as the default clip.
    /// </summary>
    private void animationClose()
    {
        _anim.clip = _anim.GetClip("BottomMessageClose");
        if (_anim.clip == null)
        {
            _anim.clip = _anim.GetClip("BottomMessage");

            _anim.GetComponent<Animation>()[_aniName].speed = -1;
            _anim.GetComponent<Animation>()[_aniName].time = _anim.GetComponent<Animation>()[_aniName].length;
            _anim.Play(_aniName);
        }
        else
        {
            _anim.GetComponent<Animation>()[_aniName].speed = 1;
            _anim.GetComponent<Animation>()[_aniName].time = 0f;
            _anim.Play();
        }

        
        StartCoroutine(delayRemove());
    }

    private IEnumerator delayRemove()
    {
        // The removal wait is the length of the _aniName state plus 0.1 s. This lets the reversed
        // show animation finish before closePopup runs, and the same wait is used when a separate
        // close clip plays.
        yield return new WaitForSeconds(_anim.GetComponent<Animation>()[_aniName].length+0.1f);
        closePopup();
    }
}
