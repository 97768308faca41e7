/*
 * Keeps a table of the tutorials that can still start, grouped by start type, and runs at most one
 * tutorial at a time. Static entry points reach the instance through the game manager.
 * CheckTutorial picks the first entry that fits the current scene and detail, marks it as loading
 * and starts loading its resources; when loading finishes, the tutorial object is built. When the
 * tutorial ends, the step is reported to the server, and on success the entry leaves the table,
 * its id is appended to a local file, and a FinishTutorial check may start a follow-up.
 * sendMyEndTutorial later posts all saved ids in one request and empties the file on success.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class csTutorialManager : MonoBehaviour
{
	/// <summary>
	/// Static cache for the game manager, filled on first use by GM.
	/// </summary>
	private static csGameManager _gameManager;
    private csStoryResourceLoadManager _resourceLoadmanager;
    private csStoryDataManager _dataManager;
	/// <summary>
	/// Scenario scenes of the running tutorial, set in PrepareTutorial and read once its resources
	/// have loaded.
	/// </summary>
	private List<SceneData> _sceneDataList;
	
    /// <summary>
    /// The running tutorial's entry. It is non-null from a successful CheckTutorial until the
    /// tutorial ends or its scenario turns out empty, and while set it blocks every new check.
    /// </summary>
    private csTutorialMasterInfo _loadingTutorialMasterInfo;
	
	/// <summary> 
	/// チュートリアルが発火する毎にセーブで保持しておき、一気にサーバーに送ってあげる
	/// </summary>
    private csTutorialMasterInfo _clearActionEachTutorialStepInfo;

	// M:チュートリアル完了のコールバック
	private TutorialCallback _tutorialCallback;
	/// <summary>
	/// Receives the matched entry: at start for Continue-flow entries, or after the server accepts
	/// the step report for Stop-flow entries.
	/// </summary>
	public delegate void TutorialCallback(csTutorialMasterInfo info);

	// M: サーバーに完了報告が成功したら呼ぶコールバック
	private SendMyEndTutorialCallbackSuccess _sendMyEndTutorialCallbackSuccess;
	public delegate void SendMyEndTutorialCallbackSuccess(string[] tutorialMasterIds);

	// M: サーバーに完了報告が失敗したら呼ぶコールバック
	private SendMyEndTutorialCallbackError _sendMyEndTutorialCallbackError;
	public delegate void SendMyEndTutorialCallbackError();
	
	/// <summary>
	/// Looks up the shared game-manager instance only while the cache is null, then keeps returning
	/// the cached one.
	/// </summary>
	public static csGameManager GM
	{
		get
		{
            if (_gameManager == null)
            {
				_gameManager = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
            }
			
            return _gameManager;
		}
	}
	
	public csTutorialMasterInfo LoadingTutorialMasterInfo
	{
		get
		{
			return _loadingTutorialMasterInfo;
		}
	}

    public bool isTutorial
    {
        get { return _loadingTutorialMasterInfo != null; }
    }

    public event TutorialCallback evTutorialCallback
    {
        add { _tutorialCallback += value; }
        remove { _tutorialCallback -= value; }
    }

    public event SendMyEndTutorialCallbackSuccess evSendMyEndTutorialCallbackSuccess
    {
        add { _sendMyEndTutorialCallbackSuccess += value; }
        remove { _sendMyEndTutorialCallbackSuccess -= value; }
    }

    public event SendMyEndTutorialCallbackError evSendMyEndTutorialCallbackError
    {
        add { _sendMyEndTutorialCallbackError += value; }
        remove { _sendMyEndTutorialCallbackError -= value; }
    }


	/// <summary>
	/// Rebuilds the start-type table. Until this runs, every check finds no tutorial.
	/// </summary>
	public static void Init(List<csTutorialMasterInfo> list)
	{
		csTutorialManager tutorialManager = GM.TutorialMgr;
        tutorialManager.InitWithList(list);
	}

    public static bool IsTutorial()
    {
        csTutorialManager tutorialManager = GM.TutorialMgr;
        return tutorialManager.isTutorial;
    }

    /// <summary>
    /// Uses the same matching as CheckTutorial but changes no state, so callers can ask whether a
    /// tutorial would start. Returns false when there is no game manager.
    /// </summary>
    public static bool PrepareCheckTutorial(csTutorialMasterInfo.StartType type, string typeDetail)
    {
        if (GM != null)
        {
            csTutorialManager tutorialManager = GM.TutorialMgr;
            return tutorialManager.PrepareCheck(type, typeDetail);
        }
        return false;
    }

    public static bool CheckTutorial(csTutorialMasterInfo.StartType type, string typeDetail)
    {
        return CheckTutorial(type, typeDetail, null);
    }

    /// <summary>
    /// Returns true only when a tutorial was actually started; the callback is kept only in that
    /// case.
    /// </summary>
    public static bool CheckTutorial(csTutorialMasterInfo.StartType type, string typeDetail, TutorialCallback callback)
    {
        if (GM != null)
        {
			csTutorialManager tutorialManager = GM.TutorialMgr;
            return tutorialManager.CheckTutorialWithList(type, typeDetail, callback);
        }
        return false;
    }

	/// <summary>
	/// 対象のタイプがチュートリアルに存在しているか確認する
	/// </summary>
	public static bool HaveTutorialWithType(csTutorialMasterInfo.StartType type)
	{
		if (GM != null)
        {
			csTutorialManager tutorialManager = GM.TutorialMgr;
            return tutorialManager.ContainsType(type);
        }
        return false;
	}

    public static void ClearTutorial(csTutorialMasterInfo info)
    {
        csTutorialManager tutorialManager = GM.TutorialMgr;
        tutorialManager.ClearTutorialWithInfo(info);
    }

    private static bool RemoveTutorialInfo(csTutorialMasterInfo data)
    {
        csTutorialManager tutorialManager = GM.TutorialMgr;
        return tutorialManager.RemoveTutorialInfoWithData(data);
    }

    /// <summary>
    /// Adds the handlers rather than replacing them. They are cleared after the next reply, but
    /// when no ids are saved nothing is sent and the call returns false.
    /// </summary>
    public static bool sendMyEndTutorial(SendMyEndTutorialCallbackSuccess evSuccess, SendMyEndTutorialCallbackError evError)
    {
        csTutorialManager tutorialManager = GM.TutorialMgr;
        tutorialManager._sendMyEndTutorialCallbackSuccess += evSuccess;
        tutorialManager._sendMyEndTutorialCallbackError += evError;
        return tutorialManager.sendSavedMyEndTutorial();
    }

    private static void ErrorTutorial(csTutorialMasterInfo info)
    {
        csTutorialManager tutorialManager = GM.TutorialMgr;
        tutorialManager.ErrorTutorialWithInfo(info);
    }


    /// <summary>
    /// Remaining entries per start type, in master-list order. A type with no entries has no key at
    /// all, never an empty list; RemoveTutorialInfoWithData keeps this rule.
    /// </summary>
    private Dictionary<csTutorialMasterInfo.StartType, List<csTutorialMasterInfo>> _dic = new Dictionary<csTutorialMasterInfo.StartType, List<csTutorialMasterInfo>>();

    private void InitWithList(List<csTutorialMasterInfo> list)
    {
        _dic.Clear();
        // Works on a copy so the caller's list is left unchanged. Entries whose type is outside
        // the values 0 through 38 never enter the table; for example [A(type 2), B(type 0), C(type
        // 2)] becomes {0:[B], 2:[A, C]}.
        List<csTutorialMasterInfo> eliminate = new List<csTutorialMasterInfo>(list);
        for (int i = 0; i < 39; i++)
        {
            csTutorialMasterInfo.StartType type = (csTutorialMasterInfo.StartType)i;
            List<csTutorialMasterInfo> match = eliminate.FindAll(x => x.StartTutorialType == type);
            if (0 < match.Count)
            {
                _dic.Add(type, match);
                eliminate.RemoveAll(x => x.StartTutorialType == type);
            }
        }
    }

    private bool PrepareCheck(csTutorialMasterInfo.StartType type, string typeDetail)
    {
		// A Prefab start whose detail equals csTutorial.kKEY_PREFAB never triggers a tutorial.
		if (type == csTutorialMasterInfo.StartType.Prefab && typeDetail.Equals(csTutorial.kKEY_PREFAB))
		{
			return false;
		}
        if (isTutorial)
        {
            return false;
        }
        if (_dic == null || !_dic.ContainsKey(type))
        {
            return false;
        }
        List<csTutorialMasterInfo> matchTypeList = _dic[type];
        // An empty Scene or TypeDetail works as a wildcard; for example, an entry with Scene ""
        // and TypeDetail "X" matches in any scene when the detail is "X". The first match in list
        // order wins.
        csTutorialMasterInfo match = matchTypeList.Find(x => (string.IsNullOrEmpty(x.Scene) || x.Scene.Equals(Application.loadedLevelName)) && (string.IsNullOrEmpty(x.TypeDetail) || x.TypeDetail.Equals(typeDetail)));

        return match != null;
    }

    /// <summary>
    /// Uses the same guards and matching as PrepareCheck, so keep both in step when changing
    /// either.
    /// </summary>
    private bool CheckTutorialWithList(csTutorialMasterInfo.StartType type, string typeDetail, TutorialCallback callback)
    {
		if (type == csTutorialMasterInfo.StartType.Prefab && typeDetail.Equals(csTutorial.kKEY_PREFAB))
		{
			return false;
		}
        if (isTutorial)
        {
            return false;
        }
        if (_dic == null || !_dic.ContainsKey(type))
        {
            return false;
        }

        List<csTutorialMasterInfo> matchTypeList = _dic[type];
        csTutorialMasterInfo match = matchTypeList.Find(x => (string.IsNullOrEmpty(x.Scene) || x.Scene.Equals(Application.loadedLevelName)) && (string.IsNullOrEmpty(x.TypeDetail) || x.TypeDetail.Equals(typeDetail)));

        if (match != null)
        {
            // Scene上にいるかわからないので、チュートリアルを開始してあくまでもコールバックする感じにする
            _loadingTutorialMasterInfo = match;

            // チュートリアルとローディング演出は半分半分だから、ここでも演出します
            GM.DrawLoading();

            // Drops any earlier callback so that only this call's callback belongs to the new
            // tutorial.
            _tutorialCallback = null;
            if(callback != null)
            {
                _tutorialCallback += callback;
            }

            if (C.IsTutorialDebugLog)
            {
                MyDebug.Log("match.Flow = " + match.Flow);
            }

            // このタイミングでコールバックを返した方が良さそう
            if (match.Flow == csTutorialMasterInfo.FlowType.Continue)
            {
                // Continue-flow entries notify right away so the caller can go on while the
                // tutorial loads; Stop-flow entries wait for the server to confirm the step in
                // receiveData.
                if (_tutorialCallback != null)
                {
                    _tutorialCallback(match);
                }
            }

            // Resource loading is asynchronous; the tutorial object appears later, in
            // evFinishResourcesLoad.
            PrepareTutorial(match);
            return true;
        }
        return false;
    }

    public bool ContainsType(csTutorialMasterInfo.StartType type)
    {
        return _dic != null && _dic.ContainsKey(type);
    }

    /// <summary>
    /// Keeps the entry so receiveData can finish the step when the reply arrives. A second call
    /// before that reply overwrites it.
    /// </summary>
    public void ClearTutorialWithInfo(csTutorialMasterInfo info)
    {
        _clearActionEachTutorialStepInfo = info;

        sendClearActionEachTutorialStep(info.TutorialMasterId);
    }

    /// <summary>
    /// Returns false when the entry is not in the table. It removes the type's key once its list is
    /// empty, so ContainsType turns false for a type with no entries left.
    /// </summary>
    private bool RemoveTutorialInfoWithData(csTutorialMasterInfo data)
    {
        csTutorialMasterInfo.StartType startType = data.StartTutorialType;
        if (_dic.ContainsKey(startType))
        {
            List<csTutorialMasterInfo> matchTypeList = _dic[data.StartTutorialType];
            if (matchTypeList.Remove(data))
            {
                if (matchTypeList.Count == 0)
                {
                    _dic.Remove(startType);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the pending callback so it never fires for this entry; the entry itself stays in the
    /// table.
    /// </summary>
    public void ErrorTutorialWithInfo(csTutorialMasterInfo info)
    {
        _tutorialCallback = null;

        if (C.IsTutorialDebugLog)
        {
            Debug.Log(info.TutorialMasterId + " is Not Found");
        }
    }

    void Awake()
    {
        if (_resourceLoadmanager == null)
        {
            initResourceLoadManager();
        }
    }

    private void initResourceLoadManager()
    {
        if (_dataManager == null) _dataManager = new csStoryDataManager();

        if (_resourceLoadmanager == null)
        {
            // The loader is added as a component on this object, and its finished event leads to
            // evFinishResourcesLoad.
            _resourceLoadmanager = gameObject.AddComponent<csStoryResourceLoadManager>();
            _resourceLoadmanager.Init(_dataManager);
            _resourceLoadmanager.evFinished += evFinishResourcesLoad;
        }
    }

    void Start()
    {
        if (C.IsTutorialDebugLog)
        {
            MyDebug.Log("--- 以下のチュートリアル通知が実装されてないよ ---");
            MyDebug.Log(csTutorialMasterInfo.StartType.Item.ToString());
            MyDebug.Log("--- ーーーーーーーーーーーーーーーーーーーー ---");
        }
    }

    void OnDestroy()
    {
        _dataManager = null;

        // Unsubscribes so the loader no longer calls back into this destroyed manager.
        _resourceLoadmanager.evFinished -= evFinishResourcesLoad;
        _resourceLoadmanager = null;
    }

    /// <summary>
    /// Appends the ids to a colon-separated list in the local file; for example, a file holding
    /// "a:b" plus ids ["c"] gives "a:b:c". An empty array leaves the file untouched.
    /// </summary>
    private void saveEndTutorial(string[] ids)
    {
        if(0 < ids.Length)
        {
            string aimg = string.Join(":", ids);
            string defaultTxt = csFileManager.readFile("tt.ztx");
            if (!string.IsNullOrEmpty(defaultTxt))
            {
                defaultTxt = defaultTxt + ":" + aimg;
            }
            else
            {
                defaultTxt = aimg;
            }
            csFileManager.writeFile("tt.ztx", defaultTxt);
        }
    }

    /// <summary>
    /// Runs only after the server has accepted the batched ids.
    /// </summary>
    private void resetEndTutorial()
    {
        csFileManager.writeFile("tt.ztx", string.Empty);
    }

    private void PrepareTutorial(csTutorialMasterInfo info)
    {
		_loadingTutorialMasterInfo = info;
        if (C.IsTutorialDebugLog)
        {
            MyDebug.Log("match tuto!! type:" + info.StartTutorialType + ",scene:" + info.Scene + ", typeDetail:" + info.TypeDetail);
        }

        List<SceneData> datas = GM.StrMgr.TutorialData.getScenario(info.TutorialMasterId);
        
        List<SceneData.SpriteData> wkSceneData = new List<SceneData.SpriteData>();
        // Gathers the sprite data from all eight lists of every scene into one load request.
        foreach (SceneData sceneData in datas)
        {
            wkSceneData.AddRange(sceneData.bg);
            wkSceneData.AddRange(sceneData.img);
            wkSceneData.AddRange(sceneData.ef_cg);
            wkSceneData.AddRange(sceneData.ef_bg);
            wkSceneData.AddRange(sceneData.heroine);
            wkSceneData.AddRange(sceneData.ef_f);
            wkSceneData.AddRange(sceneData.btn);
            wkSceneData.AddRange(sceneData.particles);
        }

		_sceneDataList = datas;

		// Loaded atlases go under an Atlases object below MainRoot, which is moved under the
		// tutorial object once loading finishes.
		GameObject Atlases = csAssistFunc.GetNewObject( GameObject.FindWithTag("MainRoot") , "Atlases" );
      	_resourceLoadmanager.AtlasTarget = Atlases;
        _resourceLoadmanager.startLoad(wkSceneData, false /* dontReload */, "tuto");
    }

    public void sendBtnEvent(string key)
    {
        GM.sendRegistedEvent(key);
    }
	
    private void evFinishResourcesLoad(string key)
    {
		// Stops the loading display that CheckTutorial started.
		GM.StopLoading();
		
        if (C.IsTutorialDebugLog)
        {
            MyDebug.Log("evFinishResourcesLoad");
        }

		// With an empty scenario no tutorial is shown: the callback and the loading entry are
		// cleared, and the entry stays in the table.
		if (_sceneDataList.Count == 0)
		{
            ErrorTutorial(_loadingTutorialMasterInfo);
            _loadingTutorialMasterInfo = null;
			return;
		}
		
        GameObject mainRoot = GameObject.FindWithTag("MainRoot");
		csTutorial tutorial = csTutorial.GetTutorialWithInfo(mainRoot, this, _dataManager, _sceneDataList);
        // When the tutorial ends, evTutorialEnd reports the step to the server.
        tutorial.evTutorialEnd += evTutorialEnd;
        _resourceLoadmanager.AtlasTarget.transform.parent = tutorial.gameObject.transform;
    }

    private void evTutorialEnd(csTutorial tutorial)
    {
        // 未読み込みで消せとくと次回Resource.Load時に読み込まなくなるため画像がなくなる問題発生
        // この処置だけだとLog出るが, おそらく汎用︎的だから大丈夫
        _dataManager.Unload(null, true);

        // The loading entry is cleared before reporting, so by the time the reply arrives new
        // checks are no longer blocked.
        csTutorialMasterInfo match = _loadingTutorialMasterInfo;
        _loadingTutorialMasterInfo = null;
        ClearTutorial(match);
    }

    /// <summary>
    /// Sends the saved ids as a single colon-joined string. Returns false and sends nothing when
    /// the file is empty.
    /// </summary>
    private bool sendSavedMyEndTutorial()
    {
        string defaultTxt = csFileManager.readFile("tt.ztx");
        if (!string.IsNullOrEmpty(defaultTxt))
        {
            string[] array = new string[2]
            {
                "tutorial_master_ids",
                defaultTxt
            };
            GM.NetMgr.SendPacket(array, csNetManager.Url_Type.MyEndTutorial, gameObject, receiveData, receiveErrorData);
            return true;
        }
        else
        {
            return false;
        }
    }

    private void sendClearActionEachTutorialStep(string tutorialMasterId)
    {
        string[] array = new string[2]
        {
            "tutorial_master_id",
            tutorialMasterId
        };
        // The reply is handled by receiveData under the TutorialClearActionEachTutorialStep type.
        GM.NetMgr.SendPacket(array, csNetManager.Url_Type.TutorialClearActionEachTutorialStep, gameObject, receiveData);
    }

    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // An empty reply counts as a failure: the error callback fires, the handlers are cleared
        // and false is returned.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            if (_sendMyEndTutorialCallbackError != null)
            {
                _sendMyEndTutorialCallbackError();
            }
            _sendMyEndTutorialCallbackSuccess = null;
            _sendMyEndTutorialCallbackError = null;
            return false;
        }

        JSONObject json = new JSONObject(jsonStr);
        // If the result check fails, nothing is applied, but the handlers are still cleared and
        // true is returned.
        if (jsoUtil.jsoResultCheck(json))
        {
            switch (type)
            {
			case csNetManager.Url_Type.MyEndTutorial:
                // The file is emptied first, then the ids are read back from the response and
                // split on colons before the success callback.
                resetEndTutorial();
                string[] ids = jsoUtil.jsoStringRead(json, "res_data", "tutorial_master_ids").Split(':');
                if (_sendMyEndTutorialCallbackSuccess != null)
				{
					_sendMyEndTutorialCallbackSuccess(ids);
				}
				break;
                case csNetManager.Url_Type.TutorialClearActionEachTutorialStep:
                // The step reply carries the refreshed hp and recovery times, which are written
                // into the player status.
                string hp = jsoUtil.jsoStringRead(json, "res_data", "hp");
			    csGameManager.parsingCoin(json);
				string nextHPRecoveryDateTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_time");
				string fullHPRecoveryDateTime = jsoUtil.jsoStringRead(json, "res_data", "ticket_update_max_time");
                GM.GameInfo.StatusInfo.HP = csAssistFunc.ToInt(hp);
				GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = nextHPRecoveryDateTime;
				GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = fullHPRecoveryDateTime;
				if (C.kPROJECT == C.PROJECT.THIEF || C.kPROJECT == C.PROJECT.DETECT || C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
				{
					csGameManager.jsoParsingUserItems(json);
				}

                // Without a stored step entry, the table, the file and the callbacks are left as
                // they are.
                if (_clearActionEachTutorialStepInfo == null)
                {
                    break;
                }
                // The entry is removed first so it can never match again, then its id is saved for
                // the batched report.
                RemoveTutorialInfo(_clearActionEachTutorialStepInfo);

                string[] targetEndTutorialIdArray = new string[]{ _clearActionEachTutorialStepInfo.TutorialMasterId };
                saveEndTutorial(targetEndTutorialIdArray);


                if (_clearActionEachTutorialStepInfo.Flow == csTutorialMasterInfo.FlowType.Stop)
                {
                    if (_tutorialCallback != null)
                    {
                        _tutorialCallback(_clearActionEachTutorialStepInfo);
                    }
                }
                _tutorialCallback = null;


                foreach (string id in targetEndTutorialIdArray)
                {
                    // Follow-up tutorials are keyed on the finished id as detail; finishing id
                    // "10" checks FinishTutorial with detail "10".
                    CheckTutorial(csTutorialMasterInfo.StartType.FinishTutorial, id);
                }

    			_clearActionEachTutorialStepInfo = null;
                break;
            }
        }

        // The handlers are one-shot and are cleared after every non-empty reply, whatever its
        // type.
        _sendMyEndTutorialCallbackSuccess = null;
        _sendMyEndTutorialCallbackError = null;
        return true;
    }

    /// <summary>
    /// On a transport error, the error callback fires once and both handlers are cleared.
    /// </summary>
    private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
    {
        if (_sendMyEndTutorialCallbackError != null)
        {
            _sendMyEndTutorialCallbackError();
        }

        _sendMyEndTutorialCallbackSuccess = null;
        _sendMyEndTutorialCallbackError = null;
        return true;
    }
}
