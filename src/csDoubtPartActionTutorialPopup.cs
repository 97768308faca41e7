/*
 * Shows the one-time tutorial popup for the doubt gesture and tells listeners when it is closed.
 * showPopup builds the popup from a prefab under the object tagged MainRoot. OnClose notifies
 * subscribers before the base class's OnBack runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class csDoubtPartActionTutorialPopup : csPopupComponentBase
{
    //------------------------
    // EVENT
    //------------------------
    public delegate void DoubtPartActionTutorialPopup(csDoubtPartActionTutorialPopup popup);
    private DoubtPartActionTutorialPopup _onDoubtPartActionTutorialPopup;

    public event DoubtPartActionTutorialPopup evDoubtPartActionTutorialPopup
    {
        add
        {
            this._onDoubtPartActionTutorialPopup = (DoubtPartActionTutorialPopup)Delegate.Combine(this._onDoubtPartActionTutorialPopup, value);
        }
        remove
        {
            this._onDoubtPartActionTutorialPopup = (DoubtPartActionTutorialPopup)Delegate.Remove(this._onDoubtPartActionTutorialPopup, value);
        }
    }

    /// <summary>
    /// Returns null if the base class could not create the popup, so callers get no component to
    /// subscribe to.
    /// </summary>
    public static csDoubtPartActionTutorialPopup showPopup()
    {
        GameObject root = getPopup();
        if (root != null)
        {
            csDoubtPartActionTutorialPopup s = root.GetComponent<csDoubtPartActionTutorialPopup>();
            return s;
        }
        return null;
    }
    static GameObject getPopup()
    {
        GameObject goMainRoot = GameObject.FindWithTag("MainRoot");
        // Builds the prefab path from the project prefab root plus the DoubtPart folder.
        string path = C.STR_PATH_PREFABS_PROJECT + "/DoubtPart/" + "DoubtPartActionTutorialPopup";
        return csPopupComponentBase.createInstance(goMainRoot, path, 0.0f);
    }


    void OnDestroy()
    {
        // Clears handlers so that a destroyed popup holds no references to its listeners.
        _onDoubtPartActionTutorialPopup = null;
    }

    /// <summary>
    /// Listeners run before OnBack, so they react while this popup still exists.
    /// </summary>
    public void OnClose()
    {
        if (_onDoubtPartActionTutorialPopup != null)
        {
            _onDoubtPartActionTutorialPopup(this);
        }
        OnBack();
    }
}
