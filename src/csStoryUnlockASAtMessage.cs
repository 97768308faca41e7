/*
 * Asks the server to unlock an another-story scene, one request at a time. sendUnlockId maps the
 * scene master id and index to an unlock id, marks the component as sending and posts the request.
 * The project constant picks which handler parses the reply. receiveData reports success as a bool
 * through FinishedSend, and receiveDataSumatori reports the returned id and consumed points
 * through FinishedSendWithInfo; both clear isSending.
 */
using UnityEngine;
using System;

public class csStoryUnlockASAtMessage : MonoBehaviour {
	public delegate void FinishedSend(string sceMasterid, bool isSuccess);
	private csStoryUnlockASAtMessage.FinishedSend evFinishedSend = null;

	public delegate void FinishedSendWithInfo(string sceMasterid, int needPoint);
	private csStoryUnlockASAtMessage.FinishedSendWithInfo evFinishedSendWithInfo = null;

	private string _unlockSceneMasterId = null;

	public bool isSending {get; private set;}

	void Awake() {
		this.isSending = false;
	}

	/// <summary>
	/// Sends with no plain callback and stores ev only when the request was accepted. A rejected
	/// call therefore keeps any earlier info callback.
	/// </summary>
	public bool sendUnlockIdWithInfo(string sceMasterId, int index, csStoryUnlockASAtMessage.FinishedSendWithInfo ev) {
		bool ret = this.sendUnlockId(sceMasterId, index, null);
		if ( ret ) {
			this.evFinishedSendWithInfo = ev;
		}
		return ret;
	}

	public bool sendUnlockId(string sceMasterId, int index, csStoryUnlockASAtMessage.FinishedSend ev) {
		// Returns false without sending for an empty id, a negative index, a request already in
		// flight, or an id with no unlock mapping.
		if (string.IsNullOrEmpty(sceMasterId) || index < 0) {
			return false;
		}
		if ( this.isSending ) {
			return false;
		}

		string unlockSceMasterId = C.GM().StrMgr.UnlockAsMaster.getUnlockAsSceneMasterId(sceMasterId, index);
		if ( string.IsNullOrEmpty(unlockSceMasterId)) {
			return false;
		}
		this._unlockSceneMasterId = unlockSceMasterId;

		this.isSending = true;
		this.evFinishedSend = ev;

		// Parameters are passed as a flat array holding a key followed by its value.
		string[] paramaters = new string[]{"sce_master_id",  this._unlockSceneMasterId};

		switch ( C.kPROJECT ) {
		case C.PROJECT.DETECT2:
			C.GM().NetMgr.SendPacket(paramaters, csNetManager.Url_Type.STUnlockAnotherStory, this.gameObject, this.receiveData);
			break;
		case C.PROJECT.SUMATORI:
			C.GM().NetMgr.SendPacket(paramaters, csNetManager.Url_Type.STUnlockAnotherStory, this.gameObject, this.receiveDataSumatori);
			break;
		default:
			Debug.Log("NOT RECEIVER");
			break;
		}
		return true;
	}

	private bool receiveDataSumatori(csNetManager.Url_Type type, string jsonStr) {
		if ( jsonStr == null|| jsonStr.Equals(string.Empty) ) {
			return false;
		}

		JSONObject retObj = new JSONObject(jsonStr);

		if (jsoUtil.jsoResultCheck(retObj)) {
			switch (type) {
			case csNetManager.Url_Type.STUnlockAnotherStory:
				string sceMasterId = jsoUtil.GetString(retObj, "sce_master_id");
				int needUsePoint = jsoUtil.GetInt(retObj, "consumed_point");
				// A negative consumed-point value is reported as 0.
				if ( needUsePoint < 0 ) {
					needUsePoint = 0;
				}
				if ( this.evFinishedSendWithInfo != null) {
					this.evFinishedSendWithInfo(sceMasterId, needUsePoint);
				}
				break;
			}
		}
		else {
			Debug.Log(">>>>>>>>>>>???????????");
		}

		// isSending is cleared even when the result check fails. An empty reply returns false
		// earlier and leaves it set.
		this.isSending = false;

		return true;
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr) {
		if ( jsonStr == null|| jsonStr.Equals(string.Empty) ) {
			return false;
		}

		JSONObject retObj = new JSONObject(jsonStr);

		string result;

		switch (type) {
		case csNetManager.Url_Type.STUnlockAnotherStory:
				result = jsoUtil.jsoStringRead(retObj, "res_data", "result");
				if ( this.evFinishedSend != null) {
					// Success means the result field under res_data equals "S". The id reported is
					// the unlock id that was sent, not one read from the reply.
					this.evFinishedSend(this._unlockSceneMasterId,  result.Equals("S"));
				}
				break;
		}
		
		this.isSending = false;
		
		return true;
	}
}
