/*
 * Asks the player to confirm reading a file, showing its thumbnail, its title and a message, and
 * lets them turn the prompt off through a checkbox kept in PlayerPrefs. Show skips the popup and
 * runs the confirm callback at once when a value is stored under the key. Otherwise it loads the
 * prefab, fills it through SetData and places it above the foreground. Confirm and cancel each run
 * their callback before closing, and each checkbox toggle either writes the device date or clears
 * the key.
 */
using UnityEngine;
using System;

public class csSumatoriReadFilePopup : csPopupComponentBase
{
	[Header("Texture")]
	public UITexture Thumbnail;
	
	[Header("Label")]
	public UILabel TitleLabel;
	public UILabel MessageLabel;

	public System.Action OnComplete;
    public UIButton buttonCheckboxOff;
    public UIButton buttonCheckboxOn;

    /// <summary>
    /// Starts false on every opening, and the two checkbox buttons show whichever state is current.
    /// </summary>
    private bool checkboxstate = false;
    
	protected override void Start() {
		base.Start();
        refreshCheckboxes();
	}
	
	public void OnPressedCancelButton()
	{
		if(te != null) te();
        OnBack();
	}
	
	public void OnPressedConfirmButton()
	{
		if(OnComplete != null) OnComplete();
        OnBack();
	}

    public void OnPressCheckboxtoggle()
    {
        checkboxstate = !checkboxstate;
        refreshCheckboxes();
        setDontShowTodayFlag(checkboxstate);
    }

    private void refreshCheckboxes()
    {
        buttonCheckboxOff.gameObject.SetActive(!checkboxstate);
        buttonCheckboxOn.gameObject.SetActive(checkboxstate);
    }

    #region ファイル読み込み確認ポップ表示方法
    /// <summary>
    /// The key is the encrypted form of a fixed name shared with isDontShow and isDontShowToday, so
    /// all three must use the same text.
    /// </summary>
    public static void setDontShowTodayFlag(bool flag) {
        string keyString = csAssistFunc.EncriptString("userdetect2dontshowtoday");

        if (flag) {
            string dateString = csTimeChecker.ConvertDateTimeToStr(csTimeChecker.getInstance.getDeviceDate());

            PlayerPrefs.SetString(keyString, dateString);
        }else{
            // 解除
            PlayerPrefs.SetString(keyString, null);
        }
    }

    // これまでに「今日は表示しない」が使われたか調べる（値があればTrue）
    public static bool isDontShow() {
        string keyString = csAssistFunc.EncriptString("userdetect2dontshowtoday");
        string flagdata = PlayerPrefs.GetString(keyString, null);

        if (!string.IsNullOrEmpty(flagdata)) {
            return true;
        }

        return false;
    }

    // 本日中に「今日は表示しない」が使われたかを調べる（日付比較等を行い本日中のみ）
    public static bool isDontShowToday() {
        string keyString = csAssistFunc.EncriptString("userdetect2dontshowtoday");
        string dateString = PlayerPrefs.GetString(keyString, null);

        // Only the calendar date is compared: a value stored at 23:59 yesterday fails, while one
        // stored at 00:01 today passes.
        if (!string.IsNullOrEmpty(dateString)) {
            DateTime storedDT = csTimeChecker.getInstance.getDateTimeFromStr(dateString);
            DateTime nowDT = DateTime.Now;

            // 本日中
            if (storedDT.Date.Equals(nowDT.Date)) {
                return true;
            }

            PlayerPrefs.SetString(keyString, null);
        }

        return false;
    }


    #endregion

	/// <summary>
	/// Returns null after running confirmCallback when the prompt is switched off, so callers must
	/// not assume a popup exists. The check uses isDontShow, which accepts a stored value from any
	/// day.
	/// </summary>
	public static csSumatoriReadFilePopup Show(string fileThumnail,DetectScenarioData data, System.Action confirmCallback,System.Action CancelCallback)
	{
        if (isDontShow()) {
            if (confirmCallback != null) {
                confirmCallback();
            }
            return null;
        }
		csSumatoriReadFilePopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriReadFilePopup>(C.MAINROOT(), "Popup", "SumatoriReadFilePopup");

		popup.SetData(fileThumnail, data);
		popup.OnComplete = confirmCallback;
		popup.te = CancelCallback;
		
		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = ++depth;
		return popup;
	}
	
	private void SetData(string fileThumnail,DetectScenarioData data)
	{
		string fileNumber = "File:" + fileThumnail;

		// With fileThumnail "03", the title reads "File:03" followed by the stage title, and the
		// same "File:03" replaces @s1 in the message.
		TitleLabel.text = fileNumber + " " + data.SceStageTitle;

		string message = csGameManager.GetString("ST000016");
		Debug.Log("strMessage: "+message);
		message = message.Replace("@s1",fileNumber);
		message = message.Replace("@s2", data.SceStageTitle);


		MessageLabel.text = message;
		
		string strType = csPopupComponentBase.stringFromDetectscenariotype(data.Type);
		
		// The thumbnail path joins the scenario type string and the file id, so a type string T
		// with "03" gives "THUMB/T_03".
		string thumbNail = strType + "_" + fileThumnail;

        string fullPath = "THUMB/" + thumbNail;

        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(fullPath);
        Thumbnail.mainTexture = tex;
		
	}
}
