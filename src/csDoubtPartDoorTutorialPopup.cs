/*
 * Shows the tutorial popup for the door stage and notifies subscribers when it closes. showPopup
 * creates it from a prefab under the object tagged MainRoot and returns its component, or null if
 * creation failed. OnClose runs the handlers first and then the base class's OnBack.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class csDoubtPartDoorTutorialPopup : csPopupComponentBase
{
    //------------------------
    // EVENT
    //------------------------
    public delegate void DoubtPartDoorTutorialPopup(csDoubtPartDoorTutorialPopup popup);
    private DoubtPartDoorTutorialPopup _onDoubtPartDoorTutorialPopup;

    /// <summary>
    /// Handlers are chained with Delegate.Combine, so each added handler is invoked in the order it
    /// was added.
    /// </summary>
    public event DoubtPartDoorTutorialPopup evDoubtPartDoorTutorialPopup
    {
        add
        {
            this._onDoubtPartDoorTutorialPopup = (DoubtPartDoorTutorialPopup)Delegate.Combine(this._onDoubtPartDoorTutorialPopup, value);
        }
        remove
        {
            this._onDoubtPartDoorTutorialPopup = (DoubtPartDoorTutorialPopup)Delegate.Remove(this._onDoubtPartDoorTutorialPopup, value);
        }
    }

    public static csDoubtPartDoorTutorialPopup showPopup()
    {
        GameObject root = getPopup();
        if (root != null)
        {
            csDoubtPartDoorTutorialPopup s = root.GetComponent<csDoubtPartDoorTutorialPopup>();
            return s;
        }
        return null;
    }
    static GameObject getPopup()
    {
        GameObject goMainRoot = GameObject.FindWithTag("MainRoot");
        // The prefab path is the project prefab root plus the DoubtPart folder and the popup name.
        string path = C.STR_PATH_PREFABS_PROJECT + "/DoubtPart/" + "DoubtPartDoorTutorialPopup";
        return csPopupComponentBase.createInstance(goMainRoot, path, 0.0f);
    }


    void OnDestroy()
    {
        // Drops all subscribers when the popup is destroyed.
        _onDoubtPartDoorTutorialPopup = null;
    }

    /// <summary>
    /// Listeners are notified before OnBack so they act while the popup is still alive.
    /// </summary>
    public void OnClose()
    {
        if (_onDoubtPartDoorTutorialPopup != null)
        {
            _onDoubtPartDoorTutorialPopup(this);
        }
        OnBack();
    }
}
