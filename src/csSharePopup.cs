/*
 * Shows a share popup with one button for each enabled social network and runs the chosen share.
 * showPopup creates the prefab under MainRoot, and Init stores the key, a bitmask of networks and
 * the charge flag; Start then shows only the buttons in the mask. Without charging, a button runs
 * its Proc method directly. With charging, it first sends MyShareCharge, and receiveData updates
 * the HP data and then runs the Proc for _currentSocialType. Each Proc raises
 * evShareActionComplete in charge mode, prepares its share and closes through OnBack.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class csSharePopup : csPopupComponentBase
{
    #region define
    public delegate void ShareActionComplete(SocialTypes socialType);
    public delegate void ShareActionCancel();

    private const string kKEY_SHARE_TWITTER = "T";
    private const string kKEY_SHARE_FACEBOOK = "F";
    private const string kKEY_SHARE_LINE = "L";
    private const string kKEY_SHARE_MAIL = "M";
    private const string kKEY_SHARE_REVIEW = "R";
    #endregion

    #region field
    [SerializeField]
    private GameObject[] _objBtns;
    [SerializeField]
    private UIGrid _gridBtn;

    private string _inviteCode = string.Empty;
    /// <summary>
    /// Bitmask in which bit i enables _objBtns[i].
    /// </summary>
    private int _socialTypes;
    private string _key = string.Empty;
    private bool _isCharge;
    /// <summary>
    /// Set by sendMyShareCharge, read back in receiveData to choose the Proc, and passed to
    /// evShareActionComplete.
    /// </summary>
    private SocialTypes _currentSocialType = SocialTypes.Twitter;
    #endregion

    #region event
    private ShareActionComplete evShareActionComplete_ = null;
    public event ShareActionComplete evShareActionComplete
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            evShareActionComplete_ += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            evShareActionComplete_ -= value;
        }
    }

    private ShareActionCancel evShareActionCancel_ = null;
    public event ShareActionCancel evShareActionCancel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            evShareActionCancel_ += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            evShareActionCancel_ -= value;
        }
    }
    #endregion // event

    #region create instance
    /// <summary>
    /// Maps a network to the one-letter social_type value sent to the server. Any type other than
    /// the four checked, Review included, maps to R.
    /// </summary>
    private static string SocialKey(SocialTypes socialType) {
        if(socialType == SocialTypes.Twitter) { return (kKEY_SHARE_TWITTER); }
        if(socialType == SocialTypes.Facebook) { return (kKEY_SHARE_FACEBOOK); }
        if(socialType == SocialTypes.Line) { return (kKEY_SHARE_LINE); }
        if(socialType == SocialTypes.Mail) { return (kKEY_SHARE_MAIL); }

        return (kKEY_SHARE_REVIEW);
    }
    
    public static csSharePopup showPopup(string key, int socialTypes, bool isCharge)
    {
        var popup = getPopup();
        if (popup != null) {
            var script = popup.GetComponent<csSharePopup>();
            script.Init(key, socialTypes, isCharge);
        }

        return popup.GetComponent<csSharePopup>();
    }

    private static GameObject getPopup()
    {
        var parent = GameObject.FindWithTag("MainRoot");

        var strPath = C.STR_PATH_PREFABS_PROJECT + "/Common/SharePopup";
        // Uses the base createInstance with a Z of -300.
        return createInstance(parent, strPath, -300f);
    }
    #endregion

    #region destroy action
    void OnDestroy()
    {
        // Unity calls OnDestroy when the object is destroyed; clearing both delegates drops the
        // references to subscribers.
        evShareActionComplete_ = null;
        evShareActionCancel_ = null;
    }
    #endregion

    #region unity methods
    protected override void Start()
    {
        base.Start();

        // Bit i of _socialTypes toggles button i: a mask of 5 (binary 101) shows buttons 0 and 2
        // and hides the rest. Reposition then lays out the grid again after the changes.
        for(int i=0;i<_objBtns.Length;i++) {
            _objBtns[i].SetActive(((_socialTypes & (1<<i)) != 0));
        }
        _gridBtn.Reposition();
    }
    #endregion

    #region init
    public void Init(string key, int socialTypes, bool isCharge)
    {
        _key = key;
        _socialTypes = socialTypes;
        _isCharge = isCharge;
    }
    #endregion

    #region proc methods
    private void TwitterProc()
    {
        // The completion event fires only in charge mode, where this method runs after the server
        // has accepted the charge. It fires before the share URL is opened.
        if(_isCharge && evShareActionComplete_ != null) {
            evShareActionComplete_(_currentSocialType);
        }

        var strValue = csGameManager.GetString("ETC000012");
        // The localized text has @s1 replaced by _inviteCode before csSchemeCreater turns it into
        // a Twitter URL, which is then opened.
        strValue = strValue.Replace("@s1", _inviteCode);
        var strUrl = csSchemeCreater.createTwitterUrl(strValue);
        strValue = strValue.Replace("@n", "\n");

        MyDebug.Log("url = " + strUrl);
        Application.OpenURL(strUrl);

        OnBack();
    }

    private void FacebookProc()
    {
        if (_isCharge && evShareActionComplete_ != null)
        {
            evShareActionComplete_(_currentSocialType);
        }

        string message = string.Empty;
            string url = string.Empty;

            url = string.Empty;

            // Builds the message and only logs it; this method opens no URL.
            message = csGameManager.GetString("ETC000011");
            message = message.Replace("@s1", _inviteCode);
            message = message.Replace("@n", "\n");

        Debug.Log(message);
        Debug.Log(url);

        OnBack();
    }

    private void LINEProc()
    {
        if (_isCharge && evShareActionComplete_ != null)
        {
            evShareActionComplete_(_currentSocialType);
        }

        var strValue = csGameManager.GetString("ETC000013");
        strValue = strValue.Replace("@s1", _inviteCode);
        var strUrl = csSchemeCreater.createLineUrl(strValue);
        strValue.Replace("@n", "\n");

        Debug.Log("url = " + strUrl);
        Application.OpenURL(strUrl);

        OnBack();
    }

    private void MailProc() {
        if(_isCharge && evShareActionComplete_ != null) {
            evShareActionComplete_(_currentSocialType);
        }

		var strSubject = csGameManager.GetString("ETC000035");
		// The mail subject puts the player's nickname in place of @s1, while the body uses
		// _inviteCode.
		strSubject = strSubject.Replace("@s1", GM.GameInfo.UserInfo.NickName);
        var strValue = csGameManager.GetString("ETC000010");
        strValue = strValue.Replace("@s1", _inviteCode);
        var strUrl = csSchemeCreater.createMailUrl(strSubject, strValue);
        strValue = strValue.Replace("@n", "\n");

        Debug.Log("url = " + strUrl);
        Application.OpenURL(strUrl);

        OnBack();
    }

    /// <summary>
    /// Review only raises the completion event in charge mode and then closes.
    /// </summary>
    private void ReviewProc() {
        if(_isCharge && evShareActionComplete_ != null) {
            evShareActionComplete_(_currentSocialType);
        }

        OnBack();
    }
    #endregion

    #region event methods
    public void OnTwitter()
    {
        // In charge mode the share waits for the server, and the Proc runs from receiveData
        // instead of here.
        if(_isCharge) {
            sendMyShareCharge(SocialTypes.Twitter);
        } else {
            TwitterProc();
        }
    }

    public void OnFacebook()
    {
        if(_isCharge) {
            sendMyShareCharge(SocialTypes.Facebook);
        } else {
            FacebookProc();
        }
    }

    public void OnLINE()
    {
        if(_isCharge) {
            sendMyShareCharge(SocialTypes.Line);
        } else {
            LINEProc();
        }
    }

    public void OnMail()
    {
        if(_isCharge) {
            sendMyShareCharge(SocialTypes.Mail);
        } else {
            MailProc();
        }
    }

    public void OnReview()
    {
        if(_isCharge) {
            sendMyShareCharge(SocialTypes.Review);
        } else {
            ReviewProc();
        }
    }

    public void OnCancel()
    {
        // The cancel event fires only in charge mode.
        if(_isCharge && evShareActionCancel_ != null) {
            evShareActionCancel_();
        }

        OnBack();
    }
    #endregion

    #region net methods
    private void sendMyShareCharge(SocialTypes socialType) {
        _currentSocialType = socialType;
        string strSocialKey = SocialKey(socialType);

        var arrKeys = new string[]{
            "social_type", strSocialKey
        };

        // Only a success callback is passed, with no error handler.
        GM.NetMgr.SendPacket(arrKeys, csNetManager.Url_Type.MyShareCharge, base.gameObject, (type, jsonStr) => {
            return receiveData(type, jsonStr);
        });
    }
    #endregion

    #region receive methods
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // Null or empty responses return false; otherwise the method returns true.
        if ((jsonStr == null) || jsonStr.Equals(string.Empty)) { return false; }

        var data = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(data)) {
            switch (type) {
                case csNetManager.Url_Type.MyShareCharge:
                    {
                        // Copies hp and the two ticket recovery times from res_data into
                        // StatusInfo before sharing.
                        int hp = jsoUtil.jsoIntRead(data, "res_data", "hp");
                        GM.GameInfo.StatusInfo.HP = hp;

                        var hp_recovery_datetime = jsoUtil.jsoStringRead(
                            data, "res_data", "ticket_update_time"
                        );
                        GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = hp_recovery_datetime;

                        var hp_recovery_datetime_full = jsoUtil.jsoStringRead(
                            data, "res_data", "ticket_update_max_time"
                        );
                        GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = hp_recovery_datetime_full;

                        // Runs the Proc for the network saved by sendMyShareCharge. Since
                        // _isCharge is true here, that Proc fires evShareActionComplete.
                        if(_currentSocialType == SocialTypes.Twitter)  { TwitterProc();  }
                        if(_currentSocialType == SocialTypes.Facebook) { FacebookProc(); }
                        if(_currentSocialType == SocialTypes.Line)     { LINEProc();     }
                        if(_currentSocialType == SocialTypes.Mail)     { MailProc();     }
                        if(_currentSocialType == SocialTypes.Review)   { ReviewProc();   }

                    }
                    break;

                default:
                    break;
            }
        }

        return true;
    }
    #endregion
}
