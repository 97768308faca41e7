/*
 * Opens a character profile popup under MainRoot in either a default or a detail layout. When the
 * popup is closed, it raises evCharacterProfilePopupFinished. showPopup picks the prefab by
 * ProfileTypes, creates it with the base class's createInstance at Z -630, and stores the type
 * through Init. OnClose notifies the listener and then calls the base OnBack.
 */
using UnityEngine;

public class csCharacterProfilePopup : csPopupComponentBase
{
    private const int posZ = -630;

    public enum ProfileTypes
    {
        Default,
        Detail
    }
    public delegate void CharacterProfilePopupFinished(csCharacterProfilePopup popup);
    public CharacterProfilePopupFinished evCharacterProfilePopupFinished;

    private ProfileTypes _profileType;

    public static csCharacterProfilePopup showPopup(ProfileTypes profileType)
    {
        // getPopup returns null when no MainRoot-tagged object exists.
        GameObject obj = getPopup(profileType);
        if (obj != null)
        {
            csCharacterProfilePopup pop = obj.GetComponent<csCharacterProfilePopup>();
            pop.Init(profileType);
        }
        return obj.GetComponent<csCharacterProfilePopup>();
    }

    private static GameObject getPopup(ProfileTypes profileType)
    {
        GameObject parent = GameObject.FindWithTag("MainRoot");
        if (parent == null)
        {
            Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
            return null;
        }

        
        string path = string.Empty;
        if (profileType == ProfileTypes.Default)
        {
            // The prefab path is built from the project prefab folder, so each project supplies
            // its own CharacterProfilePopup.
            path = C.STR_PATH_PREFABS_PROJECT + "/Common/CharacterProfilePopup";
        }
        else if (profileType == ProfileTypes.Detail)
        {
            path = C.STR_PATH_PREFABS_PROJECT + "/Common/CharacterProfileDetailPopup";
        }

        return createInstance(parent, path, posZ);
    }

    public void Init(ProfileTypes profileType)
    {
        _profileType = profileType;
    }

    void OnDestroy()
    {
        // Clearing the delegate on destroy drops the references to subscribers held by this popup.
        evCharacterProfilePopupFinished = null;
    }

    /// <summary>
    /// The listener runs before OnBack, while the popup is still intact.
    /// </summary>
    public void OnClose()
    {
        if (evCharacterProfilePopupFinished != null)
        {
            evCharacterProfilePopupFinished(this);
        }
        OnBack();
    }
}
