/*
 * Shows the player's HP on a slider as a fraction of a maximum read from key items. Each frame it
 * checks the next-recovery time. After getTimeLeft has returned true, a later false result for a
 * non-empty time triggers one background request for fresh HP, with one retry on error. The
 * response writes HP and recovery times into the shared status info, which refresh reads to tween
 * the slider toward the new value.
 */
using UnityEngine;

public class csHpProgressBar : MonoBehaviour
{
	[SerializeField] private UISlider _slider;
	[SerializeField] private int _maxHp = 100;
	[SerializeField] private bool _isNeedRefreshSendApi = false;	// APIからHP値をもらいに行くトリガ

	private float _prevVal = -1f;
	private bool _isRetried = false;	// 失敗時の再送は1回まで

	// ====================================================================================================
	// MonoBehaviour
	// ====================================================================================================
	private void Awake()
	{
		// A missing or non-positive max_hp keeps the serialized default of 100.
		int hp = csAssistFunc.ToInt(C.GM().StrMgr.KeyItems.getString("max_hp"));
		if(hp > 0) {
			_maxHp = hp;
		}
		// The first draw jumps straight to the value without a tween.
		refresh(false);
	}

	private void Update()
	{
		long tleft = 0L;
		string leftText = string.Empty;
		string timeStr = C.GM().GameInfo.StatusInfo.NextHPRecoveryDateTime;
		bool isGoingToBeFull = csTimeChecker.getInstance.getTimeLeft (timeStr, out leftText, out tleft);

		// The flag is armed by a true result and consumed by the next qualifying false result, so
		// each timer cycle sends at most one request plus one retry.
		if (!isGoingToBeFull && !string.IsNullOrEmpty (timeStr) && _isNeedRefreshSendApi) {
			_isNeedRefreshSendApi = false;
			_isRetried = false;
			sendMyGetHp ();
		}
		else if (isGoingToBeFull) {
			_isNeedRefreshSendApi = true;
		}

		refresh();
	}
	// ====================================================================================================

	// ====================================================================================================
	// private
	// ====================================================================================================
	private void refresh() {
		refresh (true);
	}
	private void refresh(bool animation) {

		// HP 30 with a maximum of 100 gives 0.3, and HP 150 gives 1.5, which is capped to 1.
		float val = (float)C.GM().GameInfo.StatusInfo.HP / (float)_maxHp;
		if (val > 1f) {
			val = 1f;
		}

		// An unchanged value returns early, so the tween restarts only when HP changes, not every
		// frame.
		if (_prevVal == val) return;

		// Stops any running tween so that two tweens never drive the slider at once.
		iTween.Stop (gameObject);

		if (animation) {
			// Tweens from the slider's current value to the target over 4 seconds, calling
			// updateVal at each step.
			iTweenManager.PlayWithHashTable ("alpha", _slider.value, val, 4.0f, "updateVal", iTween.EaseType.linear.ToString (), gameObject);
		} else {
			updateVal (val);
		}
		_prevVal = val;
	}

	private void updateVal(float val)
	{
		_slider.value = val;
	}
	// ====================================================================================================

	// ====================================================================================================
	// API
	// ====================================================================================================
	private void sendMyGetHp()
	{
		string[] keys = { };
		C.GM().NetMgr.SendBackgroundPacket(keys, csNetManager.Url_Type.MyGetHp,  this.gameObject, receiveData, receiveError);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty)) return false;
		
		JSONObject json = new JSONObject(jsonStr);
		if ( jsoUtil.jsoResultCheck(json) )
		{
			switch (type)
			{
			case csNetManager.Url_Type.MyGetHp:
			{
				csGameManager gm = C.GM();
				csGameManager.parsingCoin(json);

				int myHp = jsoUtil.jsoIntRead(json, "res_data", "hp");
				string ticketUpdateTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_time");
				string ticketUpdateMaxTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_max_time");
				
				gm.GameInfo.StatusInfo.HP = myHp;
				gm.GameInfo.StatusInfo.NextHPRecoveryDateTime = ticketUpdateTime;
				gm.GameInfo.StatusInfo.FullHPRecoveryDateTime = ticketUpdateMaxTime;
				
				// A non-empty time other than "0" arms the flag, so the next timer expiry fetches
				// HP again.
				if (!string.IsNullOrEmpty(ticketUpdateTime) && !ticketUpdateTime.Equals("0")) {
					_isNeedRefreshSendApi = true;
				}
				break;
			}
			}
		}
		return true;
	}
	
	private bool receiveError(csNetManager.Url_Type type, string errorMessage)
	{
		MyDebug.Log("ERROR SEND MY DOOR KEY, message = " + errorMessage);
		// An error resends once per timer-triggered request.
		if (!_isRetried) {
			// _isRetried is reset only when Update starts a new request, so a failed retry does
			// not send again.
			_isRetried = true;
			sendMyGetHp();
		}
		return true;
	}
	// ====================================================================================================
}
