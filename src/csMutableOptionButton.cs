using UnityEngine;

/// <summary>
/// Reusable button with a title label that raises evOptionButton when selected.
/// </summary>
public class csMutableOptionButton : MonoBehaviour
{
    public delegate void OptionButtonAction();

    [SerializeField]
    UILabel _labelTitle;

    public event OptionButtonAction evOptionButton;

    /// <summary>
    /// Searched each time it is read, so cache the result when it is used often.
    /// </summary>
    public UIButton Button { get { return GetComponentInChildren<UIButton>(); } }
    public int width
    {
        // Reads the root widget, but the setter resizes every child widget to the same value.
        get { return GetComponent<UIWidget>().width; }
        set
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                widget.width = value;
            }
        }
    }
    public int height
    {
        get { return GetComponent<UIWidget>().height; }
        set
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                widget.height = value;
            }
        }
    }

    /// <summary>
    /// Returns null if the prefab or component is missing; ev is optional.
    /// </summary>
    public static csMutableOptionButton GetOptionButton(string title, OptionButtonAction ev = null)
    {
        csMutableOptionButton handle = null;
        var asset = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "MutableOptionButton");
        if (asset != null)
        {
            handle = asset.GetComponent<csMutableOptionButton>();
            if (handle != null)
            {
                handle.Init(title, ev);
            }
        }
        return handle;
    }

    void OnDestroy()
    {
        // Drops subscribers so closures like the register-name popup call are not kept past the
        // button's life.
        evOptionButton = null;
    }

    public void Init(string title, OptionButtonAction ev = null)
    {
        _labelTitle.text = title;
        // Init adds to the event rather than replacing it, so calling it twice fires both
        // handlers.
        if (ev != null)
        {
            evOptionButton += ev;
        }
    }

    public void OnSelected()
    {
        // No handler means selecting does nothing.
        if (evOptionButton != null)
        {
            evOptionButton();
        }
    }

}
