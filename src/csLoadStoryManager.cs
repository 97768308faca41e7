using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Loads one scenario: asks the server (STGetScenario, TestGetScenario, STGetSiori) with the
/// caller's parameters, fills csStoryDatas with SceneData rows and choices, loads the images the
/// rows name into csStoryDataManager, then sends sendMessageName to the target object.
///
/// Reply (res_data) of /apiScenario/getScenario (and the test and siori variants):
/// {
///   "sce_master_id": "01_01_01_01_01",
///   "stage_title": "", "stage_sub_title": "", "scene_sub_title": "",
///   "stage_end_flag": "N", "scene_end_flag": "N", "route_end_flag": "N",
///   "season_end_flag": "N", "first_bad_end_flag": "N", "end_type": "",      ("Y" = on)
///   "stage_row_cnt": 0, "current_row_cnt": 0,                              (THIEF progress bar)
///   "scene_type": "", "scene_part_type": "", "part_start_flag": "N",        (DETECT/DETECT2/SUMATORI)
///   "group_id": "", "detect_id": "", "suspect_id": "", "decision_id": "",   (DETECT/DETECT2)
///   "stage_clear_cnt": 0,                                                  (SUMATORI)
///   "rows": [ {
///     "idx": 1, "small_id": "1", "page": "P", "action_id": "", "link": "",
///     "content": "text (@n = line break, @first_name@ / @last_name@ = the player's name)",
///     "u_char_no": 0, "u_char_no2": 0, "u_img_no": 0,
///     "frame": 0, "controller": 0,            (number, or the csStory.FrameType / ControllType name)
///     "frame_position": "", "frame_color": "", "fontsize": 40, "mouth_frame": "",
///     "animation": "", "sound": "", "bgm": "", "vib": "N", "cam": "", "delay": "",
///     "priority": "front:target,...", "alpha": "img1,...", "translate": "img1:anim,...",
///     "dof": "", "shader": "", "warp": "N", "netabare": "", "situation": "",
///     "heroine": "", "heroine_p": "", "light": "",
///     "bg1".."bg2", "img1".."img7", "ef_bg1".."ef_bg2", "ef_cg1".."ef_cg4", "ef_f1".."ef_f3",
///     "btn1", "particles1".."particles2": image keys of the master tables ("" = unchanged,
///     "NONE" = hidden), each with "<name>_p": its position number
///   } ],
///   "selects": [ { "local_id": "", "master_id": "", "link": "small id", "text": "", "type": "", "is_correct": "N" } ],
///   "selected": [ { "local_id": "", "link": "" } ],
///   "siori_idx": "", "siori_selection_info": "", "siori_selection_link": "", (a bookmark of the scene)
///   "doubt_end_flag": "N",                                                 (THIEF: the stage's doubt part is passed)
///   "my_coin": 0, "free_coin": 0                                           (the coins left once the scene is paid)
/// }
/// page: "P" play, "Q" end, "S"/"SS" choice, "SD" doubt choice, "SR" route choice, "D" doubt,
/// "DG" doubt result. A choice row shows the "selects" whose local_id is its action_id.
/// </summary>
public class csLoadStoryManager : MonoBehaviour
{
	public delegate void ProcessEvent(string str);
	public event ProcessEvent evProcessName;
	public event ProcessEvent evProcessPersent;
	public event ProcessEvent evProcessMemory;

	private const int kCNT_BG = 2;
	private const int kCNT_IMG = 7;
	private const int kCNT_EF_BG = 2;
	private const int kCNT_EF_CG = 4;
	private const int kCNT_EF_F = 3;
	private const int kCNT_BTN = 1;
	private const int kCNT_PARTICLES = 2;

	private csStoryDataManager _dataManager;
	private csStoryDatas _storyDatas;
	private GameObject _target;
	private string _sendMessageName;
	private bool _isDifferenceLoad;
	private csStoryResourceLoadManager _resourceLoader;

	public void Init(csStoryDataManager dataManager, csStoryDatas storyDatas)
	{
		_dataManager = dataManager;
		_storyDatas = storyDatas;
	}

	/// <summary>
	/// param holds key and value in turn; the reply's rows replace the story data.
	/// </summary>
	public void LoadScenario(string[] param, csNetManager.Url_Type type, GameObject target, string sendMessageName, bool isDifferenceLoad)
	{
		_target = target;
		_sendMessageName = sendMessageName;
		_isDifferenceLoad = isDifferenceLoad;

		sendProcess(evProcessName, "SCENARIO");
		sendProcess(evProcessPersent, "0");
		C.GM().NetMgr.SendPacket(param, type, this.gameObject, this.receiveData);
	}

