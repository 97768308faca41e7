/*
 * Pulls a fixed sequence of data tables from the server, one request at a time, and loads each
 * response into its store on GM.StrMgr. Awake picks the table list from the C.kPROJECT value, and
 * Start takes the first name. SwapTestData then sends a TestGetRow request whose response arrives
 * at receiveData. receiveData parses the rows with one of the parse helpers, stores them, and
 * calls NextTablename and SwapTestData again, so each request waits for the previous response.
 * When the list runs out, the component either moves to the LOGIN scene or fires evFinishedUpdate
 * and destroys itself, while Update shows the current table name or a growing row of dots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour so that it can run the delayed scene-change coroutine and refresh the label
/// every frame; one instance walks its list once, from the first name to the last.
/// </summary>
public class csTestDataUpdate : MonoBehaviour{
	/// <summary>
	/// Each constant serves twice: it is the table name sent in the request, and it is the switch
	/// label receiveData uses to pick the parser and store for the response, so both uses rely on
	/// the same string.
	/// </summary>
	const string kTSTRING = "t_string";
	const string kKEYITEM = "t_keyitems";
	const string kCAMERAWORKS = "t_cameraworks";
	const string kBLURWORKS = "t_blurworks";
	const string kFADE = "t_fade";
	const string kCHARINFO = "t_char_info";
	const string kSCENEPOSITION = "t_scene_position";
	const string kEYEOFFSET = "t_eye_offset";
	const string kIMGS = "t_imgs";
	const string kBGS = "t_bgs";
	const string kEFS = "t_efs";
	const string kCOINS = "t_coins";
	const string kITEMS = "t_items";
	const string kPACKAGE = "t_package";
	const string kTUTORIAL_DATA = "t_tutorial_data";
	const string kTUTORIAL_MASTER = "t_tutorial_master";
	const string kBTNS = "t_btns";
	const string kSHADERS = "t_shaders";
	const string kSHADER_VALUES = "t_shader_values";
	const string kSTAFFROLL = "t_staffroll";
	const string kTRANSLATE = "t_translate";

	const string kDOUBTFAIL = "t_doubt_fail_master";
	const string kDOUBTMASTER = "t_doubt_master";
	const string kSCESEASON = "t_sce_season";
	const string kSCEROUTE = "t_sce_route";
	const string kSCESTAGE = "t_sce_stage";
	const string kSCEMASTER = "t_sce_master";
	const string kCHAR_PROFILE = "t_char_profile";
	const string kCHAR_FILE_INFO = "t_char_file_info";
	const string kDETECT = "t_detect";
	const string kBANNER = "t_set_banner";
	const string kSETPOPUP = "t_set_popup";
	const string kSETPOPUPCOINS = "t_set_popup_coins";
	const string kSCESUBATTRIBUTE = "t_sce_sub_attribute";
	const string kMAPMINI = "t_map_minichara";
	const string kCOIN_RELATION = "t_coins_relation";
	const string kNETA = "t_neta";
	const string kMISSION = "t_mission";
	const string kSIDE_MASTER = "t_ss_master";
	const string kMOE_PHONE = "t_moe_phone";
	const string kEMOTION = "t_emotion";
	const string kGACHA_MISSION = "t_gacha_mission";
	const string kSTORY_INTRODUCTION = "t_story_introduction";
	const string kTHIEF_ANOTHER_MASTER = "t_sce_another_master";
	const string kDETECT2_STAGE_MESSAGE = "t_stage_message";
	const string kDETECT2_UNLOCK_ANOTHERSTORY = "t_unlock_as_master";
	const string kDETECT2_STORY_LOADING_IMAGE = "t_story_loading_img";
	const string kSTAGE_STEP = "t_stage_step";
	const string kCATEGORY_POPUP = "t_category_popup";

	public delegate void FinishedUpdate();
	/// <summary>
	/// Raised when the last table has been handled and _isInTestDataUpdateScene is false;
	/// SwapTestData calls it only when it has subscribers.
	/// </summary>
	public FinishedUpdate evFinishedUpdate;

	/// <summary>
	/// Ordered table names; their order is the request order. NextTablename finds the current
	/// position with IndexOf, which returns the first match, so each name is expected to appear
	/// once.
	/// </summary>
	List<string> _updateList;
#region 컴포넌트
	/// <summary>
	/// Name of the table currently being fetched; null means nothing is left, which Update shows as
	/// dots and SwapTestData treats as the finish.
	/// </summary>
	string _tablename;
	csGameManager GM;
	
	/// <summary>
	/// Optional; Update draws nothing when no label is assigned.
	/// </summary>
	[SerializeField]	UILabel _msgLabel;
	/// <summary>
	/// True by default: finishing then moves to the LOGIN scene. When InitSetOtherScene sets it
	/// false, finishing raises evFinishedUpdate and removes this component instead.
	/// </summary>
	[SerializeField]	bool _isInTestDataUpdateScene = true;

	/// <summary>
	/// Grows by 6 per second in Update while no table is active; its whole part is the number of
	/// dots shown.
	/// </summary>
	float _waitTimes;
#endregion
	
#region MonoBehaviour
	void Awake (){
		
		// The project checks are separate ifs, so only the branch that matches C.kPROJECT assigns
		// the list.
		if(C.kPROJECT == C.PROJECT.DETECT){
		_updateList = new List<string>(new string[]{
				kTSTRING, 
				kKEYITEM, 
				kCAMERAWORKS, 
				kFADE, 
				
				kCHARINFO,
				kSCENEPOSITION,
				kEYEOFFSET,
				kIMGS,
				kBGS,
				kEFS,
				kITEMS,
				kTUTORIAL_DATA,
				kTUTORIAL_MASTER,
				kSHADERS,
				kSHADER_VALUES,
				kSCESTAGE,
				kCHAR_FILE_INFO,
				kTRANSLATE,
				kCOINS,
				kBANNER,
				kSTAFFROLL,
				kSCESUBATTRIBUTE,
				kCATEGORY_POPUP
			});
		}

		// This project fetches only the string table plus the stage, master, stage-message, unlock
		// and loading-image tables.
		if(C.kPROJECT == C.PROJECT.DETECT2){
		_updateList = new List<string>(new string[]{
				kTSTRING, 

				kSCESTAGE,
				kSCEMASTER,
				
				kDETECT2_STAGE_MESSAGE,
				kDETECT2_UNLOCK_ANOTHERSTORY,
				kDETECT2_STORY_LOADING_IMAGE
			});
		}

		if(C.kPROJECT == C.PROJECT.SUMATORI){
		_updateList = new List<string>(new string[]{
			kTSTRING, 
			kKEYITEM, 
			kSCEMASTER,
			kSCESTAGE,
			kTRANSLATE,
			kCOINS,
			kBANNER,
			kSCESUBATTRIBUTE,
			kDETECT2_STAGE_MESSAGE,
			kDETECT2_UNLOCK_ANOTHERSTORY,
			kSTAGE_STEP,
			kCATEGORY_POPUP
		});
		}
		if(C.kPROJECT == C.PROJECT.MONEY){
			_updateList = new List<string>(new string[]{
				kTSTRING, 
				kKEYITEM, 
				kCAMERAWORKS, 
				kFADE, 
				
				kCHARINFO,
				kSCENEPOSITION,
				kEYEOFFSET,
				kIMGS,
				kBGS,
				kEFS,
				kCOINS,
				kITEMS,
				kTUTORIAL_DATA,
				kTUTORIAL_MASTER,
				kSHADERS,
				kSHADER_VALUES,
				kBTNS,
				kBLURWORKS,
				kTRANSLATE,
				
				kSCEROUTE,
				kSCESTAGE,
				kSCEMASTER,
				kBANNER,
				kSETPOPUP,
				kSETPOPUPCOINS,
				
				kMAPMINI,
				kCOIN_RELATION
			});
		}
		if(C.kPROJECT == C.PROJECT.THIEF){
			_updateList = new List<string>(new string[]{
				kTSTRING, 
				kKEYITEM, 
				kCAMERAWORKS, 
				kFADE, 
				
				kCHARINFO,
				kSCENEPOSITION,
				kEYEOFFSET,
				kIMGS,
				kBGS,
				kEFS,
				kITEMS,
				kTUTORIAL_DATA,
				kTUTORIAL_MASTER,
				kSHADERS,
				kSHADER_VALUES,
				kBTNS,
				
				kSCESEASON,
				kSCESTAGE,
				kCHAR_PROFILE,
				kTRANSLATE,
				kCOINS,
				kEMOTION,
				kGACHA_MISSION,
			
				kTHIEF_ANOTHER_MASTER
			});
		}
		
		// SwapTestData sends requests through GM.NetMgr, and receiveData writes every parsed table
		// into GM.StrMgr.
		GM = csGameManager.ShareInstance();

		_waitTimes = 0;
	}

	/// <summary>
	/// Start runs after Awake, so a list swapped in by InitStaffRollOnly between the two is the one
	/// used. An empty list leaves _tablename unset, and SwapTestData goes straight to the finish
	/// path.
	/// </summary>
	void Start (){
		if(0 < _updateList.Count){
			_tablename = _updateList[0];
		}
		SwapTestData();
	}

	/// <summary>
	/// SwapTestData reads this flag only when _tablename becomes null, so the call has to come
	/// before the last table is handled.
	/// </summary>
	public void InitSetOtherScene(){
		_isInTestDataUpdateScene = false;
	}
	
	/// <summary>
	/// Replaces the project list with the staff-roll table alone. Awake assigns _updateList and
	/// Start reads its first entry, so the call must come after Awake and before Start.
	/// </summary>
	public void InitStaffRollOnly(){
		_updateList = new List<string>(new string[]{kSTAFFROLL});
	}
#endregion
	
#region init, update

	/// <summary>
	/// While a table is loading, the label reads "update:" plus its name. Once _tablename is null,
	/// it shows a dot count that grows with time; for example, 0.5 s of frames adds 3 to _waitTimes
	/// and the label shows three dots.
	/// </summary>
	void Update (){
		if(_msgLabel != null){
			if(!string.IsNullOrEmpty(_tablename)){
				_msgLabel.text = "update:"+_tablename;
			} else {
				_waitTimes += Time.deltaTime * 6f;
				string t = string.Empty;
				// The int cast truncates, so a _waitTimes of 2.9 still gives two dots.
				for(int i=0; i<(int)_waitTimes; i++){
					t += ".";
				}
				
				_msgLabel.text = t;
			}
		}
	}
#endregion
	
#region housework function
	/// <summary>
	/// Moves _tablename to the entry after its current position, or to null after the last one. For
	/// example, with three names and _tablename at index 2, nextIdx is 3, which is not less than
	/// Count, so _tablename becomes null. A null _tablename stays null.
	/// </summary>
	void NextTablename(){
		if(_tablename != null){
			int nextIdx = _updateList.IndexOf(_tablename) + 1;
			_tablename = (nextIdx >= _updateList.Count)?
				null:
				_updateList[nextIdx];
		}
	}
#endregion
	
#region logic function
	/// <summary>
	/// Either ends the run or requests the current table. receiveData calls it again after each
	/// stored table, which forms the request loop.
	/// </summary>
	void SwapTestData(){
		if(_tablename == null){
			if(_isInTestDataUpdateScene){
				// The coroutine waits 0.6 s before it changes scene.
				StartCoroutine(MoveNextScene());
			} else {
				if(evFinishedUpdate != null){
					evFinishedUpdate();
				}
				// Destroy(this) removes only this component, not its GameObject, and it runs after
				// the finish handlers have been called.
				Destroy(this);
			}
		} else {
			// The request payload is a two-element array: the literal "tablename" followed by the
			// name being fetched.
			string[] names = new string[] {
				"tablename",
				_tablename
			};
			
			// The response is handed to receiveData; no further request goes out until that
			// callback runs.
			GM.NetMgr.SendPacket(names, csNetManager.Url_Type.TestGetRow, gameObject, receiveData);
		}
		
	}

	/// <summary>
	/// Builds a flat map from one column to another. The row count comes from res_data.cnt, and row
	/// i is read under res_data, key, i. When two rows share a key, the first row's value is kept;
	/// for example, keys a, b, a with values 1, 2, 3 give {a:1, b:2}.
	/// </summary>
	Dictionary<string, string> parseSingleDic(string key, JSONObject jso, string columnKey, string column){
		Dictionary<string, string >dic = new Dictionary<string, string>();
		int cnt = jsoUtil.jsoIntRead(jso, "res_data","cnt");
		for(int i=0; i<cnt; i++){
			string cKey = jsoUtil.jsoStringRead(jso, "res_data", key, i, columnKey);
			string cVal = jsoUtil.jsoStringRead(jso, "res_data", key, i, column);
			if(!dic.ContainsKey(cKey)){
				dic.Add(cKey, cVal);
			}
		}
		return dic;
	}
	
	/// <summary>
	/// 특정 key를 기준으로, 키밸류로 반환해준다.
	/// </summary>
	/// <returns>The dic.</returns>
	/// <param name="key">row</param>
	/// <param name="jso">Jso.</param>
	/// <param name="columnKey">Column key.</param>
	/// <param name="columns">Columns.</param>
	Dictionary<string, Dictionary<string, string>> parseDic(string key, JSONObject jso, string columnKey, string[]columns){
		// The result maps each row's columnKey value to that row's full column dictionary; a cnt
		// of 0 returns an empty map.
		Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();
		int cnt = jsoUtil.jsoIntRead(jso, "res_data","cnt");
		for(int i=0; i<cnt; i++){
			Dictionary<string, string> subDic = new Dictionary<string, string>();
			
			// Each listed column is read for the row, and null or empty values become
			// string.Empty, so every row dictionary holds every listed column.
			foreach(string column in columns){
				string cVal = jsoUtil.jsoStringRead(jso, "res_data", key, i, column);
				if(string.IsNullOrEmpty(cVal)){
					cVal = string.Empty;
				}
				subDic.Add(column, cVal);
			}
			
			// columnKey must be one of the listed columns, otherwise subDic[columnKey] throws
			// KeyNotFoundException. A repeated key keeps the first row and drops the later ones.
			if(!dic.ContainsKey((subDic[columnKey]))){
				dic.Add(subDic[columnKey], subDic);
			}
		}
		return dic;
	}

	/// <summary>
	/// Reads rows the same way as parseDic, but first adds an "idx" entry with the row position and
	/// keys each row by that position, so no row is dropped. For example, three rows give keys "0",
	/// "1" and "2". Because "idx" is added before the columns, a columns list containing "idx"
	/// would make Add throw ArgumentException.
	/// </summary>
	Dictionary<string, Dictionary<string, string>> parseDicAutoIdx(string key, JSONObject jso, string columnKey, string[]columns){
		Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();
		int cnt = jsoUtil.jsoIntRead(jso, "res_data","cnt");
		for(int i=0; i<cnt; i++){
			Dictionary<string, string> subDic = new Dictionary<string, string>();
			subDic.Add("idx", i.ToString());
			foreach(string column in columns){
				string cVal = jsoUtil.jsoStringRead(jso, "res_data", key, i, column);
				if(string.IsNullOrEmpty(cVal)){
					cVal = string.Empty;
				}
				subDic.Add(column, cVal);
			}
			
			if(!dic.ContainsKey((i.ToString()))){
				dic.Add(i.ToString(), subDic);
			}
		}
		return dic;
	}
	
	/// <summary>
	/// Groups rows by their columnKey value instead of keeping only the first. Each key maps to a
	/// list of its rows in response order; for example, rows named s1, s1, s2 give s1 with two rows
	/// and s2 with one.
	/// </summary>
	Dictionary<string, List<Dictionary<string, string>>> parseDicList(string key, JSONObject jso, string columnKey, string[]columns){
		Dictionary<string, List<Dictionary<string, string>>> dic = new Dictionary<string, List<Dictionary<string, string>>>();
		int cnt = jsoUtil.jsoIntRead(jso, "res_data","cnt");
		for(int i=0; i<cnt; i++){
			Dictionary<string, string> subDic = new Dictionary<string, string>();
			
			foreach(string column in columns){
				string cVal = jsoUtil.jsoStringRead(jso, "res_data", key, i, column);
				if(string.IsNullOrEmpty(cVal)){
					cVal = string.Empty;
				}
				subDic.Add(column, cVal);
			}
			
			// A key already seen gets the row appended; a new key starts a list that holds this
			// row.
			if(dic.ContainsKey((subDic[columnKey]))){
				dic[subDic[columnKey]].Add(subDic);
			} else {
				List<Dictionary<string, string>> subCDic = new List<Dictionary<string, string>>();
				subCDic.Add(subDic);
				dic.Add(subDic[columnKey], subCDic);
			} 
		}
		return dic;
	}

	/// <summary>
	/// Combines the grouping of parseDicList with the "idx" row position added by parseDicAutoIdx,
	/// so a grouped row still records where it came in the response. The same rule against an "idx"
	/// column applies.
	/// </summary>
	Dictionary<string, List<Dictionary<string, string>>> parseDicListAutoIdx(string key, JSONObject jso, string columnKey, string[]columns){
		Dictionary<string, List<Dictionary<string, string>>> dic = new Dictionary<string, List<Dictionary<string, string>>>();
		int cnt = jsoUtil.jsoIntRead(jso, "res_data","cnt");
		for(int i=0; i<cnt; i++){
			Dictionary<string, string> subDic = new Dictionary<string, string>();
			subDic.Add("idx", i.ToString());
			foreach(string column in columns){
				string cVal = jsoUtil.jsoStringRead(jso, "res_data", key, i, column);
				if(string.IsNullOrEmpty(cVal)){
					cVal = string.Empty;
				}
				subDic.Add(column, cVal);
			}
			
			if(dic.ContainsKey((subDic[columnKey]))){
				dic[subDic[columnKey]].Add(subDic);
			} else {
				List<Dictionary<string, string>> subCDic = new List<Dictionary<string, string>>();
				subCDic.Add(subDic);
				dic.Add(subDic[columnKey], subCDic);
			}
		}
		return dic;
	}

	/// <summary>
	/// Started from SwapTestData when the list is done; after 0.6 s it moves to LOGIN through
	/// MoveSceneNoStack with a new csSceneSwapData.
	/// </summary>
	IEnumerator MoveNextScene(){
		yield return new WaitForSeconds(0.6f);
		
		GM.MoveSceneNoStack(
			csGameManager.SceneState.LOGIN, new csSceneSwapData());
	}
	
#endregion
#region response function

	/// <summary>
	/// Callback for each TestGetRow response. A null or empty body returns false and does not
	/// advance. Otherwise the body is parsed, and only if jsoUtil.jsoResultCheck accepts it are the
	/// rows stored and the loop advanced. If the check fails, the method still returns true but
	/// sends no further request.
	/// </summary>
	bool receiveData(csNetManager.Url_Type type, string jsonStr) {
		if(jsonStr == null || jsonStr.Equals(string.Empty)){
			return false;
		}
		
		JSONObject jso = new JSONObject(jsonStr);
		
		if (jsoUtil.jsoResultCheck(jso)) {
			// _tablename still names the table just requested, because NextTablename runs only
			// after this switch. A name with no matching case stores nothing, and the loop still
			// continues.
			switch(_tablename){
				case kTSTRING:
				{
					string strIdx = "a_strIdx";
					string str = "a_string";
					// String tables are flat maps from a_strIdx to a_string; a repeated index
					// keeps its first string.
					GM.StrMgr.TString.Dic = parseSingleDic("row",jso, strIdx, str);
					break;
				}
				case kKEYITEM:
				{
					string strIdx = "a_strIdx";
					string str = "a_string";
					GM.StrMgr.KeyItems.Dic = parseSingleDic("row",jso, strIdx, str);
					break;
				} 
				case kCAMERAWORKS:
				{
					string key = "key";
					string[] columns = {
						"idx",
						"key",
						"duration",
						"delay",
						"type",
						"ease_type",
						"loop_type",
						"to_pos_x",
						"to_pos_y",
						"to_pos_z",
						"from_pos_x",
						"from_pos_y",
						"from_pos_z",
						"to_rotate_z",
						"from_rotate_z",
						"is_camerashake"
					};
					// Rows are keyed by their key value, and "key" is also listed as a column, so
					// it stays inside each row dictionary.
					GM.StrMgr.Cameraworks.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kBLURWORKS:
				{
					string key = "key";
					string[] columns = {
						"idx",
						"key",
						"duration",
						"delay",
						"type",
						"ease_type",
						"loop_type",
						"to",
						"from",
						"blur_rate",
						"shader_idx"
					};
					GM.StrMgr.BlurWorks.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kFADE:
				{
					string key = "key";
					string[] columns = {
						"idx",
						"key",
						"duration",
						"delay",
						"fade_type",
						"ease_type",
						"offset_x",
						"offset_y",
						"rotate_z",
						"r",
						"g",
						"b",
						"reverse_h",
						"reverse_v",
						"use_alpha",
						"split_h",
						"split_v",
						"dispersion",
						"waves",
						"fill_direction",
						"invert_fill"
					};
					GM.StrMgr.Fade.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kCHARINFO:
				{
					string key = "u_char_no";
					string[] columns = {
						"u_char_no",
						"name",
						"eye_speed",
						"eye_interval",
						"eye_interval_range",
						"mouse_speed",
						"color"
					};
					// These three projects read file_name in place of color; the column list given
					// to parseDic decides which fields each stored row holds.
					if(C.kPROJECT == C.PROJECT.DETECT || C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI){
						string[] detectColumns = {
							"u_char_no",
							"name",
							"eye_speed",
							"eye_interval",
							"eye_interval_range",
							"mouse_speed",
							"file_name"
						};
						columns = detectColumns;
					}
					GM.StrMgr.CharInfo.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kSCENEPOSITION:
				{
					string key = "pos";
					string[] columns = {
						"pos",
						"type",
						"x",
						"y",
						"z",
						"reverse_h"
					};
					GM.StrMgr.ScenePosition.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kEYEOFFSET:
				{
					string key = "img_name";
					string[] columns = {
						"img_name",
						"x",
						"y"
					};
					GM.StrMgr.EyeOffset.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kIMGS:
				{
					// DETECT2 and SUMATORI also read center_img and quality; every other project
					// uses the shorter list.
					if(C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI){
						string key = "name";
						string[] columns = {
							"name",
							"u_char_no",
							"rear_img",
							"center_img",
							"front_img",
							"ani_file",
							"eye",
							"mouth",
							"mouth_frame",
							"animation",
							"img",
							"doubt_fail_face_id",
							"offsetx",
							"offsety",
							"cnt",
							"shader",
							"quality"
						};
						GM.StrMgr.Imgs.Dic = parseDic("row",jso, key, columns);
					} else {
						string key = "name";
						string[] columns = {
							"name",
							"u_char_no",
							"rear_img",
							"front_img",
							"ani_file",
							"eye",
							"mouth",
							"mouth_frame",
							"animation",
							"img",
							"doubt_fail_face_id",
							"offsetx",
							"offsety",
							"cnt",
							"shader"
						};
						GM.StrMgr.Imgs.Dic = parseDic("row",jso, key, columns);
					}
					break;
				}
				case kBGS:
				{
					string key = "name";
					string[] columns = {
						"name",
						"ani_file",
						"animation",
						"img",
						"cnt",
						"width",
						"height",
						"shader",
						"quality"
					};
					GM.StrMgr.Bgs.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kEFS:
				{
					string key = "name";
					string[] columns = {
						"name",
						"ani_file",
						"animation",
						"img",
						"cnt",
						"width",
						"height",
						"u_char_no",
						"shader",
						"quality"
					};
					GM.StrMgr.Efs.Dic = parseDic("row",jso, key, columns);
					break;
				}   
				case kDOUBTFAIL:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"char_no",
						"fail_dialogue",
						"doubt_fail_pose_id"
					};
					GM.StrMgr.DoubtFail.Dic = parseDic("row",jso, key, columns);
					break;
				}   
				case kDOUBTMASTER:
				{
					string key = "doubt_local_id";
					string[] columns = {
						"idx",
						"doubt_local_id",
						"doubt_face_id",
						"kita_pt",
						"doubt_hint"
					};
					GM.StrMgr.DoubtMaster.Dic = parseDic("row",jso, key, columns);
					break;
				}   
				case kCOINS:
				{
					string key = "coin_id";
					string[] columns = {
						"coin_id",
						"name",
						"cnt",
						"usd",
						"price",
						"price_discount",
						"state",
						"contents",
						"a_payment_id",
						"i_payment_id",
						"t_payment_id",
						"n_payment_id",
						"sort",
						"identity",
						"type",
						"view",
						"thumbnail",
						"buying_limits"
					};
					GM.StrMgr.Coin.Dic = parseDic("row",jso, key, columns);
					break;
				}  
				case kITEMS:
				{
					// Only THIEF reads the thumbnail column; the other projects share the
					// remaining columns.
					if(C.kPROJECT == C.PROJECT.THIEF){
						string key = "sale_id";
						string[] columns = {
							"sale_id",
							"item_id",
							"state",
							"kind",
							"category",
							"name",
							"contents",
							"cnt",
							"coin",
							"link_item",
							"sale_startdate",
							"sale_enddate",
							"sort",
							"discount_startdate",
							"discount_enddate",
							"thumbnail",
							"identity"
						};
						GM.StrMgr.Items.Dic = parseDic("row",jso, key, columns);
					} else {
						string key = "sale_id";
						string[] columns = {
							"sale_id",
							"item_id",
							"state",
							"kind",
							"category",
							"name",
							"contents",
							"cnt",
							"coin",
							"link_item",
							"sale_startdate",
							"sale_enddate",
							"sort",
							"discount_startdate",
							"discount_enddate",
							"identity"
						};
						GM.StrMgr.Items.Dic = parseDic("row",jso, key, columns);
					}
					break;
				}
				case kPACKAGE:
				{
					string key = "sale_id";
					string[] columns = {
						"sale_id",
						"item_id",
						"state",
						"kind",
						"category",
						"name",
						"contents",
						"cnt",
						"coin",
						"link_item",
						"sale_startdate",
						"sale_enddate",
						"sort",
						"discount_startdate",
						"discount_enddate",
						"identity"
					};
					GM.StrMgr.Package.Dic = parseDic("row",jso, key, columns);
					break;
				}                         
				case kTUTORIAL_DATA:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"tutorial_master_id",
						"page",
						"content",
						"mouth_frame",
						"sound",
						"vib",
						"u_char_no",
						"u_char_no2",
						"u_img_no",
						"heroine",
						"btn1",
						"btn1_p",
						"ef_f1",
						"ef_f1_p",
						"ef_f2",
						"ef_f2_p",
						"ef_cg1",
						"ef_cg1_p",
						"ef_cg2",
						"ef_cg2_p",
						"img1",
						"img1_p",
						"img2",
						"img2_p",
						"ef_bg1",
						"ef_bg1_p",
						"ef_bg2",
						"ef_bg2_p",
						"bg1",
						"bg1_p",
						"bg2",
						"bg2_p",
						"skip_flag",
						"controller",
						"frame",
						"frame_position",
						"fontsize",
						"priority",
						"alpha",
						"translate"
					};
					GM.StrMgr.TutorialData.Dic = parseDic("row",jso, key, columns);
					
					// After storing, each tutorial row is written to the Unity log as its key
					// followed by all of its values joined with no separator.
					Dictionary<string, Dictionary<string, string>> dic = GM.StrMgr.TutorialData.Dic;
					foreach(string rowkey in dic.Keys){
						Dictionary<string, string> row = dic[rowkey];
						string line = string.Empty;
						foreach(string colkey in row.Keys){	
							line += row[colkey];
						}
						UnityEngine.Debug.Log( rowkey +":" + line );
					}
					break;
				}                
				case kTUTORIAL_MASTER:
				{
					string key = "tutorial_master_id";
					string[] columns = {
						"idx",
						"tutorial_master_id",
						"scene",
						"start_type",
						"type_detail",
						"flow"
					};
					GM.StrMgr.TutorialMaster.Dic = parseDic("row",jso, key, columns);

					// The tutorial master rows are logged the same way as the tutorial data rows.
					Dictionary<string, Dictionary<string, string>> dic = GM.StrMgr.TutorialMaster.Dic;
					foreach(string rowkey in dic.Keys){
						Dictionary<string, string> row = dic[rowkey];
						string line = string.Empty;
						foreach(string colkey in row.Keys){	
							line += row[colkey];
						}
						UnityEngine.Debug.Log( rowkey +":" + line );
					}
					break;
				}
				case kBTNS:
				{
					string key = "name";
					string[] columns = {
						"name",
						"atlas_file",
						"sprite_name",
						"img",
						"title",
						"r",
						"g",
						"b",
						"width",
						"height",
						"event"
					};
					GM.StrMgr.Btns.Dic = parseDic("row",jso, key, columns);
					break;
				}   
				case kSHADERS:
				{
					string key = "name";
					string[] columns = {
						"name",
						"file_name"
					};
					GM.StrMgr.Shaders.Dic = parseDic("row",jso, key, columns);
					break;
				}   
				case kSHADER_VALUES:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"name",
						"type",
						"property",
						"value"
					};
					// Shader values are stored twice from one response: one row per idx in Dic,
					// and grouped by name in ListDic, so that all rows for one shader name can be
					// read together.
					GM.StrMgr.ShaderValues.Dic = parseDic("row",jso, key, columns);
					key = "name";
					GM.StrMgr.ShaderValues.ListDic = parseDicList("row",jso, key, columns);
					break;
				}   
				case kSTAFFROLL:
				{
					string key = "name";
					string[] columns = {
						"start_frame",
						"name",
						"delay",
						"duration",
						"start_pos_x",
						"start_pos_y",
						"vec_x",
						"vec_y",
						"start_scale_x",
						"start_scale_y",
						"end_scale_x",
						"end_scale_y",
						"start_rotation",
						"end_rotation",
						"depth",
						"type",
						"params"
					};
					GM.StrMgr.StaffRoll.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kTRANSLATE:
				{
					string key = "key";
					string[] columns = {
						"idx","key","duration","delay","ease_type","loop_type","to_pos_x","to_pos_y","to_pos_z","from_pos_x","from_pos_y","from_pos_z","to_rotate_z","from_rotate_z","to_scale_x","to_scale_y","from_scale_x","from_scale_y","to_alpha","from_alpha"
					};
					GM.StrMgr.Translate.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kSCESEASON:
				{
					string key = "sce_season_id";
					string[] columns = {
						"sce_season_id",
						"season_title",
						"season_sub_title",
						"thumbnail",
						"view",
						"public"
					};
					// THIEF adds price, ss_list and season_type to each season row.
					if(C.kPROJECT == C.PROJECT.THIEF){
					
					string[] columnsThief = {
						"sce_season_id",
						"season_title",
						"season_sub_title",
						"thumbnail",
						"view",
						"public",
						"price",
						"ss_list",
						"season_type"
					};
					columns = columnsThief;
					}
					GM.StrMgr.SceSeason.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kSCEROUTE:
				{
					string key = "sce_route_id";
					string[] columns = {
						"sce_route_id",
						"route_title",
						"route_sub_title",
						"thumbnail"
					};
					GM.StrMgr.SceRoute.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kSCESTAGE:
				{
					string key = "sce_stage_id";
					string[] columns = {
						"sce_stage_id",
						"stage_title",
						"stage_sub_title",
						"thumbnail"
					};
					
					// Column lists are picked by project through separate ifs; MONEY matches none
					// of them and keeps the four-column default. DETECT2 and SUMATORI read the
					// same columns, which are the DETECT set plus progress_group and is_visible.
					if(C.kPROJECT == C.PROJECT.DETECT){
						string[] detectColumns = {
							"sce_stage_id",
							"stage_title",
							"stage_sub_title",
							"file_no",
							"thumbnail",
							"contents",
							"contents_lock",
							"condition_01",
							"condition_02",
							"difficul_level",
							"owner_u_char_no",
							"body_u_char_no",
							"consumed_hp",
							"sort",
							"page_group",
							"coin_id"
						};
						columns = detectColumns;
					}
					if(C.kPROJECT == C.PROJECT.DETECT2){
						string[] detectColumns = {
							"sce_stage_id",
							"stage_title",
							"stage_sub_title",
							"file_no",
							"thumbnail",
							"contents",
							"contents_lock",
							"condition_01",
							"condition_02",
							"difficul_level",
							"owner_u_char_no",
							"body_u_char_no",
							"consumed_hp",
							"sort",
							"page_group",
							"progress_group",
							"coin_id",
							"is_visible"
						};
						columns = detectColumns;
					}
					if(C.kPROJECT == C.PROJECT.SUMATORI){
						string[] detectColumns = {
							"sce_stage_id",
							"stage_title",
							"stage_sub_title",
							"file_no",
							"thumbnail",
							"contents",
							"contents_lock",
							"condition_01",
							"condition_02",
							"difficul_level",
							"owner_u_char_no",
							"body_u_char_no",
							"consumed_hp",
							"sort",
							"page_group",
							"progress_group",
							"coin_id",
							"is_visible"
						};
						columns = detectColumns;
					}
					if(C.kPROJECT == C.PROJECT.THIEF){
						string[] columnsThief = {
							"sce_stage_id",
							"stage_title",
							"stage_sub_title",
							"thumbnail",
							"sort",
							"page_group",
							"char_no",
							"side_type",
							"ss_date",
							"public"
						};
						columns = columnsThief;
					}
					// Whichever list is left after the project checks is used, and rows are keyed
					// by sce_stage_id.
					GM.StrMgr.SceStage.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kSCEMASTER:
				{
					string key = "sce_master_id";
					string[] columns = {
						"idx",
						"sce_stage_id",
						"sce_master_id",
						"scene_title",
						"scene_sub_title",
						"scene_ed_flag",
						"stage_ed_flag",
						"route_ed_flag",
						"ed_type",
						"consumed_hp",
						"sce_type",
						"doubts_flag",
						"sce_part_type",
						"part_start_flag"
					};
					// Master rows are keyed by sce_master_id, while idx and sce_stage_id stay as
					// plain fields in each row.
					GM.StrMgr.SceMaster.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kCHAR_PROFILE:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"char_no",
						"unlock_stage_id",
						"thumbnail",
						"image",
						"image_name",
						"image_background",
						"name_last",
						"name_first",
						"furigana_last",
						"furigana_first",
						"listname",
						"codename",
						"constellations",
						"blood_type",
						"skill",
						"profile",
						"sort"
					};
					// Profiles are keyed by idx rather than char_no, so rows that share a char_no
					// are not merged.
					GM.StrMgr.CharProfile.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kCHAR_FILE_INFO:
				{
					string key = "key";
					string[] columns = {
						"key",
						"char_no",
						"unlock_stage_id",
						"info_icon",
						"info_file",
						"info_text",
						"sort"
					};
					GM.StrMgr.CharFileInfo.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kDETECT:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"detect_id",
						"char_no",
						"title",
						"content"
					};
					GM.StrMgr.Detect.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kBANNER:
				{
					string key = "banner_id";
					string[] columns = {
						"banner_id",
						"status",
						"banner_path",
						"type",
						"platform",
						"banner_detail",
						"release_date",
						"finish_date",
						"modify_date"
					};
					GM.StrMgr.Banner.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kSCESUBATTRIBUTE:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"sce_stage_id",
						"view_type",
						"view_type_value",
						"title",
						"sub_contents",
						"char_img",
						"char_msg",
						"btn_img",
						"btn_msg",
						"item_type",
						"sale_id"
					};
					GM.StrMgr.SceSubAttribute.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kCATEGORY_POPUP:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"texture_path",
						"texture_btn_path",
						"link"
					};
					GM.StrMgr.CategoryPopup.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kSETPOPUP:
				{
					string key = "popup_id";
					string[] columns = {
						"popup_id",
						"sce_master_id",
						"status",
						"type",
						"title",
						"detail",
						"img_path"
					};
					GM.StrMgr.SetPopup.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kSETPOPUPCOINS:
				{
					string key = "popup_id";
					string[] columns = {
						"popup_id",
						"coin_id",
						"button_name",
						"button_type"
					};
					// Popup coins are stored only in ListDic, grouped by popup_id, so every coin
					// row for a popup is kept.
					GM.StrMgr.SetPopupCoins.ListDic = parseDicList("row",jso, key, columns);
					break;
				} 
				
				case kMAPMINI:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"type",
						"char_img_01",
						"char_img_02",
						"message",
						"font_size",
						"popup_id"
					};
					GM.StrMgr.MapMini.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				
				case kCOIN_RELATION:
				{
					string key = "coin_id";
					string[] columns = {
						"coin_id",
						"other_coin_id"
					};
					// Relations are grouped by coin_id, so one coin can list several other_coin_id
					// rows.
					GM.StrMgr.CoinRelation.ListDic = parseDicList("row",jso, key, columns);
					break;
				}  
				case kNETA:
				{
					string key = "neta_id";
					string[] columns = {
						"neta_id",
						"sce_stage_id",
						"title",
						"img",
						"exam_time",
						"open_condition",
						"success_rate",
						"investigation_cnt"
					};
					GM.StrMgr.Neta.Dic = parseDic("row",jso, key, columns);
					break;
				}  
				case kMISSION:
				{
					string key = "sce_stage_id";
					string[] columns = {
						"sce_stage_id",
						"label",
						"require_item_id",
						"start_content",
						"start_img",
						"end_content",
						"end_img",
						"clear_item"
					};
					// Missions are keyed by sce_stage_id, so at most one mission row per stage is
					// kept.
					GM.StrMgr.Mission.Dic = parseDic("row",jso, key, columns);
					break;
				}                        
				case kSIDE_MASTER:
				{
					string key = "sce_master_id";
					string[] columns = {
						"sce_master_id",
						"type",
						"detail",
						"thumbnail",
						"thumbnail_type",
						"clear_item",
						"lock_message",
						"item_id",
						"part_a",
						"part_b"
					};
					GM.StrMgr.SideMaster.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kMOE_PHONE:
				{
					string key = "idx";
					string[] columns = {
						"idx",
						"talk_type",
						"talk_group",
						"char_no",
						"content_type",
						"content",
						"delay",
						"read_delay"
					};
					GM.StrMgr.MoePhone.Dic = parseDic("row",jso, key, columns);
					break;
				}
				case kEMOTION:
				{
					string key = "org";
					string keyValue = "filename";
					// Emotion is a flat map from org to filename; a repeated org keeps its first
					// filename.
					GM.StrMgr.Emotion.Dic = parseSingleDic("row",jso, key, keyValue);
					break;
				}  
				case kGACHA_MISSION:
				{
					string key = "mission_id";
					string[] columns = {
						"mission_id",
						"title",
						"status",
						"mission_type",
						"mission_detail",
						"reward_cnt",
						"sort"
					};
					GM.StrMgr.GachaMission.Dic = parseDic("row",jso, key, columns);
					break;
				} 
				case kSTORY_INTRODUCTION:
				{
					// This case stores nothing, but the loop still moves past the name.
					break;
				}                         
				case kTHIEF_ANOTHER_MASTER:
				{
					string key = "ss_date";
					string[] columns = {
						"ss_date",
						"stage_title",
						"thumbnail"
					};
					// Rows are keyed by ss_date; a repeated date keeps the first row.
					GM.StrMgr.SceAnotherMaster.Dic = parseDic("row",jso, key, columns);
					break;
				}                         
				case kDETECT2_STAGE_MESSAGE:
				{
					string key = "stage_id";
					string[]columns = {
						"stage_id",
						"char_no",
						"file_first_view_img",
						"file_first_view_msg",
						"end_img",
						"end_msg",
						"end_another_img",
						"end_another_msg",
						"first_msg",
						"second_msg"
					};
					GM.StrMgr.StageMessage.Dic = parseDic("row", jso, key, columns);
					break;
				}
				case kDETECT2_UNLOCK_ANOTHERSTORY:
				{
					//{"sce_master_id":"v1_100","index":"0","unlock_sce_master_id":"v1_101"}
					string key = "sce_master_id";
					string[]columns = {
						"sce_master_id",
						"index",
						"unlock_sce_master_id"
					};
					// Rows that share a sce_master_id are collected into one list, so one master
					// can have several unlock rows.
					GM.StrMgr.UnlockAsMaster.ListDic = parseDicList("row", jso, key, columns);
					break;
				}
				case kSTAGE_STEP:
				{
					string key = "sce_stage_id";
					string[] columns = {
						"sce_stage_id",
						"target_id",
						"type",
						"type_id"
					};
					// Stage steps are stored twice: by row position in Dic, and grouped by
					// sce_stage_id in ListDic. Both forms carry the added idx field.
					GM.StrMgr.StageStep.Dic = parseDicAutoIdx("row", jso, key, columns);
					GM.StrMgr.StageStep.ListDic = parseDicListAutoIdx("row", jso, key, columns);
					break;
				}
				case kDETECT2_STORY_LOADING_IMAGE:
				{
					string key = "index";
					string[] columns = {
						"index",
						"name",
						"isVisible",
						"stageId"
					};
					// Loading images are keyed by their index column.
					GM.StrMgr.StoryLoadingImgParser.Dic = parseDic("row", jso, key, columns);
					break;
				}
			}
		
			/*#2. 다음 테이블로 넘긴다.  */
			NextTablename();
			/*#3. 다시 업데이트를 요청한다.  */
			SwapTestData();
		}
		return true;
	}
#endregion
}
