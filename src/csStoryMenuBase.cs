/*
 * Base class for story menu popups. It declares the option enums, events raised through protected
 * send methods, an open flag, and a push-status request. Each send method calls its event only
 * when it has a subscriber. sendSetPushStatus posts the status and the user id, and receiveData
 * writes the server's push_status back to GM.GameInfo.Push.
 */
using UnityEngine;

public class csStoryMenuBase : csPopupComponentBase
{
	public enum SliderOption
	{
		IsVolumeBgm,
		IsVolumeSe,
	}

	public enum ToggleOption
	{
		IsVibe,
		IsPush,
		IsTicket,
		IsPlay,
		IsSkip,
	}

	public delegate void OptionBtnHistory();
	public event OptionBtnHistory evOptionHistory;
	protected void sendEventBtnHistory()
	{
		if (evOptionHistory != null)
		{
			evOptionHistory();
		}
	}

	public delegate void OptionBtnAbort();
	public event OptionBtnAbort evOptionAbort;
	protected void sendEventBtnAbort()
	{
		if (evOptionAbort != null)
		{
			evOptionAbort();
		}
	}

	public delegate void OptionSliderValueChanged();
	public event OptionSliderValueChanged evOptionSliderValueChanged;
	protected void sendEventSliderValueChanged()
	{
		if (evOptionSliderValueChanged != null)
		{
			evOptionSliderValueChanged();
		}
	}

	public delegate void OptionToggleValueChanged();
	public event OptionToggleValueChanged evOptionToggleValueChanged;
	protected void sendEventToggleValueChanged()
	{
		if (evOptionToggleValueChanged != null)
		{
			evOptionToggleValueChanged();
		}
	}
	
	public delegate void OptionToggleValueChangedWithOption(ToggleOption option);
	public event OptionToggleValueChangedWithOption evOptionToggleValueChangedWithOption;
	protected void sendEventToggleValueChangedWithOption(ToggleOption option)
	{
		if (evOptionToggleValueChangedWithOption != null)
		{
			evOptionToggleValueChangedWithOption(option);
		}
	}

	//--------------------------------------------------------------------------
	// Vars
	#region Vars


	public virtual bool IsOpen
	{
		// Virtual, so subclasses may override it. By default it reports _isOpen, which subclasses
		// set.
		get { return _isOpen; }
	}
	
	protected bool _isOpen;
	public	 csStory _story;

	
	#endregion

	protected void sendSetPushStatus(bool isStatus)
	{
        // Key and value pairs in turn. The status is "1" for true and "0" for false.
        string[] param = new string[] {
            "status", ((isStatus == false) ? "0" : "1"),
            "user_id", GM.GameInfo.UserInfo.UserID,
        };

        GM.NetMgr.SendPacket(param, csNetManager.Url_Type.PushSetStatus, this.gameObject, receiveData);
	}

    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // A null or empty reply returns false. Any other reply returns true, even when the result
        // check fails.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject jso = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.PushSetStatus:
                    // Push follows the server's reply, not the requested value. It is true only
                    // when res_data.push_status is "1".
                    bool isPush = (jsoUtil.jsoStringRead(jso, "res_data", "push_status").Equals("1")) ? true : false;
                    GM.GameInfo.Push = isPush;
                    break;
            }
        }

        return true;
    }
}