	/// <summary>
	/// THIEF: the doubt part a scene marked for doubts (t_sce_master doubts_flag) starts its stage with; null for another scene.
	/// </summary>
	public static csDoubtPartKaitouSwapData doubtPartOf(string sceMasterId)
	{
		Dictionary<string, string> master = C.GM().StrMgr.SceMaster.getDic(sceMasterId);
		string doubts;
		if (master == null || !master.TryGetValue(csSceMasterParser.kDOUBTS_FLAG, out doubts) || !doubts.Equals("Y"))
		{
			return null;
		}
		csDoubtPartKaitouSwapData swap = new csDoubtPartKaitouSwapData(csGameManager.SceneState.STORY, 0, 0);
		swap.setData(master[csSceMasterParser.kSCE_STAGE_ID]);
		return swap;
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (string.IsNullOrEmpty(jsonStr))
		{
			return false;
		}
		JSONObject jso = new JSONObject(jsonStr);
		if (!jsoUtil.jsoResultCheck(jso))
		{
			return false;
		}

		JSONObject res = jsoUtil.jsoFind(jso, csConstantCode.RES_DATA);
		csGameManager.parsingCoin(jso);
		// THIEF: a stage marked for doubts starts with its doubt part until the server has its pass.
		csDoubtPartKaitouSwapData doubtPart = C.kPROJECT == C.PROJECT.THIEF && !flag(res, "doubt_end_flag") ? doubtPartOf(str(res, "sce_master_id")) : null;
		if (doubtPart != null)
		{
			C.GM().MoveSceneNoStack(csGameManager.SceneState.DOUBT_PART, doubtPart);
			return true;
		}
		_storyDatas.clearData();
		setHeader(res);
		List<string> usedPos = _storyDatas.ListUsedPosKey;
		usedPos.Clear();

		SceneData.dataManager = _dataManager;
		List<SceneData.SpriteData> sprites = new List<SceneData.SpriteData>();
		List<JSONObject> rows = listOf(res, "rows");
		foreach (JSONObject row in rows)
		{
			SceneData data = makeSceneData(row, usedPos);
			_storyDatas.addData(data);
			collectSprites(data, sprites);
		}
		_storyDatas.getDataList().Sort(delegate(SceneData a, SceneData b) { return a.idx - b.idx; });

		foreach (JSONObject sel in listOf(res, "selects"))
		{
			SelectData select = new SelectData();
			select.localId = str(sel, "local_id");
			select.masterId = str(sel, "master_id");
			select.link = str(sel, "link");
			select.text = str(sel, "text").Replace("@n", "\n");
			select.type = str(sel, "type");
			select.isCorrect = str(sel, "is_correct").Equals("Y");
			_storyDatas.addData(select);
		}
		foreach (JSONObject sel in listOf(res, "selected"))
		{
			SelectedData selected = new SelectedData();
			selected.localId = str(sel, "local_id");
			selected.link = str(sel, "link");
			_storyDatas.addData(selected);
		}

		sendProcess(evProcessName, "RESOURCE");
		sendProcess(evProcessPersent, "50");
		loadResources(sprites);
		return true;
	}

	private void setHeader(JSONObject res)
	{
		string sceMasterId = str(res, "sce_master_id");
		string stageTitle = str(res, "stage_title");
		string stageSubTitle = str(res, "stage_sub_title");
		string sceneSubTitle = str(res, "scene_sub_title");
		bool stageEnd = flag(res, "stage_end_flag");
		bool sceneEnd = flag(res, "scene_end_flag");
		bool routeEnd = flag(res, "route_end_flag");
		bool seasonEnd = flag(res, "season_end_flag");
		bool firstBadEnd = flag(res, "first_bad_end_flag");
		string endType = str(res, "end_type");

		csStoryDatasDetect detect = _storyDatas as csStoryDatasDetect;
		csStoryDatasSumatori sumatori = _storyDatas as csStoryDatasSumatori;
		csStoryDatasMoney money = _storyDatas as csStoryDatasMoney;
		if (detect != null)
		{
			detect.setData(sceMasterId, stageTitle, stageSubTitle, sceneSubTitle, stageEnd, sceneEnd, routeEnd,
				str(res, "scene_type"), str(res, "scene_part_type"), flag(res, "part_start_flag"), endType, firstBadEnd,
				str(res, "group_id"), str(res, "detect_id"), str(res, "suspect_id"), str(res, "decision_id"));
		}
		else if (sumatori != null)
		{
			sumatori.setData(sceMasterId, stageTitle, stageSubTitle, sceneSubTitle, stageEnd, sceneEnd, routeEnd,
				str(res, "scene_type"), str(res, "scene_part_type"), flag(res, "part_start_flag"), endType, firstBadEnd,
				jsoUtil.jsoIntRead(res, "stage_clear_cnt"));
		}
		else if (money != null)
		{
			money.setData(sceMasterId, stageTitle, stageSubTitle, sceneSubTitle, stageEnd, sceneEnd, routeEnd, endType, firstBadEnd, 0, 0, false);
		}
		else
		{
			_storyDatas.setData(sceMasterId, stageTitle, stageSubTitle, sceneSubTitle, stageEnd, sceneEnd, routeEnd, seasonEnd, endType, firstBadEnd);
		}

		// A bookmark of this scene: reading starts at its row.
		SioriData siori = _storyDatas.getSioriData<SioriData>();
		if (siori != null)
		{
			siori.setSioriData(str(res, "siori_idx"), str(res, "siori_selection_info"), str(res, "siori_selection_link"));
		}

		csStoryDatasThief thief = _storyDatas as csStoryDatasThief;
		if (thief != null)
		{
			thief.SetProgressRowCount(jsoUtil.jsoIntRead(res, "stage_row_cnt"), jsoUtil.jsoIntRead(res, "current_row_cnt"));
		}
	}

