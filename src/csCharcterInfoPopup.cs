/*
 * Shows a popup under MainRoot that displays a character image loaded by file name. showPopup
 * creates the prefab and passes the file name to Init. Start, which Unity runs afterwards, adds a
 * ResourcesLoadFromLocal component and requests the texture from the project's character image
 * folder. The loaded texture is assigned in a callback. showPopup returns null when MainRoot is
 * missing.
 */
using UnityEngine;

public class csCharcterInfoPopup : csPopupComponentBase
{    
    private const int   posZ                = -630;

    [SerializeField]
    private UITexture _textureInformation;

    string _strFilename = string.Empty;

    public static csCharcterInfoPopup showPopup(string filename)
    {
        GameObject obj = getPopup();
        if (obj != null)
        {
            csCharcterInfoPopup pop = obj.GetComponent<csCharcterInfoPopup>();
            pop.Init(filename);
        }
        return obj != null ? obj.GetComponent<csCharcterInfoPopup>() : null;
    }

    private static GameObject getPopup()
    {
        GameObject parent = GameObject.FindWithTag("MainRoot");
        if (parent == null)
        {
            Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
            return null;
        }

        string path = C.STR_PATH_PREFABS_PROJECT + "/Common/CharcterInfoPopup";
        return createInstance(parent, path, posZ);
    }

    void Start()
    {
        // The loader is added to this popup's own GameObject, so it is destroyed together with the
        // popup.
        ResourcesLoadFromLocal loader = this.gameObject.AddComponent(typeof(ResourcesLoadFromLocal)) as ResourcesLoadFromLocal;

        string path = C.STR_PATH_CHARIMAGE_PROJECT+"/";
        string fileName = _strFilename;
        // The callback sets the texture only when the loaded object is non-null; otherwise it logs
        // the problem and leaves the UITexture as it was.
        loader.LoadFile(path, fileName, typeof(Texture), delegate(object obj)
        {
            Texture _img = (Texture)obj;

            if (_img != null)
            {
                _textureInformation.mainTexture = _img;
            }
            else
            {
                MyDebug.Log("tex is null");
            }
            return;
        });
    }

    /// <summary>
    /// Must run before Start, because Start reads _strFilename to choose the file.
    /// </summary>
    public void Init(string filename)
    {
        _strFilename = filename;
    }

    public void OnClose()
    {
        OnBack();
    }
}
