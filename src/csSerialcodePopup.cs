/*
 * Shows a popup where the player types a serial code and submits it to the server. showPopup
 * creates the prefab under the MainRoot-tagged object, and Init stores the tutorial key that Start
 * uses. Start also clears the input and caches the panel. Update strips spaces and newlines from
 * the input every frame. OnOk validates the code and calls sendSerialCode; receiveData closes the
 * popup on success, while receiveError shows the server message. Closing steps posZ through
 * rollbackPosZ and runs a tween that scales and fades the popup through evUpdate before evEnd
 * destroys it.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

public class csSerialcodePopup : MonoBehaviour
{
    private const int defaultPosZ = -660;
    private const int posOffset = 30;
    /// <summary>
    /// Static to this class, separate from the one in csRegistNamePopup, but stepped the same way:
    /// from -630, rollbackPosZ adds 30 and clamps -600 to -660.
    /// </summary>
    private static int posZ = -630;

    #region properties
    public UIInput inputCode;
    public GameObject lbCode;
    public UILabel labelCodePlaceholder;
    public GameObject lbAlert;
    #endregion
    
    #region members
    private UIPanel _panel;
    /// <summary>
    /// _key is protected and OnCancel and OnOk are virtual, so a subclass can read the key and
    /// replace the button handlers.
    /// </summary>
    protected string _key;
    #endregion
    
    #region public methods
    public static csSerialcodePopup showPopup(string key)
    {
        var popup = getPopup();
        if (popup != null)
        {
            var script = popup.GetComponent<csSerialcodePopup>();
            script.Init(key);
        }
        
        return popup.GetComponent<csSerialcodePopup>();
    }
    #endregion

    #region static methods
    private static GameObject getPopup()
    {
        var obj = GameObject.FindWithTag("MainRoot");
        if (obj == null)
        {
            Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
            return null;
        }

        var strPath = C.STR_PATH_PREFABS_PROJECT + "/Common/SerialcodePopup";
        var instance = createInstance(obj, strPath);
        return instance;
    }

    private static GameObject createInstance(GameObject parent, string path)
    {
        var instance = NGUITools.AddChild(parent, Resources.Load(path) as GameObject);
        // Starts at 0.01 scale at the shared posZ, with depth one above the current foreground.
        instance.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        
        csAssistFunc.LocalTransformSetZ(instance.transform, posZ);

        csAssistFunc.ScaleAnimationShow(instance);

        var panel = instance.GetComponent<UIPanel>();
        panel.depth = csAssistFunc.getForegroundDepth() + 1;

        return instance;
    }
    #endregion
    
    #region unity methods
    void Start() {
        // The tutorial check runs only when Init stored a non-empty key.
        if (!string.IsNullOrEmpty(_key)) { csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Popup, _key); }
        
        bool cancelButton = false;  // とりあえずキャンセル消しとこう
        csPopupComponentBase.addFadeBlackImg(this.gameObject, cancelButton, null);
        
        if (inputCode != null) {
            // Each new popup starts with an empty code, so the first Update shows the placeholder.
            inputCode.value = string.Empty;
        }
        
        if (_panel == null)
        {
            _panel = this.gameObject.GetComponent<UIPanel>();
        }
    }
    #endregion
    
    #region private methods
    private void Init(string key)
    {
        _key = key;
    }

    #endregion

    #region Unity
    // touchscreen等では起きないけど
    // 可能な限りここで変更したsendする用にする
    // inputCode.OnSubmit() でiOSバリデーションの変換を使えない
    // 現在表示している文字をすべてのSubmitで取りたいので常時Updateで実装する
    void Update() {
        if (inputCode != null) {
            // Because the text is stripped every frame, spaces or newlines stay in the field for
            // at most one frame. The placeholder is visible exactly while the text is empty.
            inputCode.text = shaveInvalidStrings(inputCode.text);
        }

        if (labelCodePlaceholder != null) {
            labelCodePlaceholder.gameObject.SetActive(string.IsNullOrEmpty(inputCode.text));
        }
    }
    #endregion // Unity
    
    #region 
    /// <summary>
    /// Strips whitespace but, unlike the name popup, sets no length limit. org must not be null.
    /// </summary>
    protected string shaveInvalidStrings(string org)
    {
        var str = org;
        // 半角スペース/全角スペース/改行を削除
        str = str.Replace(" ", string.Empty);
        str = str.Replace("　", string.Empty);
        str = str.Replace("\n", string.Empty);
        
        return str;
    }
    #endregion
    
    #region event methods
    public virtual void OnCancel()
    {
        rollbackPosZ();
        animationClose();
    }

    public virtual void OnOk()
    {
        // Strips the text again at submit. An empty result shows CM000091 and a code rejected by
        // IsAuthCode shows CM000093; both leave the popup open.
        var serialCode = shaveInvalidStrings(inputCode.text);

        var lbAlertComponent = lbAlert.GetComponent<UILabel>();
        lbAlertComponent.text = string.Empty;

        if (string.IsNullOrEmpty(serialCode))
        {
            lbAlertComponent.text = csGameManager.GetString("CM000091");
            return;
        }

        if (!csAssistFunc.IsAuthCode(serialCode))
        {
            lbAlertComponent.text = csGameManager.GetString("CM000093");
            return;
        }
        sendSerialCode(serialCode);
    }
    #endregion
    #region network methods
    private void sendSerialCode(string serialCode)
    {
        // Sent as a single serialcode key and value pair.
        string[] arrKeys = new string[]{
            "serialcode", serialCode
        };

        C.GM().NetMgr.SendPacket(
            arrKeys, csNetManager.Url_Type.MyTrySerialCode, gameObject,
            (type, jsonStr) =>
            {
                return receiveData(type, jsonStr);
            },
            (type, errMsg) =>
            {
                return receiveError(type, errMsg);
            },
            null
        );
    }
    #endregion
    #region receive methods
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // Null or empty responses return false and all others return true. Only a passing
        // jsoResultCheck for MyTrySerialCode closes the popup.
        if ((jsonStr == null) || jsonStr.Equals(string.Empty)) { return false; }

        var data = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(data))
        {
            switch (type)
            {
                case csNetManager.Url_Type.MyTrySerialCode:
                    {
                        var GM = C.GM();

                        var textTitle = string.Empty;
                        var textMessage = string.Empty;
                        var textOk = "OK";

                        // Confirms success with an OK popup whose title and message are empty and
                        // whose callback does nothing, then closes this popup.
                        csPopup.showFitPopupOK(textTitle, textMessage, textOk, delegate(string key) {
                        }, null);

                        rollbackPosZ();
                        animationClose();
                    }
                    break;
                default:
                    break;
            }
        }

        return true;
    }
    #endregion

    private bool receiveError(csNetManager.Url_Type type, string errorMessage)
    {
        if (string.IsNullOrEmpty(errorMessage)) { return false; }

        var data = new JSONObject(errorMessage);
        var lbAlertComponent = lbAlert.GetComponent<UILabel>();
        // res_message is shown as is, without the @n replacement that the name popup applies.
        lbAlertComponent.text = jsoUtil.jsoStringRead(data, "res_message");

        return true;
    }

    #region Animation
    private void animationClose()
    {
        if (_panel == null)
        {
            _panel = this.gameObject.GetComponent<UIPanel>();
        }

        // Linear tween from 0 to 1 over 0.2 s; iTween calls evUpdate and evEnd by these string
        // names.
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.2f, 0.0f,
            "evUpdate", iTween.EaseType.linear.ToString(), iTween.LoopType.none,
            base.gameObject, "evEnd", base.gameObject
        );
    }

    private void evUpdate(float v)
    {
        // v=0 gives scale 1 (1.1 clamped) and alpha 1; v=1 gives scale 0.1 and alpha 0.
        var scale = Mathf.Clamp01(1.1f - v);
        csAssistFunc.ScaleformSetXAndY(this.gameObject.transform, scale, scale);

        var alpha = 1.0f - v;

        if (_panel != null)
        {
            _panel.alpha = alpha;
        }
    }

    private void evEnd()
    {
        Destroy(this.gameObject);
    }

    private void closePopup()
    {
        Destroy(this.gameObject);
    }
    #endregion

    #region PosZ
    private void rollbackPosZ()
    {
        posZ += posOffset;
        if (posZ > defaultPosZ)
        {
            posZ = defaultPosZ;
        }
    }
    #endregion

}
