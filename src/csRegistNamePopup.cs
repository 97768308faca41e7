/*
 * Shows a modal popup for entering a first and last name, checks both names and registers them
 * with the server. showPopup builds the prefab under the object tagged MainRoot through getPopup
 * and createInstance. Init then stores the tutorial key before Unity calls Start, which pre-fills
 * both inputs. OnOk cleans and checks the names and calls sendRegistUserName; its success callback
 * receiveData saves the names, raises evActionNameRegist and closes the popup. Closing calls
 * rollbackPosZ and then animationClose, whose tween drives evUpdate and ends in closePopup to
 * destroy the object. The static posZ is shared by every instance of this class.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class csRegistNamePopup : MonoBehaviour
{
    private const int defaultPosZ = -660;
    private const int posOffset = 30;
    /// <summary>
    /// Z at which createInstance places the next popup, moved by rollbackPosZ. Starting from -630,
    /// rollback adds 30 to get -600, which is above defaultPosZ, so it is clamped to -660. From
    /// -660 it likewise ends at -660.
    /// </summary>
    private static int posZ = -630;

    #region define
    public delegate void PopupActionNameRegist(string firstName, string lastName);
    #endregion

    #region properties
    public UIInput inputFirstName;
    public UIInput inputLastName;
    public GameObject lbFirstName;
    public GameObject lbLastName;
    public GameObject lbAlert;
    public GameObject imgbtnCancel;

    public static readonly int kVALUE_LENGTH_MAX = 4;
    #endregion

    #region members
    private UIPanel _panel;
    private string _key;

    private PopupActionNameRegist evActionNameRegist_;
    #endregion

    #region event
    public event PopupActionNameRegist evActionNameRegist
    {
        // Synchronized makes each accessor lock on this instance, which serialises concurrent +=
        // and -= on the backing delegate.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            evActionNameRegist_ += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            evActionNameRegist_ -= value;
        }
    }
    #endregion

    #region public methods
    /// <summary>
    /// Returns the component so the caller can subscribe to evActionNameRegist. Init runs here
    /// synchronously, so _key is already set when Unity later calls Start.
    /// </summary>
    public static csRegistNamePopup showPopup(string key, bool cancelButton)
    {
        var popup = getPopup();
        if (popup != null)
        {
            var script = popup.GetComponent<csRegistNamePopup>();
            script.Init(key, cancelButton);
        }

        return popup.GetComponent<csRegistNamePopup>();
    }
    #endregion

    #region static methods
    private static GameObject getPopup()
    {
        // The popup is parented to the object tagged MainRoot; when there is none, null is
        // returned and nothing is created.
        var obj = GameObject.FindWithTag("MainRoot");
        if (obj == null)
        {
            Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
            return null;
        }

        var strPath = C.STR_PATH_PREFABS_PROJECT + "/Common/RegistNamePopup";
        var instance = createInstance(obj, strPath);
        return instance;
    }

    private static GameObject createInstance(GameObject parent, string path)
    {
        // Starts at 0.01 scale before ScaleAnimationShow is applied, sits at the shared posZ, and
        // takes a panel depth one above the current foreground so it draws over existing panels.
        var instance = NGUITools.AddChild(parent, Resources.Load(path) as GameObject);
        instance.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        
        csAssistFunc.LocalTransformSetZ(instance.transform, posZ);

        csAssistFunc.ScaleAnimationShow(instance);

        var panel = instance.GetComponent<UIPanel>();
        panel.depth = csAssistFunc.getForegroundDepth() + 1;

        return instance;
    }
    #endregion

    #region unity methods
    void Start()
    {
        // The tutorial check runs only for a non-empty key.
        if (!string.IsNullOrEmpty(_key)) { csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Popup, _key); }

        bool cancelButton = false;  // とりあえずキャンセル消しとこう
        csPopupComponentBase.addFadeBlackImg(this.gameObject, cancelButton, null);

        csGameManager GM = C.GM();
        var firstName = GM.GameInfo.UserInfo.FirstName;
        var lastName = GM.GameInfo.UserInfo.LastName;

        // Empty stored names fall back to localized defaults, CM000056 for the first name and
        // CM000055 for the last.
        if (string.IsNullOrEmpty(firstName))
        {
            firstName = csGameManager.GetString("CM000056");
        }

        if (string.IsNullOrEmpty(lastName))
        {
            lastName = csGameManager.GetString("CM000055");
        }

        inputFirstName.value = firstName;
        inputLastName.value = lastName;

        // Caches the panel that evUpdate fades; animationClose fetches it as well in case Start
        // has not run yet.
        if (_panel == null)
        {
            _panel = this.gameObject.GetComponent<UIPanel>();
        }
    }
    #endregion

    #region private methods
    private void Init(string key, bool cancelButton)
    {
        _key = key;

        // The argument is overwritten with false, so imgbtnCancel is hidden whatever showPopup is
        // given.
        cancelButton = false;
        imgbtnCancel.SetActive(cancelButton);
    }
    #endregion

    #region Unity
    void OnDestory()
    {
        evActionNameRegist_ = null;
    }
    #endregion // Unity

    #region 
    /// <summary>
    /// After stripping, truncates to kVALUE_LENGTH_MAX characters: "ab cd\ne" becomes "abcde", then
    /// "abcd". A null org throws on the first Replace.
    /// </summary>
    private string shaveInvalidStrings(string org)
    {
        var str = org;
        // 半角スペース/全角スペース/改行を削除
        str = str.Replace(" ", string.Empty);
        str = str.Replace("　", string.Empty);
        str = str.Replace("\n", string.Empty);

        if (str.Length >= kVALUE_LENGTH_MAX)
        {
            str = str.Substring(0, kVALUE_LENGTH_MAX);
        }

        return str;
    }

    /// <summary>
    /// Cleans both inputs in place, so the fields show the stripped, truncated text.
    /// </summary>
    public void OnSubmit()
    {
        inputFirstName.value = shaveInvalidStrings(inputFirstName.value);
        inputLastName.value = shaveInvalidStrings(inputLastName.value);
    }
    #endregion

    #region event methods
    public void OnCancel()
    {
        rollbackPosZ();
        animationClose();
    }

    public void OnOk()
    {
        // The names come from the UILabel components on lbFirstName and lbLastName, not from the
        // UIInput fields, and are cleaned the same way.
        var lbf = lbFirstName.GetComponent<UILabel>();
        var lbl = lbLastName.GetComponent<UILabel>();

        var firstName = shaveInvalidStrings(lbf.text);
        var lastName = shaveInvalidStrings(lbl.text);

        var GM = C.GM();

        // When both names are already stored and the cleaned values equal them, the popup closes
        // without sending a request.
        if (!string.IsNullOrEmpty(GM.GameInfo.UserInfo.FirstName) && !string.IsNullOrEmpty(GM.GameInfo.UserInfo.LastName)
            && GM.GameInfo.UserInfo.FirstName.Equals(firstName) && GM.GameInfo.UserInfo.LastName.Equals(lastName))
        {
            // 変更無し時の処理
            rollbackPosZ();
            animationClose();
            return;
        }

        var lbAlertComp = lbAlert.GetComponent<UILabel>();
        // Clears the previous alert first. Each failing check sets one message and returns, and
        // every stage tests the last name before the first, so only the first failure found is
        // shown.
        lbAlertComp.text = string.Empty;

        if (string.IsNullOrEmpty(lastName))
        {
            lbAlertComp.text = csGameManager.GetString("CM000038");
            return;
        }

        if (string.IsNullOrEmpty(firstName))
        {
            lbAlertComp.text = csGameManager.GetString("CM000039");
            return;
        }

        if (kVALUE_LENGTH_MAX < lastName.Length)
        {
            lbAlertComp.text = csGameManager.GetString("CM000150");
            return;
        }

        if (kVALUE_LENGTH_MAX < firstName.Length)
        {
            lbAlertComp.text = csGameManager.GetString("CM000151");
            return;
        }

        // For names that IsJapaness rejects, THIEF uses separate keys for the last and first name,
        // while other projects share CM000036.
        if (!csAssistFunc.IsJapaness(lastName))
        {
            if((C.PROJECT)C.kPROJECT == C.PROJECT.THIEF) {
                lbAlertComp.text = csGameManager.GetString("CM000147");
            }
            else {
                lbAlertComp.text = csGameManager.GetString("CM000036");
            }

            return;
        }

        if (!csAssistFunc.IsJapaness(firstName))
        {
            if((C.PROJECT)C.kPROJECT == C.PROJECT.THIEF) {
                lbAlertComp.text = csGameManager.GetString("CM000148");
            }
            else {
                lbAlertComp.text = csGameManager.GetString("CM000036");
            }

            return;
        }

        sendRegistUserName(firstName, lastName);
    }
    #endregion
    #region network methods
    private void sendRegistUserName(string firstName, string lastName)
    {
        string[] arrKeys = new string[]{
            "first_name"	, firstName,
            "last_name"		, lastName
        };

        // Success responses go to receiveData and errors to receiveLoginError; each returns a bool
        // to NetMgr.
        C.GM().NetMgr.SendPacket(
            arrKeys, csNetManager.Url_Type.MyRegistUserName, gameObject,
            (type, jsonStr) =>
            {
                return receiveData(type, jsonStr);
            },
            (type, errMsg) =>
            {
                return receiveLoginError(type, errMsg);
            },
            null
        );
    }
    #endregion

    #region receive methods
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // Null or empty responses return false; any other response returns true, whether or not
        // jsoResultCheck passes.
        if ((jsonStr == null) || jsonStr.Equals(string.Empty)) { return false; }

        var data = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(data))
        {
            switch (type)
            {
                case csNetManager.Url_Type.MyRegistUserName:
                    {
                        // Regist successful
                        var GM = C.GM();
						// The saved names are read again from the labels at response time and
						// cleaned before storing.
						var firstname = lbFirstName.GetComponent<UILabel>();
						var lastName = lbLastName.GetComponent<UILabel>();
                        var fn = shaveInvalidStrings(firstname.text);
                        var ln = shaveInvalidStrings(lastName.text);

                        GM.GameInfo.UserInfo.SetUserName(fn, ln);

                        // Listeners receive the names after UserInfo is updated, and then the
                        // popup closes.
                        if (this.evActionNameRegist_ != null)
                        {
                            this.evActionNameRegist_.Invoke(fn, ln);
                        }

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

    private bool receiveLoginError(csNetManager.Url_Type type, string errorMessage)
    {
        // The error text is parsed as JSON, and its res_message is shown in lbAlert with each @n
        // turned into a newline. The popup stays open.
        if (string.IsNullOrEmpty(errorMessage)) { return false; }

        var data = new JSONObject(errorMessage);
        var lbAlertComponent = lbAlert.GetComponent<UILabel>();
        lbAlertComponent.text = jsoUtil.jsoStringRead(data, "res_message").Replace("@n", "\n");

        MyDebug.Log("Error " + jsoUtil.jsoStringRead(data, "res_message"));
        MyDebug.Log("errorMessage = " + errorMessage);

        return true;
    }
    #endregion

    #region Animation
    private void animationClose()
    {
        if (_panel == null)
        {
            _panel = this.gameObject.GetComponent<UIPanel>();
        }

        // Tweens from 0 to 1 over 0.2 s, linear, with no delay. iTween calls evUpdate each step
        // and closePopup at the end by their string names, so these strings must match the method
        // names.
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.2f, 0.0f,
            "evUpdate", iTween.EaseType.linear.ToString(), iTween.LoopType.none,
            base.gameObject, "closePopup", base.gameObject
        );
    }

    private void evUpdate(float v)
    {
        // Shrinks and fades together: v=0 gives scale 1 (1.1 clamped) and alpha 1; v=0.5 gives 0.6
        // and 0.5; v=1 gives 0.1 and 0.
        var scale = Mathf.Clamp01(1.1f - v);
        csAssistFunc.ScaleformSetXAndY(this.gameObject.transform, scale, scale);

        var alpha = 1.0f - v;

        if (_panel != null)
        {
            _panel.alpha = alpha;
        }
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
