/*
 * Shows a one-time choice between free play and auto play, stores the choice in GameInfo.AutoPlay
 * and then fades out. showPopup builds the prefab under MainRoot through getPopup and
 * createInstance, and Init resets the selection flag. The first button press disables both buttons
 * and starts a tween. The tween drives evUpdate and ends in evEnd, which notifies subscribers and
 * destroys the object.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class csSelectAutoPlay : MonoBehaviour
{
    #region define
    public delegate void ActionSelectAutoPlay();
    #endregion

    #region field
    private string _key;
    /// <summary>
    /// Set by the first press; after that, calls to either handler do nothing until Init resets it.
    /// </summary>
    private bool _isSelected = false;
    [SerializeField]
    private UIPanel _panel = null;
    [SerializeField]
    private UIButton _buttonFreePlay = null;
    [SerializeField]
    private UIButton _buttonAutoPlay = null;

    /// <summary>
    /// Fade length and start delay, in seconds, for the closing tween.
    /// </summary>
    public float _duration = 0.5f;
    public float _delay = 0.2f;
    #endregion

    #region event
    private ActionSelectAutoPlay evActionSelectAutoPlay_ = null;
    public event ActionSelectAutoPlay evActionSelectAutoPlay
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            evActionSelectAutoPlay_ += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            evActionSelectAutoPlay_ -= value;
        }
    }
    #endregion // event

    #region create instance
    public static csSelectAutoPlay showPopup(string key)
    {
        var popup = getPopup();
        if (popup != null)
        {
            var script = popup.GetComponent<csSelectAutoPlay>();
            script.Init(key);
        }

        return popup.GetComponent<csSelectAutoPlay>();
    }

    private static GameObject getPopup()
    {
        var obj = GameObject.FindWithTag("MainRoot");
        if (obj == null)
        {
            Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
            return null;
        }

        var strPath = C.STR_PATH_PREFABS_PROJECT + "/Common/SelectAutoPlay";
        var instance = createInstance(obj, strPath);

        return instance;
    }

    private static GameObject createInstance(GameObject parent, string path)
    {
        var instance = NGUITools.AddChild(parent, Resources.Load(path) as GameObject);
        instance.transform.localScale = new Vector3(1f, 1f, 1f);

        // Placed at a fixed Z of -630 at full scale, with a depth one above the current
        // foreground.
        csAssistFunc.LocalTransformSetZ(instance.transform, -630f);

        var panel = instance.GetComponent<UIPanel>();
        panel.depth = csAssistFunc.getForegroundDepth() + 1;

        return instance;
    }
    #endregion // create instance

    #region init
    private void Init(string key)
    {
        _key = key;
        _isSelected = false;
    }
    #endregion // init

    #region destroy action
    void OnDestory()
    {
        evActionSelectAutoPlay_ = null;
    }
    #endregion // destroy action

    #region animation
    private void evUpdate(float v)
    {
        // The tween runs from 1 to 0, so v is used directly as the panel alpha.
        _panel.alpha = v;
    }

    private void evEnd()
    {
        // Subscribers run before Destroy and after the handler has set GameInfo.AutoPlay, so they
        // can read the choice.
        if (evActionSelectAutoPlay_ != null)
        {
            evActionSelectAutoPlay_.Invoke();
        }

        Destroy(this.gameObject);
    }
    #endregion // animation

    #region event
    public void OnFreePlay()
    {
        if (!_isSelected)
        {
            _buttonFreePlay.enabled = false;
            _buttonAutoPlay.enabled = false;

            // The flag is written at the press, before the fade finishes after _delay + _duration
            // seconds (0.2 + 0.5 by default).
            C.GM().GameInfo.AutoPlay = false;

            iTweenManager.PlayWithHashTable(1.0f, 0.0f, _duration, _delay,
                    "evUpdate", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none,
                    this.gameObject, "evEnd", this.gameObject
                );

            _isSelected = true;
        }
    }

    public void OnAutoPlay()
    {
        if (!_isSelected)
        {
            _buttonFreePlay.enabled = false;
            _buttonAutoPlay.enabled = false;
            
            C.GM().GameInfo.AutoPlay = true;

            iTweenManager.PlayWithHashTable(1.0f, 0.0f, _duration, _delay,
                    "evUpdate", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none,
                    this.gameObject, "evEnd", this.gameObject
                );

            _isSelected = true;
        }
    }
    #endregion // event
}
