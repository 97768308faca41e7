/*
 * Runs the reinvestigation screen. Start asks the server for reinvestigation info for the stage
 * that Init stored. The reply fills up to four suspect cards under one of two prepared parents and
 * subscribes to their touch events. Touching a card fades it and the screen, then sends an
 * end-reinvestigation request for that card's scenario, while OnDone sends an end-stage request
 * with the next scenario ID from the first reply. Both end replies go through one handler that
 * refreshes the player's status and moves into the story; OnClose goes back to the story map
 * without a request.
 */
using System.Collections.Generic;
using UnityEngine;

public class csStoryResultDetect2Reinvestigation : csStoryResultBase
{
	/// <summary>
	/// Card parent used when the server reports exactly three suspects; _4members is used for every
	/// other count.
	/// </summary>
	[SerializeField] private Transform _3members;
	[SerializeField] private Transform _4members;
	private Transform parent;

	private string _nextSceMasterId;
	private int _needNextHp;
	private string _StageNo;
	private bool _isReinvestigationFromBad;

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		// Reads _StageNo and the bad-end flag, so Init must have run before Start.
		sendGetReinvestigation(_StageNo, _isReinvestigationFromBad);

		GM.SoundMgr.playBGM("Project/Detect2/Sound/bgm_thinkingtime");
	}
	#endregion

	#region Public
	public override void Init(csStoryResultSwapData data)
	{
		base.Init(data);

		_StageNo = data.DetectData.StageID;
		_isReinvestigationFromBad = data.DetectData.IsReinvestigationFromBad;
	}
	/// <summary>
	/// Returns the cards under p ordered by GameObject name with string.CompareTo, so reply index i
	/// goes to the i-th card by name rather than by hierarchy order.
	/// </summary>
	public List<csStoryResultDetect2ReinvestigationItem> GetItems(Transform p)
	{
		List<csStoryResultDetect2ReinvestigationItem> list = new List<csStoryResultDetect2ReinvestigationItem>(p.GetComponentsInChildren<csStoryResultDetect2ReinvestigationItem>());
		list.Sort(delegate (csStoryResultDetect2ReinvestigationItem a, csStoryResultDetect2ReinvestigationItem b) { return a.gameObject.name.CompareTo(b.gameObject.name); });
		return list;
	}
	#endregion

	#region Animation
	private void Fadeout()
	{
		iTweenManager.PlayWithHashTable(1.0f, 0.0f, 0.15f, 0, "evUpdateAlpha", iTween.EaseType.linear.ToString(),
										iTween.LoopType.none, this.gameObject, "evEndAlpha", this.gameObject);
	}
	private void evUpdateAlpha(float val)
	{
		UIWidget widget = this.gameObject.GetComponent<UIWidget>();
		widget.alpha = val;
	}
	#endregion

	#region Event
	/// <summary>
	/// DoAlpha(1.0, 0.5) sets the card texture to full alpha and tweens it to half over the default
	/// 0.2 s. The whole widget then fades from 1 to 0 in 0.15 s, and the card's scenario master ID
	/// is sent; the reply moves into the story.
	/// </summary>
	private void evTouchedItem(csStoryResultDetect2ReinvestigationItem item)
	{
		item.DoAlpha(1.0f, 0.5f);
		Fadeout();
		sendEndReinvestigation(item.Data.SceMasterId);
	}
	#endregion

	#region UI
	public void OnClose()
	{
		csStoryMapDetectSwapData swap = new csStoryMapDetectSwapData(csGameManager.SceneState.STORY_MAP, 7, 0);
		// Stage IDs longer than the eight-character pattern are cut to eight, so 01_01_01_02
		// becomes 01_01_01; an ID of exactly eight characters is passed as it is.
		if (_StageNo.Length == "01_01_01".Length)
			swap.setData(_StageNo);
		else
			swap.setData(_StageNo.Remove("01_01_01".Length));
		GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swap);
	}
	public void OnDone()
	{
		// Depends on the info reply having set _nextSceMasterId; until that reply arrives the
		// field has no value.
		sendEndReinvestigationStage(_nextSceMasterId);
	}
	#endregion

	#region net
	private void sendGetReinvestigation(string stageId, bool isFromBadend)
	{
		// The bad-end flag goes out as Y when true and N when false.
		string[] sendData = {
			"sce_stage_id", stageId,
			"from_badend", !isFromBadend ? "N" : "Y"
		};
		GM.NetMgr.SendPacket(sendData, csNetManager.Url_Type.DTGetReinvestigationInfo, this.gameObject, receiveData);
	}
	private void sendEndReinvestigation(string sceneMasterId)
	{
		string[] sendData = {
			"sce_master_id", sceneMasterId
		};
		GM.NetMgr.SendPacket(sendData, csNetManager.Url_Type.DTEndReinvestigation, this.gameObject, receiveData);
	}
	private void sendEndReinvestigationStage(string sceneMasterId)
	{
		string[] sendData = {
			"sce_master_id", sceneMasterId
		};
		GM.NetMgr.SendPacket(sendData, csNetManager.Url_Type.DTEndReinvestigationStage, this.gameObject, receiveData);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// A null or empty reply returns false and changes nothing; any other reply returns true,
		// even when the result check fails and nothing is applied.
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}

		JSONObject json = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(json))
		{
			switch (type)
			{
				case csNetManager.Url_Type.DTGetReinvestigationInfo:
					//GET_REINVESTIGATION
					{
						string hp = jsoUtil.jsoStringRead(json, "res_data", "hp");
						GM.GameInfo.StatusInfo.HP = hp.ToInt();

						string nextRecoveryTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_time");
						GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = nextRecoveryTime;

						string fullRecoveryTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_max_time");
						GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = fullRecoveryTime;

						_nextSceMasterId = jsoUtil.jsoStringRead(json, "res_data", "next_sce_master_id");
						_needNextHp = jsoUtil.jsoIntRead(json, "res_data", "next_consume_hp");

						// Caps the card count at four: a suspect_cnt of 5 gives 4 cards on the
						// four-member parent, while 3 selects the three-member parent.
						int max = Mathf.Min(4, jsoUtil.jsoIntRead(json, "res_data", "suspect_cnt"));

						parent = max == 3 ? _3members : _4members;
						List<csStoryResultDetect2ReinvestigationItem> items = GetItems(parent);
						for (int i = 0; i < max; i++)
						{
							string charNo = jsoUtil.jsoStringRead(json, "res_data", "suspect", i, "char_no");                    /* 容疑者 */
							string sceMasterId = jsoUtil.jsoStringRead(json, "res_data", "suspect", i, "sce_master_id");        /* curr_sce_master_id_for_suspectの絵のシナリオマスタ番号 */
							string cardImg = jsoUtil.jsoStringRead(json, "res_data", "suspect", i, "card_img");                  /* カード絵 */
							string status = jsoUtil.jsoStringRead(json, "res_data", "suspect", i, "status");                    /* 既読判断 Y:済 N:未 */
							int consumeHp = jsoUtil.jsoIntRead(json, "res_data", "suspect", i, "consume_hp");				    /* shift_cost_for_suspectに対する消費チケット */

							// Only the exact string Y counts as read; N or any other value is
							// unread.
							bool isRead = status.Equals("Y");
							ReinvestigationData data = new ReinvestigationData(charNo, sceMasterId, cardImg, isRead, consumeHp);

							// setData runs before the parent is activated because the card's Start
							// dereferences its data.
							items[i].setData(data);
							items[i].evTouchItem += evTouchedItem;
							// Staggers fade-ins by 0.1 s per card: the third card (i = 2) starts
							// at 0.2 s and, with the default 0.2 s duration, is fully shown at 0.4
							// s.
							items[i].DoAlpha(0.0f, 1.0f, i * 0.1f);
						}

						parent.gameObject.SetActive(true);
					}
					break;
				case csNetManager.Url_Type.DTEndReinvestigation:
				// Both end replies are handled alike. They refresh HP, recovery times, points,
				// level, coins and scenario info, then move into the story at the sce_master_id
				// the server returns.
				case csNetManager.Url_Type.DTEndReinvestigationStage:
					//END_REINVESTIGATE
					//END_REINVESTIGATE_STAGE
					{
						string hp = jsoUtil.jsoStringRead(json, "res_data", "hp");
						GM.GameInfo.StatusInfo.HP = hp.ToInt();

						string nextRecoveryTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_time");
						GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = nextRecoveryTime;

						string fullRecoveryTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_max_time");
						GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = fullRecoveryTime;

						int pt = jsoUtil.jsoIntRead(json, "res_data", "pt");
						int lv = jsoUtil.jsoIntRead(json, "res_data", "level");
						GM.GameInfo.StatusInfo.KitaPoint = pt;
						GM.GameInfo.StatusInfo.Level = lv;

						csGameManager.parsingCoin(json);
						csGameManager.jsoParsingSenarioDefaultInfo(json);

						string sce = jsoUtil.jsoStringRead(json, "res_data", "sce_master_id");
						GameHandlerDetectSec.moveToStory(sce);
					}
					break;
			}
		}
		return true;
	}
	#endregion
}
