/*
 * Lets the user enter a first and last name, checks them and registers them on the server. Start
 * seeds the two inputs with the stored name, using localised defaults for an empty part. OnOk
 * strips spaces and line breaks from both labels, then closes if the name is unchanged, shows an
 * alert if a check fails, or sends the name. receiveData stores the accepted name, raises
 * evActionNameRegist and then evNameEntered; receiveLoginError shows the server message in the
 * alert, which Update fades in.
 */
using UnityEngine;

public class csName : csFullSCComponentBase
{
    /// <summary>
    /// The maximum number of characters per name part, counted after shaving. For example, "ab cd"
    /// shaves to "abcd", 4 characters, and passes, while 5 characters fail.
    /// </summary>
    public static readonly int kVALUE_LENGTH_MAX = 4;

    public UIInput inputFirstName;
    public UIInput inputLastName;
    public GameObject lbFirstName;
    public GameObject lbLastName;
    public GameObject lbAlert;

    private UILabel _labelAlert = null;

    public delegate void PopupActionNameRegist(string firstName, string lastName);
    public event PopupActionNameRegist evActionNameRegist;

    public delegate void NameEntered();
    public event NameEntered evNameEntered;

    // Use this for initialization
    void Start()
    {
        csGameManager p_game_manager = C.GM();

        string p_first_name = p_game_manager.GameInfo.UserInfo.FirstName;
        string p_last_name = p_game_manager.GameInfo.UserInfo.LastName;

        // 名前がない場合指定の文字を代入.
        if (string.IsNullOrEmpty(p_first_name) == true)
        {
            p_first_name = csGameManager.GetString("CM000056");
        }

        // 名前がない場合指定の文字を代入.
        if (string.IsNullOrEmpty(p_last_name) == true)
        {
            p_last_name = csGameManager.GetString("CM000055");
        }

        inputFirstName.value = p_first_name;
        inputLastName.value = p_last_name;

        _labelAlert = lbAlert.GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update()
    {
        // Raises the alert's alpha by 2 per second and clamps it at 1, so after SetAlert zeroes it
        // the label fades in over 0.5 s. At 60 fps that is about 0.033 per frame.
        _labelAlert.alpha = Mathf.Clamp01(_labelAlert.alpha + 2.0f * Time.deltaTime);
    }

    /// <summary>
    /// アラートをセット
    /// </summary>
    /// <param name="str"></param>
    private void SetAlert(string str)
    {
        _labelAlert.text = str;
        // Setting alpha to 0 restarts the fade-in that Update performs.
        _labelAlert.alpha = 0.0f;
    }

    /// <summary>
    /// OK
    /// </summary>
    public void OnOk()
    {
        UILabel name1 = lbFirstName.GetComponent<UILabel>();
        UILabel name2 = lbLastName.GetComponent<UILabel>();

        // The local named last holds the shaved first-name label and first holds the last-name
        // label. They are compared with the stored FirstName and LastName in that pairing and sent
        // as sendRegistUserName(last, first), so first_name still comes from lbFirstName.
        string last = shaveInvalidStrings(name1.text);
        string first = shaveInvalidStrings(name2.text);

        csGameManager p_gameMgr = C.GM();

        // 前回と同じ名前を入力したらウィンドウを閉じる
        if (string.IsNullOrEmpty(p_gameMgr.GameInfo.UserInfo.FirstName) == false
                && string.IsNullOrEmpty(p_gameMgr.GameInfo.UserInfo.LastName) == false
                && p_gameMgr.GameInfo.UserInfo.FirstName.Equals(last) == true
                && p_gameMgr.GameInfo.UserInfo.LastName.Equals(first) == true)
        {
            // Both stored parts are non-empty and equal the shaved labels, so nothing is sent and
            // the name entry closes through evNameEntered.
            rollbackPosZ();
            animationClose();
            return;
        }

        UILabel _label = lbAlert.GetComponent<UILabel>();
        _label.text = string.Empty;

        // The checks run in order and stop at the first failure, each with its own alert key:
        // empty lbLastName text, empty lbFirstName text, then each part's length, then the
        // IsJapaness test.
        if (string.IsNullOrEmpty(first) == true)
        {
            SetAlert(csGameManager.GetString("CM000038"));
            return;
        }
        else if (string.IsNullOrEmpty(last) == true)
        {
            SetAlert(csGameManager.GetString("CM000039"));
            return;
        }
        else if (kVALUE_LENGTH_MAX < first.Length)
        {
            SetAlert(csGameManager.GetString("CM000150"));
            return;
        }
        else if (kVALUE_LENGTH_MAX < last.Length)
        {
            SetAlert(csGameManager.GetString("CM000151"));
            return;
        }

        // Both parts must pass csAssistFunc.IsJapaness. THIEF builds show different localised keys
        // for this failure than the other projects.
        if (!csAssistFunc.IsJapaness(first))
        {
            if (C.kPROJECT == C.PROJECT.THIEF)
            {
                SetAlert(csGameManager.GetString("CM000147"));
            }
            else
            {
                SetAlert(csGameManager.GetString("CM000115"));
            }
            return;
        }
        else if (!csAssistFunc.IsJapaness(last))
        {
            if (C.kPROJECT == C.PROJECT.THIEF)
            {
                SetAlert(csGameManager.GetString("CM000148"));
            }
            else
            {
                SetAlert(csGameManager.GetString("CM000116"));
            }
            return;
        }
        sendRegistUserName(last, first);
    }

    /// <summary>
    /// 無効な文字列を削ります.
    /// </summary>
    private string shaveInvalidStrings(string org)
    {
        string del = org;
        // Removes ASCII spaces, full-width spaces and newlines anywhere in the text, not only at
        // the ends. For example, "a b\n" becomes "ab".
        del = del.Replace(" ", string.Empty);
        del = del.Replace("　", string.Empty);
        del = del.Replace("\n", string.Empty);

        return del;
    }

    /// <summary>
    /// 座標を元に戻す.
    /// </summary>
    private void rollbackPosZ()
    {

    }

    /// <summary>
    /// 名前登録Popupを閉じます.
    /// </summary>
    private void animationClose()
    {
        // Closing is left to the subscribers of evNameEntered; this method only logs and raises
        // the event.
        Debug.Log("animationClose() ???");
        evNameEntered();
    }

    /// <summary>
    /// ユーザー情報アップデート
    /// </summary>
    /// <param name="firstName"></param>
    /// <param name="lastName"></param>
    private void sendRegistUserName(string firstName, string lastName)
    {
        // Keys and values alternate in the array: first_name, then last_name.
        string[] sendVal = new string[] { "first_name", firstName, "last_name", lastName };

        // Replies go to receiveData and failures go to receiveLoginError; the final argument is
        // null.
        C.GM().NetMgr.SendPacket( sendVal, csNetManager.Url_Type.MyRegistUserName, base.gameObject, receiveData, receiveLoginError, null);
    }

    /// <summary>
    /// 取得したDATAを元に処理を受け渡す.
    /// </summary>
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // Returns false only for a null or empty body. Any other body returns true, even when the
        // result check fails and nothing is stored.
        if( (jsonStr == null) || (jsonStr.Equals(string.Empty) == true) )
        {
            return (false);
        }

        JSONObject resObj = new JSONObject( jsonStr );

        if( jsoUtil.jsoResultCheck( resObj ) == true )
        {
            switch( type )
            {
                case csNetManager.Url_Type.MyRegistUserName:
                    {
                        csGameManager t_game_manager = C.GM();

                        // Reads the labels again rather than using the sent values, shaved as the sent
                        // names were.
                        string p_first_name = shaveInvalidStrings(lbFirstName.GetComponent<UILabel>().text);
                        string p_last_name  = shaveInvalidStrings(lbLastName.GetComponent<UILabel>().text);

                        t_game_manager.GameInfo.UserInfo.SetUserName(p_first_name, p_last_name);

                        // evActionNameRegist is optional; it receives the same shaved names that
                        // were just stored.
                        if (evActionNameRegist != null)
                        {
                            evActionNameRegist(p_first_name, p_last_name);
                        }

                        // 座標を元に戻す.
                        rollbackPosZ();

                        animationClose();
                    }
                    break;
            }
        }

        return (true);
    }

    /// <summary>
    /// ログインエラー.
    /// </summary>
    private bool receiveLoginError(csNetManager.Url_Type type, string errorMessage)
    {
        // An empty error message returns false and leaves the alert unchanged.
        if (string.IsNullOrEmpty(errorMessage) == true)
        {
            return false;
        }

        JSONObject resObj = new JSONObject(errorMessage);

        // Shows the server's res_message in the alert, turning each @n marker into a line break,
        // and restarts the fade through SetAlert.
        string msg = jsoUtil.jsoStringRead(resObj, "res_message").Replace("@n", "\n");

        SetAlert(msg);

        MyDebug.Log("Error " + jsoUtil.jsoStringRead(resObj, "res_message"));
        MyDebug.Log("errorMessage = " + errorMessage);

        return true;
    }

    #region Method

    #endregion
}