	private SceneData makeSceneData(JSONObject row, List<string> usedPos)
	{
		SceneData data = new SceneData();
		data.setData(
			jsoUtil.jsoIntRead(row, "idx"), str(row, "small_id"), str(row, "page"), str(row, "action_id"), str(row, "link"),
			str(row, "content").Replace("@n", "\n"), str(row, "mouth_frame"),
			str(row, "animation"), str(row, "sound"), str(row, "bgm"), flag(row, "vib"),
			jsoUtil.jsoIntRead(row, "u_char_no"), jsoUtil.jsoIntRead(row, "u_char_no2"), jsoUtil.jsoIntRead(row, "u_img_no"),
			enumValue(typeof(csStory.FrameType), str(row, "frame")),
			str(row, "frame_position"),
			enumValue(typeof(csStory.ControllType), str(row, "controller")),
			str(row, "cam"), jsoUtil.jsoIntRead(row, "fontsize"), str(row, "priority"), str(row, "alpha"),
			str(row, "translate"), str(row, "dof"), str(row, "shader"),
			str(row, "delay"), str(row, "frame_color"), str(row, "warp"), str(row, "netabare"), str(row, "situation"));
		data.sce_master_id = _storyDatas.SceneMasterId;

		string heroine = str(row, "heroine");
		if (!string.IsNullOrEmpty(heroine))
		{
			data.heroine[0] = new SceneData.SpriteData();
			data.heroine[0].Init(heroine, str(row, "heroine_p"));
		}
		data.light.Init(str(row, "light"));

		string[] names;
		string[] pos;
		readSprites(row, "bg", kCNT_BG, out names, out pos);
		setSceneData(names, pos, ref data.bg, SceneData.SpriteData.SpriteType.BG, kCNT_BG);
		checkUsedPosition(names, pos, usedPos);

		readSprites(row, "img", kCNT_IMG, out names, out pos);
		setSceneDataImg(names, pos, ref data.img, kCNT_IMG);
		checkUsedPosition(names, pos, usedPos);

		readSprites(row, "ef_bg", kCNT_EF_BG, out names, out pos);
		setSceneData(names, pos, ref data.ef_bg, SceneData.SpriteData.SpriteType.EFFECT_BG, kCNT_EF_BG);
		checkUsedPosition(names, pos, usedPos);

		readSprites(row, "ef_cg", kCNT_EF_CG, out names, out pos);
		setSceneData(names, pos, ref data.ef_cg, SceneData.SpriteData.SpriteType.EFFECT_CG, kCNT_EF_CG);
		checkUsedPosition(names, pos, usedPos);

		readSprites(row, "ef_f", kCNT_EF_F, out names, out pos);
		setSceneData(names, pos, ref data.ef_f, SceneData.SpriteData.SpriteType.EFFECT_F, kCNT_EF_F);
		checkUsedPosition(names, pos, usedPos);

		readSprites(row, "btn", kCNT_BTN, out names, out pos);
		setSceneData(names, pos, ref data.btn, SceneData.SpriteData.SpriteType.BTN, kCNT_BTN);
		checkUsedPosition(names, pos, usedPos);

		readSprites(row, "particles", kCNT_PARTICLES, out names, out pos);
		setSceneData(names, pos, ref data.particles, SceneData.SpriteData.SpriteType.PARTICLES, kCNT_PARTICLES);

		return data;
	}

	private static void readSprites(JSONObject row, string column, int count, out string[] names, out string[] pos)
	{
		names = new string[count];
		pos = new string[count];
		for (int i = 0; i < count; i++)
		{
			names[i] = str(row, column + (i + 1));
			pos[i] = str(row, column + (i + 1) + "_p");
		}
	}

