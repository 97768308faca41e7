/*
 * Shows a popup where the player picks one stage from a fixed set of items, then reports the
 * choice through callbacks. Each static show method loads the prefab, stores the callbacks and
 * inputs, and lifts the panel above the foreground popup; Start then runs startProc. With a ready
 * list the items are filled at once. Otherwise a server request runs first, and its reply builds
 * the list and calls startProc again. Animation events drive the rest: the show animation enables
 * taps or forces a stage, and the select animation reports the chosen data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csStoryMapThiefSelectLastPopup : MonoBehaviour 
{
	public delegate void			SelectedData(ThiefStageData data);
	private SelectedData			_evSelectedData;
	public delegate void			CancelPopup();
	private CancelPopup				_evCancelPopup;

	/// <summary>
	/// Stage data matched to _items by index. It stays null until it is passed to show or built
	/// from the MyGetSeasonStageState reply.
	/// </summary>
	internal	List<ThiefStageData>	_listData = null;
	/// <summary>
	/// When set, the popup plays the show clip without its caption and taps this stage by itself.
	/// After the end-scene reply, its first two characters also serve as the season id.
	/// </summary>
	internal	string					_forceSelectStageId = null;
	internal	string					_curSceMasterId = null;


	// Items
	[SerializeField]
	private	csStoryMapThiefSelectLastItem []	_items;
	
	// Animation
	[SerializeField]
	private	Animation			_anim;
	[SerializeField]
	private	csKira				_kira;
	private	bool				_isFirstSelected = false;
	
	// Selected
	private	ThiefStageData		_selectedData;
	/// <summary>
	/// Cleared when a selection is confirmed; OnTapStage ignores every tap after that.
	/// </summary>
	private	bool				_isSelectEnable = true;

	// replay in title
	internal bool				_isReselect = false;
	private	string				_strCurrentSeasonId;

	/// <summary>
	/// Show the popup and force the specified stage as the last choice.
	/// 마지막 선택지를 강제로 선택
	/// </summary>
	/// <param name="stageId">Stage id to select.</param>
	/// <param name="currentMasterId">Current scene master id.</param>
	/// <param name="ev">Ev.</param>
	/// <param name="evCancelPopup">Ev cancel popup.</param>
	public static csStoryMapThiefSelectLastPopup show(string stageId, string currentMasterId, SelectedData ev, CancelPopup evCancelPopup)
	{
		csStoryMapThiefSelectLastPopup obj = create();

		obj._forceSelectStageId	= stageId;
		obj._evSelectedData			= ev;
		obj._evCancelPopup			= evCancelPopup;
		obj._curSceMasterId			= currentMasterId;

		UIPanel panel = obj.GetComponent<UIPanel>();
		// Placing the panel one depth above the current foreground popup keeps it drawn on top.
		int depth = csPopup.getForegroundDepth();
		panel.depth = depth + 1;

		return obj;
	}

	public static csStoryMapThiefSelectLastPopup show(List<ThiefStageData> list, SelectedData ev, CancelPopup evCancelPopup)
	{
		csStoryMapThiefSelectLastPopup obj = create();

		obj._listData				= list;
		obj._evSelectedData			= ev;
		obj._evCancelPopup			= evCancelPopup;
		
		UIPanel panel = obj.GetComponent<UIPanel>();
		int depth = csPopup.getForegroundDepth();
		panel.depth = depth + 1;
		
		return obj;
	}

	public static csStoryMapThiefSelectLastPopup showReselect(string seasonId, SelectedData ev, CancelPopup evCancelPopup)
	{
		csStoryMapThiefSelectLastPopup obj = create();
		
		obj._evSelectedData			    = ev;
		obj._evCancelPopup			    = evCancelPopup;
		obj._strCurrentSeasonId		    = seasonId;
		
		UIPanel panel = obj.GetComponent<UIPanel>();
		int depth = csPopup.getForegroundDepth();
		panel.depth = depth + 1;
        obj._isReselect = true;
		return obj;
	}
	
	/// <summary>
	/// Loads the StoryMap prefab under the main root and returns its popup component. The show
	/// methods fill it in right after this, before Start runs.
	/// </summary>
	private static csStoryMapThiefSelectLastPopup create()
	{
		GameObject objRoot = C.MAINROOT();
		csStoryMapThiefSelectLastPopup prefab = csAssistFunc.LoadTargetProjectPrefab<csStoryMapThiefSelectLastPopup> (objRoot, "StoryMap", "StoryMapThiefSelectLastPopup");
		return prefab;
	}

	void Awake()
	{

	}

	void Start()
	{
		startProc();
	}

	private void startProc()
	{
		// 리스트가 있으면 이걸로 준다.
		if (_listData != null)
		{
			// Items are filled by index only when the list and item counts match. A mismatch is
			// only logged, and the show animation still plays with the items as they are.
			if (_listData.Count == _items.Length)
			{
				for (int i = 0; i != _items.Length; ++i)
				{
					_items[i].setData(_listData[i]);
				}
			}
			else
			{
				MyDebug.Log("NANNKA  O KA SHI I YO ! ! ! !  list cnt = " + _listData.Count + ", items cnt = " + _items.Length);
			}

		}
		else
		{
            if (_isReselect)//리셀렉트일 경우에는 서버에 요청해야함.
            {
                sendGetStageStatus(_strCurrentSeasonId);
            }
            else
            {

                // The end-scene request goes first. Its reply requests the season stage state,
                // whose handler builds _listData and re-enters startProc, so nothing more is done
                // on this pass.
                sendEndScene(_curSceMasterId);
                return;
			}
		}

		// 강제로 선택지 선택
		if (!string.IsNullOrEmpty(_forceSelectStageId))
		{
			_anim.clip = _anim.GetClip("LastSelectShowWithoutWord");
		}
		else
		{
			_anim.clip = _anim.GetClip("LastSelectShow");
		}
		_anim.Play();
	}

	public void OnClosePopup()
	{
		if (_evCancelPopup != null)
		{
			_evCancelPopup();
		}

		removePopup();
	}

	public void removePopup()
	{
		GameObject.Destroy(gameObject);
	}

	// AnimationEvent
	public void evAnimationShowFinished()
	{
		// 강제로 선택지 선택
		if (!string.IsNullOrEmpty(_forceSelectStageId))
		{
			// Played markers appear on every item, but touch is not enabled on the forced path, so
			// the player cannot tap another stage.
			for (int i = 0; i != _items.Length; ++i)
			{
				_items[i].setPlayRecord();
			}

			// forced move
			for (int i = 0; i != _items.Length; ++i)
			{
				// Only the first item with the forced stage id is used; if none matches, no tap
				// happens.
				if (_items[i].Data.StageId.Equals(_forceSelectStageId))
				{
					// Two taps reproduce a player's choice. This one highlights the item, and the
					// one a second later hits the already-selected item, which confirms it.
					OnTapStage(_items[i].gameObject);
					StartCoroutine(delayForceTouch(_items[i].gameObject));
					break;
				}
			}
		}
		else
		{

			for (int i = 0; i != _items.Length; ++i)
			{
				_items[i].setTouchEnable();
			}
		}
	}

	private IEnumerator delayForceTouch(GameObject obj)
	{
		yield return new WaitForSeconds(1.0f);
		OnTapStage(obj);
	}

	// AnimationEvent
	public void evAnimationSelectFinished()
	{
		// Fires the selection callback with whatever _selectedData holds, then destroys the popup
		// only in reselect mode. Otherwise the popup stays until removePopup or OnClosePopup is
		// called.
		if (_evSelectedData != null)
		{
			_evSelectedData(_selectedData);
		}

		// reselect
		if (_isReselect)
		{
			removePopup();
		}
	}

	public void OnTapStage(GameObject obj)
	{
		if (!_isSelectEnable)
		{
			return;
		}

		csStoryMapThiefSelectLastItem item = obj.GetComponent<csStoryMapThiefSelectLastItem>();
		if (item != null)
		{
			// 선택.
			if (item.setSelected(true))
			{
				// setSelected returned true, so this is a second tap on the same item and the
				// choice is confirmed. The item's position in _items picks the clip; for example,
				// index 2 plays LastSelect02. The search falls back to 0 if the item is not in
				// _items.
				int idx = 0;
				for (int i = 0; i != _items.Length; ++i)
				{
					if (_items[i].Equals(item))
					{
						idx = i;
						break;
					}
				}

				// Locking taps before the select clip plays keeps a later tap from restarting the
				// animation or changing _selectedData.
				_isSelectEnable = false;
				_selectedData = item.Data;
				_anim.clip = _anim.GetClip("LastSelect" + idx.ToString("D2"));
				_anim.Play();

				_kira.stopAnimation();
				_kira.StartAnimationFadeout();
			}
			else
			{
				// 칸에 키라키라효과.
				_kira.transform.position = item.transform.position;
				// This is a first tap on this item: it is highlighted and the sparkle moves onto
				// it. The blink starts only the first time any item is highlighted.
				if (!_isFirstSelected)
				{
					_kira.StartAnimationBlinkOnly();
					_isFirstSelected = true;
				}

				// 나머지 아이템 셀렉트 취소.
				for (int i = 0; i != _items.Length; ++i)
				{
					// Every other item is unhighlighted, so only one item is selected at a time
					// and a later tap on another item counts as a new first tap.
					if (!_items[i].Equals(item))
					{
						_items[i].setSelected(false);
					}
				}
			}
		}
	}

	#region packet

	private void sendEndScene(string sceMasterId)
	{
		csGameManager GM = C.GM();

		string[] options = new string[]{"sce_master_id", sceMasterId};
		GM.NetMgr.SendPacket(options, csNetManager.Url_Type.STEndScene, gameObject, receiveData);
	}

    private void sendGetStageStatus(string seasonId)
    {
        csGameManager GM = C.GM();
        
        string[] options = new string[]{ "season_id", seasonId };
        GM.NetMgr.SendPacket(options, csNetManager.Url_Type.MyGetSeasonStageState, gameObject, receiveData);
    }
    /// <summary>
    /// Shared reply handler. It returns false on an empty body and true otherwise, including when
    /// the result check fails and nothing is updated.
    /// </summary>
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

		JSONObject jso = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(jso))
		{
			switch (type)
			{
            case csNetManager.Url_Type.STEndScene:
                {
    				csGameManager GM = C.GM();

    				int hp = jsoUtil.jsoIntRead(jso, "res_data", "hp");
    				GM.GameInfo.StatusInfo.HP = hp;

    				string nextAutoRefillTime = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_time");
    				GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = nextAutoRefillTime;
    				string fullRefillTime = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_max_time");
    				GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = fullRefillTime;

    				csGameManager.jsoParsingSenarioDefaultInfo(jso);
    				csGameManager.parsingCoin(jso);

                    // 마지막 타이틀을 선택하지 않고 나간 경우가 있기때문에(나가기 등), 다시 상태를 요청.
                    _strCurrentSeasonId = _forceSelectStageId.Substring(0, 2);
                    // The season id here is the first two characters of the forced stage id, so
                    // this path needs _forceSelectStageId, which the stageId overload of show
                    // sets.
                    sendGetStageStatus(_strCurrentSeasonId);
                    break;
                }
			case csNetManager.Url_Type.MyGetSeasonStageState:
                {
                    // 모든 데이터의 status를 업뎃해준다.
                    Dictionary<string, ThiefStageData>  dicStageData = new Dictionary<string, ThiefStageData>();
                    // Indexes the reply's stage_list by sce_stage_id; Dictionary.Add throws if the
                    // same id appears twice.
                    int cnt = jsoUtil.jsoIntRead(jso, "res_data", "stage_list_cnt");
                    for (int i = 0; i != cnt; ++i)
                    {
                        string stageId     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "sce_stage_id");			// "0212300101"
                        string sceMasterId     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "sce_master_id");			// "021230010100"
                        string stageStatus     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "stage_status");			// "CLEAR"
                        string edType     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "ed_type");						// "BAD"
                        string nextType     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "next_type");					// "NEXT_STORY"
                        int consumed     = jsoUtil.jsoIntRead(jso, "res_data", "stage_list", i, "consumed_coin");						// 1
                        string openStageId     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "open_stage_id");			// "0212300104"
                        string isPurchased     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "is_purchased");				// "N"
                        int playCount     = jsoUtil.jsoIntRead(jso, "res_data", "stage_list", i, "play_count");							// 0
                        string liarResult     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "liar_result");			// "N"
                        string targetId     = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "target_id");					// "03"
                        string progress    = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "progress");					// "C"
                        ThiefStageData    data = new ThiefStageData(stageId, sceMasterId, stageStatus, edType, nextType, consumed, openStageId, isPurchased, playCount, liarResult, targetId, false, progress);
                        dicStageData.Add(stageId, data);
                    }
                    
                    // 여기서는 DB 했던 리스트에 서버에서 돌려준 stage_list를 status를 재연결 (리스트 같아야)
                    _listData = C.GM().StrMgr.SceStage.getThiefStageDataWithStageSameSeason(_strCurrentSeasonId);
                    // Only stages in the local season list are updated. Those missing from the
                    // reply keep their local status, and reply entries with no local match are
                    // dropped.
                    foreach (ThiefStageData data in _listData)
                    {
                        if (dicStageData.ContainsKey(data.StageId) == true)
                        {
                            data.mergeStageStatus(dicStageData[data.StageId]);
                        }
                    }

                    // _listData is now set, so this second startProc fills the items and plays the
                    // show animation.
                    startProc();
				break;
                }
			}
		}
        return true;
	}


	#endregion packet
}
