/*
 * Loads a story scenario from the server and then hands the loaded data on to the next scene.
 * Awake picks a project-specific csStoryDatas and forwards the loading manager's three progress
 * events to the loading page. It then gives the manager the shared csStoryDataManager and the
 * story datas, and copies the request settings out of the incoming swap data. Start defers Init by
 * one frame; Init chooses a load call by project and then by story type, passing this gameObject
 * and the method name CompleteLoad. CompleteLoad fades out, shows an error popup leading to
 * evError if no scene data was loaded, and otherwise builds a csStorySwapData and changes scene.
 * The static helpers build the alternating key/value string arrays that each request sends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオ読み込み用のシーン.
/// </summary>
public class csLoadStory : csSceneBase
{
    /// <summary>
    /// Only the value 1, MoneyReadyPage, is tested: Awake compares it with the swap data's raw
    /// SceneInitType to decide whether to load the ReadyStoryPage prefab.
    /// </summary>
    private enum InitType
    {
        None  = 0x00,         // Prefabのみ
        MoneyReadyPage,       // 準備画面のPrefabのみ
    }

    /// <summary>
    /// ストーリーのタイプ.
    /// </summary>
    private StoryType _storyType = StoryType.MAINSTORY;

    /// <summary>
    /// スタミナかドリンクを使用しているか.
    /// </summary>
    private bool _isUsedHPTicket = false;

    /// <summary>
    /// 消費ＨＰ.
    /// </summary>
    private int _usedHp = 0;

    /// <summary>
    /// 第1章から始めるかどうか.
    /// </summary>
    private bool _isHead = false;

    /// <summary>
    /// ローディング管理.
    /// </summary>
    [SerializeField]
    private csLoadStoryManager _loadStoryManager = null;

    /// <summary>
    /// シナリオデータ.
    /// </summary>
    private csStoryDatas _storyDatas = null;

    /// <summary>
    /// スワップデータ.
    /// </summary>
    private csLoadStorySwapData _swapData = null;

    /// <summary>
    /// 読込画面.
    /// </summary>
    private csLoadStoryPage _loadStoryPage = null;

    /// <summary>
    /// ActionID.
    /// </summary>
    private string _sceMasterId = string.Empty;

    /// <summary>
    /// しおりナンバー.
    /// </summary>
    private string _sioriNo = string.Empty;

    /// <summary>
    /// データ管理クラス.
    /// </summary>
    private csStoryDataManager _dataManager = new csStoryDataManager();

    /// <summary>
    /// 他ストーリーから今回のストーリーへ来たかどうか.
    /// </summary>
    private bool _isFromStoryMap = false;


    /// <summary>
    /// Awake.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // The concrete csStoryDatas depends only on the build's project. DETECT and DETECT2 share
        // csStoryDatasDetect, and any project without its own case, MONEY included, gets
        // csStoryDatasMoney. This runs before the GM check, so _storyDatas is set even when Awake
        // returns early below.
        switch (C.kPROJECT)
        {
            case C.PROJECT.THIEF:
                {
                    _storyDatas = (csStoryDatas)new csStoryDatasThief();
                }
                break;

            case C.PROJECT.DETECT:
                {
                    _storyDatas = (csStoryDatas)new csStoryDatasDetect();
                }
                break;

            case C.PROJECT.DETECT2:
                {
                    _storyDatas = (csStoryDatas)new csStoryDatasDetect();
                }
                break;

            case C.PROJECT.SUMATORI:
                {
                    _storyDatas = (csStoryDatas)new csStoryDatasSumatori();
                }
                break;

            default:
                {
                    _storyDatas = (csStoryDatas)new csStoryDatasMoney();
                }
                break;
        }

        // Without a game manager Awake stops here: no progress handlers are added, the loading
        // manager gets no datas, and the swap-data fields keep their defaults, for example
        // _storyType stays MAINSTORY.
        if (GM == null)
        {
            return;
        }

        // If ObjectPage is null, _loadStoryPage stays null and the three progress handlers
        // silently drop every update.
        if (ObjectPage != null)
        {
            this._loadStoryPage = ObjectPage.GetComponent<csLoadStoryPage>();
        }

        // イベントの設定
        this._loadStoryManager.evProcessName += this.evProcName;
        // The same three handlers are removed in OnDestroy; each forwards the manager's progress
        // string unchanged to the loading page.
        this._loadStoryManager.evProcessPersent += this.evProcPer;
        this._loadStoryManager.evProcessMemory += this.evProcMem;

        // ローディング管理に初期値を設定
        this._loadStoryManager.Init(this._dataManager, this._storyDatas);

        // スワップデータの取得.
        this._swapData = GM.CheckSwapData<csLoadStorySwapData>();

        // スワップデータが存在した場合は取得内容を保管.
        if (this._swapData != null)
        {
            // スワップデータの設定
            _storyType  = (StoryType)this._swapData.SceneInitType;
            // SceneInitType was cast to StoryType on the line above. The values copied here feed
            // the request parameters in Init and the csStorySwapData built in CompleteMoveNext.
            _sceMasterId = this._swapData.SceMasterId;
            _sioriNo = this._swapData.SioriNo;
            _isUsedHPTicket = this._swapData.IsUsedHPTicket;
            _usedHp = this._swapData.UsedHp;
            // _isHead goes out as the retry parameter, Y when true, in the THIEF main-story,
            // DETECT, DETECT2 and SUMATORI requests; MONEY and test requests do not send it.
            _isHead = this._swapData.IsHead;
            // Outside SUMATORI, this flag reaches the next scene through setFromStorySceneData
            // only for the SIDESTORY, MAINSTORY, MAINSTORY_RETRY, SUBSTORY and REMIND cases.
            _isFromStoryMap = this._swapData.IsFromStoryMap;
            csReadyStoryMoneyPage pageReady;

            switch (this._storyType)
            {
                //------------
                // メインストーリー.
                case StoryType.MAINSTORY:
                //------------
                // サブストーリー.
                case StoryType.SUBSTORY:
                //------------
                // リマインドストーリー.
                case StoryType.REMIND:
                //------------
                // テスト.
                case StoryType.TESTSTORY:
                //------------
                // ぼんやり2人シナリオ(盗検)
                case StoryType.BlurStory:
                //------------
                // ぼんやり2人シナリオ(商金)
                case StoryType.BlurStory2:
                //------------
                // サイドストーリー.
                case StoryType.SIDESTORY:
                //------------
                // 特殊シナリオ.
                case StoryType.SIDE_BETWEEN_MAIN:

                    break;
            }

            // A SceneInitType of 1, equal to InitType.MoneyReadyPage, together with non-null
            // MoneyReadySwapData makes Awake load the ReadyStory/ReadyStoryPage prefab under the
            // main root and initialise it from that data. Any other value, or missing data, loads
            // no extra page.
            if (this._swapData.SceneInitType == (int)InitType.MoneyReadyPage)
            {
                if (this._swapData.MoneyReadySwapData != null)
                {
                    pageReady = csAssistFunc.LoadTargetProjectPrefab<csReadyStoryMoneyPage>(C.MAINROOT(), "ReadyStory", "ReadyStoryPage");
                    pageReady.Init(this._swapData.MoneyReadySwapData);
                }
            }
        }
    }


    /// <summary>
    /// 開始.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // The request is not sent from Start itself; InitDelay waits one frame and then calls
        // Init.
        StartCoroutine(this.InitDelay());

        // The display event, this class's type name together with "open", is only sent when a
        // csAdjustManager singleton instance exists.
        csAdjustManager adjust = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();

        if (adjust != null)
        {
            adjust.addEventAtDisplayName(this.GetType().ToString(), "open");
        }
    }


    /// <summary>
    /// 消える時.
    /// </summary>
    private void OnDestroy()
    {
        // イベントの削除
        this._loadStoryManager.evProcessName -= this.evProcName;
        // These remove the handlers added in Awake. If Awake returned early they were never added,
        // and removing a handler that is not subscribed has no effect in C#.
        this._loadStoryManager.evProcessPersent -= this.evProcPer;
        this._loadStoryManager.evProcessMemory -= this.evProcMem;

        // シナリオデータの削除
        this._storyDatas = null;

        this._dataManager = null;
    }


    /// <summary>
    /// 初期化ディレイ.
    /// </summary>
    private IEnumerator InitDelay()
    {
        // フレーム待ち
        yield return (null);

        // 初期化
        Init();
    } 


    /// <summary>
    /// シナリオを読み込み.
    /// </summary>
    public void Init()
    {
        // The request is chosen first by project and then by _storyType. Every branch sends
        // isCheckImage true and isDifferenceLoad false. A story type without a case for the
        // current project only logs NO STORYTYPE, so no request is started from here.
        switch (C.kPROJECT)
        {
            case C.PROJECT.DETECT:
                {
                    switch (this._storyType)
                    {
                        //------------
                        // メインストーリー.
                        case StoryType.MAINSTORY:
                            // DETECT main stories send _sceMasterId as stage_id and _isHead as
                            // retry.
                            loadMainStoryDetect(this._loadStoryManager, gameObject, "CompleteLoad", true, false, _sceMasterId, this._isHead);
                            break;

                        //------------
                        // テスト.
                        case StoryType.TESTSTORY:
                            {
                                // Test stories send stage_no from _sceMasterId with doubts and
                                // retry fixed at N, all to the TestGetScenario URL type. For
                                // example, an id of 12 gives
                                // {"stage_no","12","doubts","N","retry","N"}.
                                string[] param = new string[] 
                                {
                                    "stage_no", _sceMasterId,
                                    "doubts", "N",
                                    "retry", "N"
                                };

                                loadTestStory(this._loadStoryManager, param, gameObject, "CompleteLoad");
                            }
                            break;

                        default:
                            Debug.Log("NO STORYTYPE");
                            break;
                    }
                }
                break;

            case C.PROJECT.DETECT2:
                {
                    switch (this._storyType)
                    {
                        //------------
                        // メインストーリー.
                        case StoryType.MAINSTORY:
                            // DETECT2 uses loadMainStoryDetectSec, which builds its parameters
                            // through the same getLoadstoryParamDetect as DETECT, so the two
                            // projects send identical requests.
                            loadMainStoryDetectSec(this._loadStoryManager, gameObject, "CompleteLoad", true, false, _sceMasterId, this._isHead);
                            break;

                        //------------
                        // テスト.
                        case StoryType.TESTSTORY:
                            {
                                string[] param = new string[] 
                                {
                                    "stage_no", _sceMasterId,
                                    "doubts", "N",
                                    "retry", "N"
                                };

                                loadTestStory(this._loadStoryManager, param, gameObject, "CompleteLoad");
                            }
                            break;

                        default:
                            Debug.Log("NO STORYTYPE");
                            break;
                    }
                }
                break;


            case C.PROJECT.SUMATORI:
                {
                    // For SUMATORI, SIDESTORY and SIDE_BETWEEN_MAIN fall through to the main-story
                    // call. All three therefore send the same stage_id and retry parameters.
                    switch (this._storyType)
                    {
                        //------------
                        // サイドストーリー.
                        case StoryType.SIDESTORY:
                        //------------
                        // 特殊シナリオ.
                        case StoryType.SIDE_BETWEEN_MAIN:
                        //------------
                        // メインストーリー.
                        case StoryType.MAINSTORY:
                            loadMainStorySumatori(this._loadStoryManager, gameObject, "CompleteLoad", true, false, _sceMasterId, this._isHead);
                            break;

                        //------------
                        // テスト.
                        case StoryType.TESTSTORY:
                            {
                                string[] param = new string[]
                                {
                                    "stage_no", _sceMasterId,
                                    "doubts", "N",
                                    "retry", "N"
                                };
                                loadTestStory(this._loadStoryManager, param, gameObject, "CompleteLoad");
                            }
                            break;
                        default:
                            Debug.Log("NO STORYTYPE");
                            break;
                    }
                }
                break;

            case C.PROJECT.MONEY:
                {
                    switch (this._storyType)
                    {
                        //------------
                        // メインストーリー.
                        case StoryType.MAINSTORY:
                            // MONEY sends the id under sce_master_id and takes no isHead argument,
                            // so a retry flag is never sent for this project.
                            loadMainStoryMoney(this._loadStoryManager, gameObject, "CompleteLoad", true, false, _sceMasterId);
                            break;

                        //============
                        // テスト.
                        case StoryType.TESTSTORY:
                            {
                                string[] param = new string[] 
                                {
                                    "stage_no", _sceMasterId,
                                    "doubts", "N",
                                    "retry", "N"
                                };

                                loadTestStory(this._loadStoryManager, param, gameObject, "CompleteLoad");
                            }
                            break;

                        default:
                            Debug.Log("NO STORYTYPE");
                            break;
                    }
                }
                break;

            case C.PROJECT.THIEF:
                {
                    switch (this._storyType)
                    {
                        //------------
                        // サイドストーリー.
                        case StoryType.SIDESTORY:

                            // THIEF side stories send _sceMasterId as stage_id with retry always N
                            // (see loadSideStoryThief).
                            loadSideStoryThief(this._loadStoryManager, gameObject, "CompleteLoad", true, false, _sceMasterId);
                            break;

                        //------------
                        // メインストーリー.
                        case StoryType.MAINSTORY:

                            // THIEF main stories pass _isHead, so retry is Y exactly when _isHead
                            // is true.
                            loadMainStoryThief(this._loadStoryManager, gameObject, "CompleteLoad", true, false, _sceMasterId, this._isHead);
                            break;

                        //------------
                        // テスト.
                        case StoryType.TESTSTORY:
                            {
                                string[] param = new string[] 
                                {
                                    "stage_no", _sceMasterId,
                                    "doubts", "N",
                                    "retry", "N"
                                };

                                loadTestStory(this._loadStoryManager, param, gameObject, "CompleteLoad");
                            }
                            break;

                        default:
                            Debug.Log("NO STORYTYPE");
                            break;
                    }
                }
                break;
        }
    }


    /// <summary>
    /// プロセスメモリを更新.
    /// </summary>
    private void evProcMem(string mem)
    {
        // Each progress handler does nothing when Awake found no csLoadStoryPage on ObjectPage.
        if(this._loadStoryPage != null)
        {
            this._loadStoryPage.UpdateProcMem(mem);
        }
    }


    /// <summary>
    /// プロセスパーセントを更新.
    /// </summary>
    private void evProcPer(string per)
    {
        if (this._loadStoryPage != null)
        {
            this._loadStoryPage.UpdateProcPer(per);
        }
    }


    /// <summary>
    /// プロセス名を更新.
    /// </summary>
    private void evProcName(string name)
    {
        if (this._loadStoryPage != null)
        {
            this._loadStoryPage.UpdateProcName(name);
        }
    }


    /// <summary>
    /// エラー.
    /// </summary>
    private void evError()
    {
        // ローディングの破壊
        if (this._loadStoryManager != null)
        {
            // Destroys the loading manager's whole GameObject, not just the component, before
            // leaving the scene.
            UnityEngine.Object.Destroy(this._loadStoryManager.gameObject);
        }

        // シナリオデータ参照の削除
        if (this._storyDatas != null)
        {
            this._storyDatas = null;
        }

        // After an error, DETECT2 and SUMATORI return to the title scene; every other project goes
        // back to the previous scene.
        switch (C.kPROJECT)
        {
            case C.PROJECT.DETECT2:
                {
                    GM.MoveSceneTitle();
                }
                break;

            case C.PROJECT.SUMATORI:
                {
                    GM.MoveSceneTitle();
                }
                break;

            default:
                {
                    GM.MovePrevScene();
                }
                break;
        }
    }


    /// <summary>
    /// ポップアップ表示後のエラー.
    /// </summary>
    private void evErrorPop(string key)
    {
        // The key from the popup is ignored: both the OK and the back action of the error popup
        // end in the same evError path.
        this.evError();
    }


    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static void loadStory(csLoadStoryManager loadManager, string[] param, GameObject target, string messageFunc)
    {
        // Sends the caller's parameter array unchanged to the STGetScenario URL type, with
        // isDifferenceLoad fixed at false.
        loadManager.LoadScenario(param, csNetManager.Url_Type.STGetScenario, target, messageFunc, false);
    }


    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static void loadTestStory(csLoadStoryManager loadManager, string[] param, GameObject target, string messageFunc)
    {
        // This overload takes a ready-made parameter array. The four-argument loadTestStory below
        // builds {stage_no, id, doubts N, retry N} and then calls this one.
        loadManager.LoadScenario(param, csNetManager.Url_Type.TestGetScenario, target, messageFunc, false);
    }


    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static string[] getLoadstoryParamThief(bool isCheckImage, string stageId, bool isHead)
    {
        // The array alternates key and value, and flags become Y or N strings. For example,
        // isCheckImage true, stageId "5" and isHead false give
        // {"is_check_imgs","Y","stage_id","5","retry","N"}.
        string[] param = new string[] 
        {
            "is_check_imgs",     ((isCheckImage == true) ? "Y" : "N"),
            "stage_id",          stageId,
            "retry",             ((isHead) ? "Y" : "N"),
        };
        return param;
    }

    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static string[] getLoadSideStoryParamThief(bool isCheckImage, string sceId)
    {


        // Same layout as the THIEF main-story parameters, but without the retry pair.
        string[] param = new string[] 
        {
            "is_check_imgs",     ((isCheckImage == true) ? "Y" : "N"),
            "stage_id",          sceId,
        };
        return param;
    }
    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static string[] getLoadstoryParamMoney(bool isCheckImage, string sceneId)
    {
        csStorySaveManager _saveManager = csStorySaveManager.createSaveManager();
        // MONEY uses the key sce_master_id rather than stage_id and has no retry pair.
        string[] param = new string[] 
        {
            "is_check_imgs",     ((isCheckImage == true) ? "Y" : "N"),
            "sce_master_id",       sceneId,
        };
        return param;
    }
    

    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static string[] getLoadstoryParamDetect(bool isCheckImage, string stageId, bool isHead)
    {
        csStorySaveManager _saveManager = csStorySaveManager.createSaveManager();
        // Identical layout to the THIEF and SUMATORI builders: is_check_imgs, stage_id, then
        // retry.
        string[] param = new string[] 
        {
            "is_check_imgs",     ((isCheckImage == true) ? "Y" : "N"),
            "stage_id",          stageId,
            "retry",             ((isHead) ? "Y" : "N"),
        };
        return param;
    }
    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static string[] getLoadstoryParamSumatori(bool isCheckImage, string stageId, bool isHead)
    {
        string[] param = new string[] 
        {
            "is_check_imgs",     ((isCheckImage == true) ? "Y" : "N"),
            "stage_id",          stageId,
            "retry",             ((isHead) ? "Y" : "N"),
        };
        return param;
    }
    

    /// <summary>
    /// ストーリーをロード.
    /// </summary>
    public static void loadMainStoryThief(csLoadStoryManager loadManager, GameObject target, string messageFunc, bool isCheckImage, bool isDifferenceLoad, string stageId, bool isHead)
    {
        // Each story loader follows the same two steps. It builds the project's parameter array,
        // then sends it to STGetScenario with the caller's target, message function and
        // isDifferenceLoad.
        string[] param = getLoadstoryParamThief(isCheckImage, stageId, isHead);
        loadManager.LoadScenario(param, csNetManager.Url_Type.STGetScenario, target, messageFunc, isDifferenceLoad);
    }


    /// <summary>
    /// ストーリーをロード.
    /// </summary>
    public static void loadSideStoryThief(csLoadStoryManager loadManager, GameObject target, string messageFunc, bool isCheckImage, bool isDifferenceLoad, string sceId)
    {
        // Reuses the main-story THIEF builder with isHead fixed at false, so a side story sends
        // sceId as stage_id and always sends retry N.
        string[] param = getLoadstoryParamThief(isCheckImage, sceId, false);
        loadManager.LoadScenario(param, csNetManager.Url_Type.STGetScenario, target, messageFunc, isDifferenceLoad);
    }


    /// <summary>
    /// ストーリーをロード.
    /// </summary>
    public static void loadMainStoryMoney(csLoadStoryManager loadManager, GameObject target, string messageFunc, bool isCheckImage, bool isDifferenceLoad, string sceId)
    {
        string[] param = getLoadstoryParamMoney(isCheckImage, sceId);
        loadManager.LoadScenario(param, csNetManager.Url_Type.STGetScenario, target, messageFunc, isDifferenceLoad);
    }
    
    /// <summary>
    /// ストーリーをロード.
    /// </summary>
    public static void loadMainStorySumatori(csLoadStoryManager loadManager, GameObject target, string messageFunc, bool isCheckImage, bool isDifferenceLoad, string stageId, bool isHead)
    {
        string[] param = getLoadstoryParamSumatori(isCheckImage, stageId, isHead);
        loadManager.LoadScenario(param, csNetManager.Url_Type.STGetScenario, target, messageFunc, isDifferenceLoad);
    }


    /// <summary>
    /// ストーリーをロード.
    /// </summary>
    public static void loadMainStoryDetect(csLoadStoryManager loadManager, GameObject target, string messageFunc, bool isCheckImage, bool isDifferenceLoad, string stageId, bool isHead)
    {
        string[] param = getLoadstoryParamDetect(isCheckImage, stageId, isHead);
        loadManager.LoadScenario(param, csNetManager.Url_Type.STGetScenario, target, messageFunc, isDifferenceLoad);
    }

    /// <summary>
    /// ストーリーをロード.
    /// </summary>
    public static void loadMainStoryDetectSec(csLoadStoryManager loadManager, GameObject target, string messageFunc, bool isCheckImage, bool isDifferenceLoad, string sceMasterId, bool isHead)
    {
        // sceMasterId takes the place of DETECT's stageId, but the request is the same: the id
        // still goes out under the key stage_id.
        string[] param = getLoadstoryParamDetect(isCheckImage, sceMasterId, isHead);
        loadManager.LoadScenario(param, csNetManager.Url_Type.STGetScenario, target, messageFunc, isDifferenceLoad);
    }


    /// <summary>
    /// シナリオをロード.
    /// </summary>
    public static void loadTestStory(csLoadStoryManager loadManager, GameObject target, string messageFunc, string sceneId)
    {
        string[] param = new string[] 
        {
            "stage_no", sceneId,
            "doubts", "N",
            "retry", "N"
        };
        loadTestStory(loadManager, param, target, messageFunc);
    }
    

    /// <summary>
    /// メインシオリを読込.
    /// </summary>
    private void loadMainSiory(string sioriNo)
    {
        // Requests by siori_no from the STGetSiori URL type, with this gameObject and CompleteLoad
        // given as in the story requests.
        string[] param = new string[] 
        {
            "siori_no", sioriNo
        };

        this._loadStoryManager.LoadScenario(param, csNetManager.Url_Type.STGetSiori, gameObject, "CompleteLoad", false);
    }


    /// <summary>
    /// 前のシーンへ戻ります.
    /// </summary>
    private IEnumerator delayBack()
    {
        // Waits half a second of scaled game time, then returns to the previous scene.
        yield return new WaitForSeconds(0.5f);
        GM.MovePrevScene();
    }


    /// <summary>
    /// 読込完了.
    /// </summary>
    private void CompleteLoad()
    {
        // All the work runs inside the fade-out callback, so the data check and the scene change
        // happen only when FadeOutAlpha invokes it.
        csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation anim) =>
        {
            // シナリオデータの取得.
            List<SceneData> _dataList = _storyDatas.getDataList();

            // エラー.
            if (_dataList.Count == 0)
            {
                // An empty scene-data list is treated as a load failure. The popup text joins two
                // localised strings, replacing @d in the second with 7507, and both popup actions
                // lead to evError.
                string test = csGameManager.GetLocalString("ER000023");
                test+= csGameManager.GetLocalString("CM000003").Replace("@d", 7507.ToString());
                csPopup.showPopupOK(string.Empty,
                                    string.Empty,
                                    test,
                                    new csPopup.PopupActionOk(evErrorPop),
                                    new csPopup.PopupActionBack(evErrorPop));

                return;
            }

            // Reached only when at least one SceneData was loaded.
            CompleteMoveNext();

            return;
        });
    }


    /// <summary>
    /// シーン移行.
    /// </summary>
    private void CompleteMoveNext()
    {
        // SUMATORI always moves to the STORY scene, whatever the story type.
        if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            // The outgoing swap data carries the previous scene and both init types from the
            // incoming swap data. It adds the data manager, the loaded story datas, the HP-ticket
            // flag and the HP used.
            csStorySwapData swap = new csStorySwapData(this._swapData.PrevScene, this._swapData.SceneInitType, this._swapData.ScenePrevInitType, this._dataManager, this._storyDatas, this._isUsedHPTicket, this._usedHp);
            swap.setFromStorySceneData(_isFromStoryMap);
            GM.MoveSceneNoStack(csGameManager.SceneState.STORY, (csSceneSwapData)swap);
        }
        else
        {
            // Other projects choose the next scene by _storyType. Every case does nothing when
            // _swapData is null, and a type with no case here, such as SIDE_BETWEEN_MAIN, causes
            // no scene change.
            switch (this._storyType)
            {
                case StoryType.SIDESTORY:
                    {
                        if (this._swapData != null)
                        {
                            csStorySwapData swap = new csStorySwapData(this._swapData.PrevScene, this._swapData.SceneInitType, this._swapData.ScenePrevInitType, this._dataManager, this._storyDatas, this._isUsedHPTicket, this._usedHp);
                            swap.setFromStorySceneData(_isFromStoryMap);
                            GM.MoveSceneNoStack(csGameManager.SceneState.STORY, (csSceneSwapData)swap);
                        }
                    }
                    break;
                case StoryType.MAINSTORY:
                case StoryType.MAINSTORY_RETRY:
                case StoryType.SUBSTORY:
                case StoryType.REMIND:
                    {
                        if (this._swapData != null)
                        {
                            csStorySwapData swap = new csStorySwapData(this._swapData.PrevScene, this._swapData.SceneInitType, this._swapData.ScenePrevInitType, this._dataManager, this._storyDatas, this._isUsedHPTicket, this._usedHp);
                            swap.setFromStorySceneData(_isFromStoryMap);
                            GM.MoveSceneNoStack(csGameManager.SceneState.STORY, (csSceneSwapData)swap);
                        }
                    }
                    break;

                case StoryType.TESTSTORY:
                    {
                        if (this._swapData != null)
                        {
                            // setTestData receives the scene master id before the swap data is
                            // built. Test stories do not call setFromStorySceneData.
                            this._storyDatas.setTestData(this._sceMasterId);
                            csStorySwapData swap = new csStorySwapData(this._swapData.PrevScene, this._swapData.SceneInitType, this._swapData.ScenePrevInitType, this._dataManager, this._storyDatas, this._isUsedHPTicket, this._usedHp);
                            GM.MoveSceneNoStack(csGameManager.SceneState.STORY, (csSceneSwapData)swap);
                        }
                    }
                    break;
                // The two blur story types go to their own scenes, TEST_BLUR_STORY and
                // TEST_BLUR_STORY2, instead of STORY, and do not pass the from-story-map flag.
                case StoryType.BlurStory:
                    {
                        if (this._swapData != null)
                        {
                            csStorySwapData swap = new csStorySwapData(this._swapData.PrevScene, this._swapData.SceneInitType, this._swapData.ScenePrevInitType, this._dataManager, this._storyDatas, this._isUsedHPTicket, this._usedHp);
                            GM.MoveSceneNoStack(csGameManager.SceneState.TEST_BLUR_STORY, (csSceneSwapData)swap);
                        }
                    }
                    break;
                case StoryType.BlurStory2:
                    {
                        if (this._swapData != null)
                        {
                            csStorySwapData swap = new csStorySwapData(this._swapData.PrevScene, this._swapData.SceneInitType, this._swapData.ScenePrevInitType, this._dataManager, this._storyDatas, this._isUsedHPTicket, this._usedHp);
                            GM.MoveSceneNoStack(csGameManager.SceneState.TEST_BLUR_STORY2, (csSceneSwapData)swap);
                        }
                    }
                    break;
            }
        }
    }
}