	private static void collectSprites(SceneData data, List<SceneData.SpriteData> list)
	{
		List<SceneData.SpriteData[]> all = new List<SceneData.SpriteData[]>()
		{
			data.bg, data.img, data.ef_bg, data.ef_cg, data.ef_f, data.btn, data.particles, data.heroine,
		};
		foreach (SceneData.SpriteData[] sprites in all)
		{
			foreach (SceneData.SpriteData sprite in sprites)
			{
				if (sprite != null && !sprite.IsNullOrEmpty() && !sprite.isNone() && !list.Contains(sprite))
				{
					list.Add(sprite);
				}
			}
		}
	}

	private void loadResources(List<SceneData.SpriteData> sprites)
	{
		if (_resourceLoader == null)
		{
			_resourceLoader = this.gameObject.AddComponent<csStoryResourceLoadManager>();
			_resourceLoader.evFinished += this.evFinishedResources;
			_resourceLoader.evProgress += this.evProgressResources;
		}
		_resourceLoader.Init(_dataManager);
		if (_isDifferenceLoad)
		{
			_resourceLoader.startLoad(sprites, true, _storyDatas.SceneMasterId);
		}
		else
		{
			_resourceLoader.startLoadFromStory(sprites, _storyDatas.SceneMasterId);
		}
	}

	private void evProgressResources(int percent)
	{
		// The image part is the second half of the load.
		sendProcess(evProcessPersent, (50 + percent / 2).ToString());
	}

	private void evFinishedResources(string key)
	{
		sendProcess(evProcessPersent, "100");
		sendProcess(evProcessMemory, (GC.GetTotalMemory(false) / 1024).ToString() + "KB");
		if (_target != null && !string.IsNullOrEmpty(_sendMessageName))
		{
			_target.SendMessage(_sendMessageName);
		}
	}

	private static void sendProcess(ProcessEvent ev, string str)
	{
		if (ev != null)
		{
			ev(str);
		}
	}

	//---------------------------------
	// 行データの作成（チュートリアルと共通）
	//---------------------------------
	/// <summary>
	/// Fills the first count slots from image keys and positions; an empty key leaves the slot
	/// null (the row keeps what is shown).
	/// </summary>
	public static void setSceneData(string[] sprites, string[] spriteParams, ref SceneData.SpriteData[] target, SceneData.SpriteData.SpriteType type, int count)
	{
		for (int i = 0; i < count && i < target.Length && i < sprites.Length; i++)
		{
			if (string.IsNullOrEmpty(sprites[i]))
			{
				target[i] = null;
				continue;
			}
			SceneData.SpriteData data = new SceneData.SpriteData();
			data.Init(sprites[i], type, spriteParams[i]);
			target[i] = data;
		}
	}

	/// <summary>
	/// Character images (looked up in the image table).
	/// </summary>
	public static void setSceneDataImg(string[] sprites, string[] spriteParams, ref SceneData.SpriteData[] target, int count)
	{
		for (int i = 0; i < count && i < target.Length && i < sprites.Length; i++)
		{
			if (string.IsNullOrEmpty(sprites[i]))
			{
				target[i] = null;
				continue;
			}
			SceneData.SpriteData data = new SceneData.SpriteData();
			data.Init(sprites[i], spriteParams[i]);
			target[i] = data;
		}
	}

	/// <summary>
	/// Adds the position numbers the images use (an image without one stands at "C").
	/// </summary>
	public static void checkUsedPosition(string[] sprites, string[] spriteParams, List<string> listUsedPos)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			if (string.IsNullOrEmpty(sprites[i]) || sprites[i].Equals("NONE"))
			{
				continue;
			}
			string pos = (spriteParams != null && i < spriteParams.Length) ? spriteParams[i] : null;
			if (string.IsNullOrEmpty(pos))
			{
				pos = "C";
			}
			pos = pos.Split('(')[0];
			if (!listUsedPos.Contains(pos))
			{
				listUsedPos.Add(pos);
			}
		}
	}

	//---------------------------------
	// JSON
	//---------------------------------
	private static string str(JSONObject jso, string key)
	{
		return jsoUtil.jsoStringRead(jso, key);
	}

	private static bool flag(JSONObject jso, string key)
	{
		string value = str(jso, key);
		return value.Equals("Y") || value.Equals("1") || value.Equals("true");
	}

	private static List<JSONObject> listOf(JSONObject jso, string key)
	{
		JSONObject node = jsoUtil.jsoFind(jso, key);
		if (node == null || node.list == null)
		{
			return new List<JSONObject>();
		}
		return node.list;
	}

	/// <summary>
	/// A number, or the name of a value of the enum.
	/// </summary>
	private static int enumValue(Type enumType, string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return 0;
		}
		int number;
		if (int.TryParse(value, out number))
		{
			return number;
		}
		try
		{
			return (int)Enum.Parse(enumType, value, true);
		}
		catch (ArgumentException)
		{
			return 0;
		}
	}
}
