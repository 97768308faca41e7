/*
 * Confirms opening a story file and offers a "don't show today" checkbox. The checkbox state is
 * stored in PlayerPrefs under an encrypted key, as the device time of the click. Show bypasses the
 * popup entirely when any value is stored: it calls the confirm callback at once and returns null,
 * so callers must allow a null result. Otherwise SetData fills the title, the message and the
 * thumbnail. The confirm and cancel buttons run OnComplete or te, then close.
 */
using System;
using System.Text;

using UnityEngine;

public class csStoryReadFilePopup : csPopupComponentBase
{
    protected override void Start()
    {
        base.Start();
        // Makes the on/off buttons match checkboxstate, which starts false, before the user can
        // toggle it.
        refreshCheckboxes();
    }

	[Header("Texture")]
	public UITexture Thumbnail;

	[Header("Label")]
	public UILabel TitleLabel;
	public UILabel MessageLabel;

    public System.Action OnComplete;

    public UIButton buttonCheckboxOff;
    public UIButton buttonCheckboxOn;
    /// <summary>
    /// Mirrors the checkbox. Only the toggle changes it, and the toggle also writes the stored
    /// flag.
    /// </summary>
    private bool checkboxstate;

    public void OnPressedCancelButton()
    {
        if (te != null)
        {
            te();
        }

        OnBack();
    }
    
    public void OnPressedConfirmButton()
    {
        if (OnComplete != null)
        {
            OnComplete();
        }

        OnBack();
    }

    /// <summary>
    /// The flag is written at toggle time, so it persists even if the popup is then cancelled.
    /// </summary>
    public void OnPressCheckboxtoggle()
    {
        // チェックボックスのオン、オフを切り替える。
        checkboxstate = !checkboxstate;
        refreshCheckboxes();

        // 「今日は表示しない」フラグを更新する。
        setDontShowTodayFlag(checkboxstate);
    }

    private void refreshCheckboxes()
    {
        buttonCheckboxOff.gameObject.SetActive(!checkboxstate);
        buttonCheckboxOn.gameObject.SetActive(checkboxstate);
    }

    /// <summary>
    /// True stores the current device date-time as a string. False overwrites the key with null to
    /// clear the setting.
    /// </summary>
    public static void setDontShowTodayFlag( bool flag )
    {
        string key = csAssistFunc.EncriptString("userdetect2dontshowtoday");

        if( flag )
        {
            // 現在時刻を設定する
            string value = csTimeChecker.ConvertDateTimeToStr(csTimeChecker.getInstance.getDeviceDate());
            PlayerPrefs.SetString(key, value);
        }
        else
        {
            // 今日はすでに表示しない設定を消すので、nullを上書きする。
            PlayerPrefs.SetString(key, null);
        }
        
    }


    // 今日は表示しない設定
    public static bool isDontShow()
    {
        string key = csAssistFunc.EncriptString("userdetect2dontshowtoday");   // チェックボックスをクリックした時間

        string value = PlayerPrefs.GetString(key, null);

        if( !string.IsNullOrEmpty(value) )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A stored value is converted back to a DateTime and its date compared with today's. A click
    /// time from yesterday fails the comparison, clears the key, and returns false.
    /// </summary>
    public static bool isDontShowToday()
    {
        string key = csAssistFunc.EncriptString("userdetect2dontshowtoday");   // チェックボックスをクリックした時間

        string value = PlayerPrefs.GetString(key, null);

        if(!string.IsNullOrEmpty(value))
        {
            DateTime buttonClickTime = csTimeChecker.getInstance.getDateTimeFromStr(value);

            DateTime dt = System.DateTime.Now;
            
            if (buttonClickTime.Date.Equals(dt.Date))
            {
                return true;
            }

            // キーを削除
            PlayerPrefs.SetString(key, null);
        }

        return false;
    }

    /// <summary>
    /// The null return is the bypass case described above. OnComplete is assigned rather than
    /// added, so it holds exactly this callback.
    /// </summary>
    public static csStoryReadFilePopup Show(string fileThumnail, DetectScenarioData data, System.Action confirmCallback, System.Action CancelCallback)
    {
        // 今日はもうみない設定になっていれば、すぐにネットワークを接続する。
        if (isDontShow())
        {
            if (confirmCallback != null)
            {
                confirmCallback();
            }

            return null;
        }

        csStoryReadFilePopup popup = csAssistFunc.LoadTargetProjectPrefab<csStoryReadFilePopup>(C.MAINROOT(), "StoryMapDetail", "ReadFilePopup");

        popup.SetData(fileThumnail, data);
        popup.OnComplete = confirmCallback;
        popup.te = CancelCallback;

        int depth = csAssistFunc.getForegroundDepth();
        popup.GetComponent<UIPanel>().depth = ++depth;

        return popup;
    }
    
    private void SetData(string fileThumnail, DetectScenarioData data)
    {	
        string fileNumber = "File:" + fileThumnail;
        TitleLabel.text = fileNumber + " " + data.SceStageTitle;

        string message = csGameManager.GetString("ST000016");
        Debug.Log("strMessage: " + message);

        message = message.Replace("@s1", fileNumber);
        message = message.Replace("@s2", data.SceStageTitle);

        MessageLabel.text = message;

        // The texture path is "THUMB/" plus the type string from data.Type, then "_" and the
        // thumbnail, such as "THUMB/<type>_3".
        string type = stringFromDetectscenariotype(data.Type);
        string filename = type + "_" + fileThumnail;
        string path = "THUMB/" + filename;

        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
        Thumbnail.mainTexture = tex;
    }

}
