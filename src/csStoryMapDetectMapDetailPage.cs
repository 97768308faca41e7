/*
 * Drives a single detail page for one detective file. Show loads the page prefab once and caches
 * the stage, the file and both ending scenarios. It then fills the price labels, textures and
 * scenario items, and either picks a button layout from purchase and lock state or jumps straight
 * into a scenario, depending on the init type. Purchase state is read from coin IDs, where an
 * empty or "-1" ID counts as bought, and lock state from IsLock strings, "1" locked and "0"
 * unlocked. Purchase and unlock callbacks rewrite these cached fields in place and then re-run the
 * matching state method, so the fields are the page's shared state, while Update shows or hides
 * the sale button each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csStoryMapDetectMapDetailPage : csFullSCComponentBase {
    /// <summary>
    /// Tutorial ID attached to the first scenario item of a prologue page when that item's master
    /// ID equals the next constant.
    /// </summary>
    private const string kTUTORIAL_DETECT_ITEM_TUTORIAL_ID = "TU00006";
    private const string kTUTORIAL_DETECT_ITEM_SCE_MASTER_ID_ID = "00_01_02_01_01";
    /// <summary>
    /// Tutorial ID attached to the first scenario item of an unbought file on any stage other than
    /// 00_01_02.
    /// </summary>
    private const string kTUTORIAL_DETECT_ITEM_TUTORIAL_FILE00CLEAR_ID = "TU00007";

    /// <summary>
    /// Set by Show after the page is built and cleared in OnDestroy; while it is set, further Show
    /// calls return it instead of loading another page.
    /// </summary>
    private static csStoryMapDetectMapDetailPage _instance;

    public static csStoryMapDetectMapDetailPage Instance { get { return _instance; } }

    /// <summary>
    /// Texture name parts that SetTexture prefixes with THUMB/. FILE_BACKGROUND takes the thumbnail
    /// through string.Format, so thumbnail 03 gives THUMB/file03_hide.
    /// </summary>
    private readonly string TITLE_PREFIX = "txt_irai_";
    private readonly string FILE_BACKGROUND = "file{0}_hide";
    private readonly string PARTY_PREFIX = "file_buddy_";

    /// <summary>
    /// Prologue layout positions keyed by scenario type. Ending and AnotherEnding share one spot
    /// because both are shown in the same Ending slot. UnreadMessage and AnotherStory have no
    /// entry, so SetScenarioButton excludes them before indexing.
    /// </summary>
    private readonly Dictionary<DetectScenarioType, Vector3> PROLOGUE_BUTTON_POS = new Dictionary<DetectScenarioType, Vector3>() {
        { DetectScenarioType.Request, new Vector3(-434f, 5f, 0f) },
        { DetectScenarioType.Investigate, new Vector3(-221f, 0f, 0f) },
        { DetectScenarioType.SecondInvestigate, new Vector3(-14f, 0f, 0f) },
        { DetectScenarioType.Reinvestigate, new Vector3(194f, -3f, 0f) },
        { DetectScenarioType.Ending, new Vector3(420f, -4f, 0f) },
        { DetectScenarioType.AnotherEnding, new Vector3(420f, -4f, 0f) },
    };

    #region Member variables.

    [SerializeField, Header("File Infomation")]
    private UITexture _titleTexture;
    [SerializeField]
    private UITexture _fileBackground;
    [SerializeField]
    private UITexture _party;

    [SerializeField, Header("Scenario Infomation")]
    private csStoryMapDetectDetailItem[] _normalScenarios;
    [SerializeField]
    private csStoryMapDetectDetailItem[] _anotherScenarios;

    [SerializeField, Header("Buy File Button")]
    private UILabel _buyFilePriceLabel;

    [SerializeField]
    private UILabel _buyFileSalePriceLabel;

    [SerializeField]
    private UILabel _ticketCountBuyFileLabel;

    [SerializeField]
    private GameObject _ticketBuyFile;

    [SerializeField]
    private GameObject _payBuyFile;

    [SerializeField]
    private UIButton _buyFileButton;

    [SerializeField]
    private UIButton _buySaleFileButton;

    [SerializeField]
    private UIButton _beginButton;

    [SerializeField]
    private UIButton _continueButton;

    [SerializeField]
    private UIButton _buyTrueEndingButton;

    [SerializeField]
    private UIButton _buyAnotherEndingButton;

    [SerializeField]
    private UIButton _watchTrueEndningButton;

    [SerializeField]
    private UIButton _watchAnotherEndningButton;

    /// <summary>
    /// Caller hooks passed to Show: the first runs after the close fade, the second when a scenario
    /// item is selected.
    /// </summary>
    public Action OnClosedFileDetailPage;
    public Action<DetectStageData, DetectFileData, DetectScenarioData> OnPlayStart;

    #endregion

    #region Properties

    public DetectStageData stageData { get; private set; }
    public DetectFileData fileData { get; private set; }
    public DetectScenarioData scenarioData { get; private set; }

    /// <summary>
    /// Ending scenarios of this file, looked up once in SetData. The pair of their IsLock values
    /// picks the layout in several places; true "1" with another "0" is the case that keeps the
    /// another ending in the Ending slot.
    /// </summary>
    DetectScenarioData trueEndingData;
    DetectScenarioData anotherEndingData;

    #endregion

    private void OnDestroy() {
        _instance = null;
    }

    /// <summary>
    /// Polls the sale window every frame, so the sale button appears or disappears while the page
    /// stays open. It is considered only while the normal buy button is visible, so it is hidden
    /// once the file counts as bought.
    /// </summary>
    private void Update() {
        bool isActiveSaleButton = false;

        if(_buyFileButton.gameObject.activeSelf) {
            StoryInfoDetect currentInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

            // NowSaleStageId is checked for null first because Equals is then called on it.
            if(currentInfo != null && fileData != null && currentInfo.NowSaleStageId != null) {
                if(currentInfo.IsNowSaleTime && currentInfo.NowSaleStageId.Equals(fileData.SceStageId)) {
                    isActiveSaleButton = true;
                }
            }
        }

        if(isActiveSaleButton) {
            if(!_buySaleFileButton.gameObject.activeSelf) {
                _buySaleFileButton.gameObject.SetActive(true);
            }
        } else if(_buySaleFileButton.gameObject.activeSelf) {
            _buySaleFileButton.gameObject.SetActive(false);
        }
    }

    #region Public functions.

    /// <summary>
    /// ファイルの閉じるボタンが押された時、実装。
    /// </summary>
    public void OnClose() {
        // The close steps run inside the fade-out callback, so the caller hook and OnBack fire
        // after the fade and the animation object is removed last.
        csMoveSceneAnimation.FadeOutAlpha((anim) => {
            OnClosedFileDetailPage?.Invoke();
            OnBack(); 

            if (anim != null) { 
                anim.Remove(); 
            }
        });
    }

    /// <summary>
    /// はじめから押された時、実装。
    /// </summary>
    public void OnPressedBeginButton() {
        if (stageData != null) {
            // Logs PL_CONT_<StageID>_<CoinId> with missing parts left empty; StageID "A" and a
            // null CoinId give "PL_CONT_A_". The continue button logs the same string.
            GM.sendMyAnalyticsLog("PL_CONT_" + (!string.IsNullOrEmpty(stageData.StageID) ? stageData.StageID : string.Empty) + "_" + (!string.IsNullOrEmpty(stageData.CoinId) ? stageData.CoinId : string.Empty));
        }
        // Starts from the file's stage ID with the second flag true, the same call
        // OnPlayScenarioAfterTransition makes for a Request scenario.
        GameHandlerDetectSec.moveToStory(fileData.SceStageId, true, false, false);
    }

    /// <summary>
    /// つづきから押された時、実装。
    /// </summary>
    public void OnPressedContinueButton() {
        if (stageData != null) {
            GM.sendMyAnalyticsLog("PL_CONT_" + (!string.IsNullOrEmpty(stageData.StageID) ? stageData.StageID : string.Empty) + "_" + (!string.IsNullOrEmpty(stageData.CoinId) ? stageData.CoinId : string.Empty));
        }
        // Resumes at the stage ID and passes whether the next step is Suspect or Liar as the third
        // and fourth flags.
        GameHandlerDetectSec.moveToStory(stageData.StageID, false, stageData.NextType == DetectNextType.Suspect, stageData.NextType == DetectNextType.Liar);
    }

    /// <summary>
    /// ファイル購入したとき実装。
    /// </summary>
    public void OnPressedBuyFileButton() {
        // Only the success callback changes state. Writing "-1" to both coin IDs makes
        // CheckIfThisItemWasBought treat the file as bought from now on.
        GameHandlerDetectSec.buyFile(fileData.CoinId, fileData.SceStageId, () => {
            fileData.CoinId = "-1";
            fileData.SaleCoinId = "-1";

            var curInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
            var request = curInfo.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.Request);
            var investegate = curInfo.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.Investigate);

            // 購入したが1回目ならば、2章は解禁されない。
            if (request.SceStatus.Equals("Z")) {
                // Investigate is unlocked in the shared story info before the layout refresh below
                // reads the locks.
                investegate.IsLock = "0";
            }

            // Locks are rewritten before this call so that its UpdateScenarioLocking pass shows
            // them.
            SetBoughtFileState();
            UpdateTicketCountToButton();
        }, null);
    }

    /// <summary>
    /// セール価格で購入したときに実装
    /// </summary>
    public void OnPressedBuySaleButton() {
        // Shares the normal purchase flow and its success handling.
        OnPressedBuyFileButton();
    }

    /// <summary>
    /// 真の終章のアンロックボタンを押された時、実装。
    /// </summary>
    public void OnPressedBuyTrueEndingButton() {
        StoryInfoDetect curInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        // When this file is the one recorded in BoughtFreeStageId, the ending is unlocked through
        // a tutorial and a server request instead of a purchase; receiveData then unlocks both
        // endings.
        if(!string.IsNullOrEmpty(curInfo.BoughtFreeStageId) && curInfo.BoughtFreeStageId.Equals(fileData.SceStageId)) {
            csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2EnterBoughtFreeStageEnding, string.Empty, (tutoInfo) => {
                sendUnlockStageEnd(fileData.SceStageId);
            });
        } else {
            // On purchase success EndCoinId becomes "-1", only the true ending is unlocked, and
            // the page switches to the ending-bought layout.
            GameHandlerDetectSec.buyEnding(fileData.EndCoinId, trueEndingData.SceMasterId, () => {
                fileData.EndCoinId = "-1";
                trueEndingData.IsLock = "0";
                SetBoughtEndingState();
                UpdateTicketCountToButton();
            }, null);
        }
    }

    /// <summary>
    /// その後の推理のアンロックボタンを押された時、実装。
    /// </summary>
    public void OnPressedBuyAnotherEndingButton() {
        StoryInfoDetect curInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        // Same two paths as the true-ending button, but a purchase unlocks the another ending
        // instead.
        if (!string.IsNullOrEmpty(curInfo.BoughtFreeStageId) && curInfo.BoughtFreeStageId.Equals(fileData.SceStageId)) {
            csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2EnterBoughtFreeStageEnding, string.Empty, (tutoInfo) => {
                sendUnlockStageEnd(fileData.SceStageId);
            });
        } else {

            GameHandlerDetectSec.buyEnding(fileData.EndCoinId, anotherEndingData.SceMasterId, () => {
                fileData.EndCoinId = "-1";
                anotherEndingData.IsLock = "0";
                SetBoughtEndingState();
                UpdateTicketCountToButton();
            }, null);
        }
    }

    /// <summary>
    /// 真の終章（少年が死ぬ章）へ遷移するボタンを押された時、実装。
    /// </summary>
    public void OnPressedWatchTrueEndingButton() {
        // Swaps the Ending slot to the other ending's data, then shows the opposite watch button.
        SwitchEndingScenarioButton();
        _watchTrueEndningButton.gameObject.SetActive(false);
        _watchAnotherEndningButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// その後の推理へ遷移するボタンを押された時、実装。
    /// </summary>
    public void OnPressedWatchAnotherEndingButton() {
        SwitchEndingScenarioButton();
        _watchTrueEndningButton.gameObject.SetActive(true);
        _watchAnotherEndningButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a scenario type to moveToStory arguments. Only Reinvestigate sets the third flag, and
    /// only an ending with status U sets the fourth. Types without a case do nothing.
    /// </summary>
    private void OnPlayScenarioAfterTransition(DetectScenarioData scenarioData) {
        switch (scenarioData.Type) {
            case DetectScenarioType.Request:
                GameHandlerDetectSec.moveToStory(fileData.SceStageId, true, false, false);
            break;

            case DetectScenarioType.Investigate: 
            case DetectScenarioType.SecondInvestigate:
                GameHandlerDetectSec.moveToStory(scenarioData.SceMasterId, true, false, false);
            break;

            case DetectScenarioType.Reinvestigate:
                GameHandlerDetectSec.moveToStory(fileData.SceStageId, true, true, false);
            break;

            case DetectScenarioType.Ending:
            case DetectScenarioType.AnotherEnding:
                bool isUnlockNow = false;
                string sceneId = string.Empty;

                // An ending with SceStatus "U" plays from fileData.SceStageId with the last flag
                // true; any other status plays the scenario's own SceMasterId.
                if (scenarioData.SceStatus.Equals("U")) {
                    isUnlockNow = true;
                    sceneId = fileData.SceStageId;
                } else {
                    sceneId = scenarioData.SceMasterId;
                }
                GameHandlerDetectSec.moveToStory(sceneId, true, false, isUnlockNow);
            break;

            case DetectScenarioType.AnotherStory:
                GameHandlerDetectSec.moveToStory(scenarioData.SceMasterId, true, false, false);
            break;
        }
    }

    private void evCompleteBuy() {
        SetBoughtFileState();
    }

    #region Event handler.

    /// <summary>
    /// Handler subscribed to the scenario items in SetScenarioButton; it records the chosen
    /// scenario before passing it to OnPlayStart.
    /// </summary>
    public void evItemSelect(DetectScenarioData scenarioData) {
        this.scenarioData = scenarioData;
        OnPlayStart(stageData, fileData, scenarioData);
    }

    #endregion

    #endregion

    #region Private functions

    /// <summary>
    /// 初回プレイ状態にする。ボタン群のActive化、非Activeを切り替える。
    /// </summary>
    private void SetUnreadFileState() {
        // Unbought layout: the buy button shows and the ending and continue buttons hide, while
        // the sale button is left to Update.
        _buyFileButton.gameObject.SetActive(true);
        _continueButton.gameObject.SetActive(false);
        _buyTrueEndingButton.gameObject.SetActive(false);
        _buyAnotherEndingButton.gameObject.SetActive(false);
        _watchTrueEndningButton.gameObject.SetActive(false);
        _watchAnotherEndningButton.gameObject.SetActive(false);

        UpdateScenarioLocking();

        // Stages other than 00_01_02 get the tutorial marker on their first slot, and that slot's
        // scenario becomes the selected one.
        if (!stageData.StageID.Equals("00_01_02")) {
            var tutoBtn = _normalScenarios[0].gameObject.AddComponent<csTutorialButtonId>();
            tutoBtn.Identifier = kTUTORIAL_DETECT_ITEM_TUTORIAL_FILE00CLEAR_ID;
            tutoBtn.BtnEvent = "StoryMapDetectDetailItem";
            scenarioData = _normalScenarios[0].ScenarioData;
        }
    }

    /// <summary>
    /// 購入済み状態にする。ボタン群のActive化、非Activeを切り替える。
    /// </summary>
    private void SetBoughtFileState() {
        _buyFileButton.gameObject.SetActive(false);
        _buySaleFileButton.gameObject.SetActive(false);

        // True "1" with another "1" shows continue, and true "1" with another "0" shows the
        // buy-true-ending button. Any other pair, such as both "0", shows the buy-another-ending
        // button.
        if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("1")) {
            _continueButton.gameObject.SetActive(true);
            _buyTrueEndingButton.gameObject.SetActive(false);
            _buyAnotherEndingButton.gameObject.SetActive(false);
        } else if(trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("0")) {
            _continueButton.gameObject.SetActive(false);
            _buyTrueEndingButton.gameObject.SetActive(true);
            _buyAnotherEndingButton.gameObject.SetActive(false);
        } else {
            _continueButton.gameObject.SetActive(false);
            _buyTrueEndingButton.gameObject.SetActive(false);
            _buyAnotherEndingButton.gameObject.SetActive(true);
        }

        _watchTrueEndningButton.gameObject.SetActive(false);
        _watchAnotherEndningButton.gameObject.SetActive(false);

        UpdateScenarioLocking();
    }

    /// <summary>
    /// エンディングまで見た状態にする。ボタン群のActive化、非Activeを切り替える。
    /// </summary>
    private void SetBoughtEndingState() {
        _buyFileButton.gameObject.SetActive(false);
        _buySaleFileButton.gameObject.SetActive(false);
        _continueButton.gameObject.SetActive(false);
        _buyTrueEndingButton.gameObject.SetActive(false);
        _buyAnotherEndingButton.gameObject.SetActive(false);

        // 現在室戦している章のフラグを立てる
        for(int i = 0; i < _normalScenarios.Length; i++) {
            // Picks the watch button from the ending the Ending slot currently shows; if several
            // slots matched, the last one would decide.
            if(_normalScenarios[i].ScenarioType == DetectScenarioType.Ending && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.Ending) {
                _watchTrueEndningButton.gameObject.SetActive(false);
                _watchAnotherEndningButton.gameObject.SetActive(true);
            } else if(_normalScenarios[i].ScenarioType == DetectScenarioType.Ending && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.AnotherEnding) {
                _watchTrueEndningButton.gameObject.SetActive(true);
                _watchAnotherEndningButton.gameObject.SetActive(false);
            }
        }
        UpdateScenarioLocking();
    }

    /// <summary>
    /// Prologue layout with no purchase buttons: begin or continue while both endings are locked,
    /// otherwise one watch button.
    /// </summary>
    private void SetPrologueFileState() {
        _buyFileButton.gameObject.SetActive(false);
        _buySaleFileButton.gameObject.SetActive(false);
        _continueButton.gameObject.SetActive(false);
        _buyTrueEndingButton.gameObject.SetActive(false);
        _buyAnotherEndingButton.gameObject.SetActive(false);

        if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("1")) {
            // 真の終章が解禁されていない。
            _beginButton.gameObject.SetActive(_normalScenarios[0].ScenarioData.SceStatus.Equals("U"));
            _continueButton.gameObject.SetActive(!_normalScenarios[0].ScenarioData.SceStatus.Equals("U"));

        } else if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("0")) {
            
            // 真の終章は解禁されているが、少年は生きている。
            _watchTrueEndningButton.gameObject.SetActive(true);
            _watchAnotherEndningButton.gameObject.SetActive(false);

        } else {
            
            // その後の推理は解禁済み
            _watchTrueEndningButton.gameObject.SetActive(false);
            _watchAnotherEndningButton.gameObject.SetActive(true);
        }

        if (_normalScenarios[0].ScenarioData.SceMasterId.Equals(kTUTORIAL_DETECT_ITEM_SCE_MASTER_ID_ID)) {
            // 0_1_2_1_1にチュートリアル設定
            var tutoBtn = _normalScenarios[0].gameObject.AddComponent<csTutorialButtonId>();
            tutoBtn.Identifier = kTUTORIAL_DETECT_ITEM_TUTORIAL_ID;
            tutoBtn.BtnEvent = "StoryMapDetectDetailItem";
            scenarioData = _normalScenarios[0].ScenarioData;
        }
    }

    /// <summary>
    /// Tickets are refreshed first, then the layout is chosen: prologue, then bought file, else
    /// unbought. When EndCoinId also counts as bought, the ending-bought layout overwrites the
    /// buttons that SetBoughtFileState just set.
    /// </summary>
    private void UpdateFileState() {

        UpdateTicketCountToButton();

        if (stageData.PageGroup == DetectPageGroupKind.Prologue) {
            SetPrologueFileState();
        } else if (CheckIfThisItemWasBought(fileData.CoinId)) {
            SetBoughtFileState();
            if (CheckIfThisItemWasBought(fileData.EndCoinId)) {
                SetBoughtEndingState();
            }
        } else {
            SetUnreadFileState();
        }
    }

    private void UpdateTicketCountToButton() {
        // With at least one free coin the ticket variant of the buy button shows, otherwise the
        // paid variant; the count label is set to 1.
        int ticketCount = C.GM().GameInfo.StatusInfo.FreeCoin;

        _ticketCountBuyFileLabel.text = "1";

        _ticketBuyFile.SetActive(ticketCount > 0);
        _payBuyFile.SetActive(ticketCount <= 0);
    }

    /// <summary>
    /// 章のロック、解除を切り替える。
    /// </summary>
    private void UpdateScenarioLocking() {
        // Slots without data are skipped. IsLock "1" locks a slot, and the mark depends on whether
        // the file is bought plus the scenario's type and status; another-story items get the lock
        // only.
        foreach (var normalScenario in _normalScenarios) {
            if (normalScenario.ScenarioData == null) { continue; }
            normalScenario.SetLock(normalScenario.ScenarioData.IsLock.Equals("1"));
            normalScenario.SetMark(CheckIfThisItemWasBought(fileData.CoinId), normalScenario.ScenarioData.Type, normalScenario.ScenarioData.SceStatus);
        }

        foreach (var anotherScenario in _anotherScenarios) {
            if (anotherScenario.ScenarioData == null) {continue;}
            anotherScenario.SetLock(anotherScenario.ScenarioData.IsLock.Equals("1"));
        }
    }

    /// <summary>
    /// 真の終章、その後の推理のボタン切り替え。
    /// </summary>
    private void SwitchEndingScenarioButton() {
        StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

        // 現在室戦している章のフラグを立てる
        for (int i = 0; i < _normalScenarios.Length; i++) {
            if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.Ending) {
                // The Ending slot is reinitialized with the opposite ending, so its
                // ScenarioData.Type flips between Ending and AnotherEnding on each call.
                _normalScenarios[i].Initialize(fileData, anotherEndingData);
            } else if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.AnotherEnding) {
                _normalScenarios[i].Initialize(fileData, trueEndingData);
            }
        }

        // Another-story items are rebuilt from data keyed by their OriginItem's current master ID,
        // so they follow the swap when their origin is a slot changed above.
        for (int i = 0; i < _anotherScenarios.Length; i++) {
            var anotherStoryData = info.GetAnotherStoryData(_anotherScenarios[i].OriginItem.ScenarioData.SceMasterId);
            _anotherScenarios[i].Initialize(fileData, anotherStoryData);
        }
    }

    #endregion

    #region Static functions.

    static public csStoryMapDetectMapDetailPage Show() {
        // Only returns an open page; with none open it returns null.
        if (_instance == null) { return null; }
        return Show(null,null,null);
    }

    /// <summary>
    /// Returns the open page when there is one and ignores the arguments. Otherwise the prefab is
    /// loaded at alpha 0 and stays invisible until MoveNextScene shows the plain detail page.
    /// SetData must run before Initialize, which reads fileData and the ending fields.
    /// </summary>
    static public csStoryMapDetectMapDetailPage Show(csStoryMapDetectSwapData swapData, DetectStageData stageData, DetectFileData fileData, Action callback1 = null, Action<DetectStageData, DetectFileData, DetectScenarioData> callback2 = null) {

        if (_instance != null) { return _instance; }

        var instance = csAssistFunc.LoadTargetProjectPrefab<csStoryMapDetectMapDetailPage>(C.MAINROOT(), "StoryMapDetail", "DetectStoryMapDetailPage");
        instance.GetComponent<UIPanel>().alpha = 0f;
        instance.SetData(swapData, stageData, fileData);
        instance.OnClosedFileDetailPage = callback1;
        instance.OnPlayStart = callback2;

        var initType = csStoryMap.InitType.Detect2FileDetailPage;
        // Without swap data the plain detail page is shown; swap data can send the page straight
        // into a scenario instead.
        if (swapData != null) {
            initType = (csStoryMap.InitType)swapData.SceneInitType;
        }
        
        instance.Initialize(initType);

        _instance = instance;
        return instance;
    }

    /// <summary>
    /// 外部からのデータを保存。
    /// </summary>
    /// <param name="swapData"></param>
    /// <param name="stageData"></param>
    /// <param name="fileData"></param>
    private void SetData(csStoryMapDetectSwapData swapData, DetectStageData stageData, DetectFileData fileData) {
        // fileData is dereferenced below, since its stage ID selects both ending scenarios.
        this.stageData = stageData;
        this.fileData = fileData;

        var currentInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        trueEndingData = currentInfo.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.Ending);
        anotherEndingData = currentInfo.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.AnotherEnding);
    }

    /// <summary>
    /// テクスチャー系の設定を行う。
    /// </summary>
    /// <param name="stageData"></param>
    /// <param name="fileData"></param>
    private void SetTexture(DetectStageData stageData, DetectFileData fileData) {
        var titleTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + TITLE_PREFIX + fileData.Thumbnail);
        _titleTexture.mainTexture = titleTexture;
        _titleTexture.MakePixelPerfect();

        var fileBackground = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + string.Format(FILE_BACKGROUND, fileData.Thumbnail));
        _fileBackground.mainTexture = fileBackground;
        _fileBackground.MakePixelPerfect();

        // The party image name comes from the character number, converted to a file name by the
        // string manager.
        string partyString = C.GM().StrMgr.CharInfo.getFileName(stageData.BodyUCharNo.ToString());
        var partyTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + PARTY_PREFIX + partyString);
        _party.mainTexture = partyTexture;
        _party.MakePixelPerfect();
    }

    /// <summary>
    /// シナリオボタンを設定する。
    /// </summary>
    private void SetScenarioButton() {

        var curInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

        // 真の終章からマスターIDを取得。
        var anotherTrueEndingData = curInfo.GetAnotherStoryData(trueEndingData.SceMasterId);
        var anotherAnotherEndingData = curInfo.GetAnotherStoryData(anotherEndingData.SceMasterId);

        for (int i = 0; i < _normalScenarios.Length; i++) {

            // Each slot is compared against every scenario of the file, and the last matching
            // entry initializes it. In the true-locked, another-unlocked state the Ending slot
            // takes the another ending instead.
            for (int j = 0; j < fileData.ScenarioList.Length; j++) {
                if (_normalScenarios[i].ScenarioType == DetectScenarioType.Request) {
                    // The Request slot shows its free mark until the file is bought.
                    _normalScenarios[i].FreeMark.gameObject.SetActive(!CheckIfThisItemWasBought(fileData.CoinId));
                }

                if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending && trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("0")) {
                    _normalScenarios[i].Initialize(fileData, anotherEndingData);

                } else if (_normalScenarios[i].ScenarioType == fileData.ScenarioList[j].Type) {
                    _normalScenarios[i].Initialize(fileData, fileData.ScenarioList[j]);
                }
            }
            // Subscribed here once, because SetScenarioButton runs only from Initialize.
            _normalScenarios[i].evItemSelect += this.evItemSelect;

            // The type checks keep the lookup inside PROLOGUE_BUTTON_POS, which has no entry for
            // these two types.
            if (stageData.PageGroup == DetectPageGroupKind.Prologue
                && _normalScenarios[i].ScenarioData.Type != DetectScenarioType.UnreadMessage
                && _normalScenarios[i].ScenarioData.Type != DetectScenarioType.AnotherStory) {

                _normalScenarios[i].transform.localPosition = PROLOGUE_BUTTON_POS[_normalScenarios[i].ScenarioData.Type];
                _normalScenarios[i].NewMark.transform.localPosition = new Vector3(80, 100, 0);
            }
        }

        for (int i = 0; i < _anotherScenarios.Length; i++) {
            // マスターIDからストーリー情報を取得。
            var anotherStoryData = curInfo.GetAnotherStoryData(_anotherScenarios[i].OriginItem.ScenarioData.SceMasterId);
            // Items without another-story data stay uninitialized and unsubscribed.
            if (anotherStoryData == null) { continue; }

            // その後の推理が解禁されていなければ、解禁するまで周りのシーンを解禁してはならない。
            if (_anotherScenarios[i].OriginItem.ScenarioType == DetectScenarioType.Ending && trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("0")) {
                _anotherScenarios[i].Initialize(fileData, anotherAnotherEndingData);

            } else {
                _anotherScenarios[i].Initialize(fileData, anotherStoryData);
            }
            _anotherScenarios[i].evItemSelect += this.evItemSelect;

            if (stageData.PageGroup == DetectPageGroupKind.Prologue) {
                _anotherScenarios[i].NewMark.transform.localPosition = new Vector3(80, 100, 0);
            }
        }
    }

    /// <summary>
    /// 外部から渡されたデータをもとに初期化する。
    /// </summary>
    /// <param name="initType"></param>
    private void Initialize(csStoryMap.InitType initType) {

        // Price text prefers the coin table's price for CoinId and falls back to the file's own
        // price string.
        csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithCoinId(fileData.CoinId);
        if (coinInfo != null) {
            _buyFilePriceLabel.text = coinInfo.Price.ToString();
        } else {
            _buyFilePriceLabel.text = fileData.Price; 
        }

        csCoinInfo saleCoinInfo;
        // _buyFileButtonとSaleのボタンが重なる時があるなら、そのすり替え処理。
        if (!string.IsNullOrEmpty(fileData.SaleCoinId)) {
            saleCoinInfo = GM.StrMgr.Coin.getCoinInfoWithCoinId(fileData.SaleCoinId);

            // Sale price comes from the coin table first, then fileData.SalePrice; if neither
            // exists, the label keeps its previous text.
            if (saleCoinInfo != null) {
                _buyFileSalePriceLabel.text = saleCoinInfo.Price.ToString();
            } else if (!string.IsNullOrEmpty(fileData.SalePrice)) {
                _buyFileSalePriceLabel.text = fileData.SalePrice;
            }
        }

        // Textures and items are set first, then the layout, which reads the items' data, then the
        // possible jump into a scenario.
        SetTexture(stageData, fileData);
        SetScenarioButton();
        UpdateFileState();
        MoveNextScene(initType);

        // チュートリアル４
        bool isPlayTutorial = false;
        // The detail-page flag is set before the tutorial check, so this step runs once even if no
        // tutorial is shown.
        if (PlayerPrefs.GetInt("kuserdetect2clearfile00",0) == 1 && 
            PlayerPrefs.GetInt("kuserdetect2clearfile00detailmappage",0) == 0) {
            // 最初の章を見てこの画面に戻ってきた
            PlayerPrefs.SetInt("kuserdetect2clearfile00detailmappage", 1);
            isPlayTutorial = csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2MapDetailPageClearFile00, string.Empty, (info) => {
                UpdateTicketCountToButton();
            });
            
        }

        // A tutorial run marks this file's first-show flag, so the introduction message does not
        // also appear.
        if (isPlayTutorial) {
            PlayerPrefs.SetInt("kuserdetect2firstshowfile_" + fileData.SceStageId, 1);
        } else {
            // この章区切りを初見なら説明を出す
            csStageMessageInfo messageInfo = GM.StrMgr.StageMessage.getInfo(fileData.SceStageId);
            int pastStageIdFirstShow = PlayerPrefs.GetInt("kuserdetect2firstshowfile_" + fileData.SceStageId, 0);

            // The message shows once per stage ID and only for an unbought file with message info;
            // otherwise only a debug line is written.
            if (messageInfo != null && pastStageIdFirstShow == 0 && !CheckIfThisItemWasBought(fileData.CoinId)) {
                PlayerPrefs.SetInt("kuserdetect2firstshowfile_" + fileData.SceStageId, 1);
                csStageBodyMessage.Show(messageInfo, csStageBodyMessage.ViewType.FileFirstView, this.gameObject, 10);
            } else {
                Debug.Log("Message info Not found. stage id = " + fileData.SceStageId);
            }
        }
    }

    private void MoveNextScene(csStoryMap.InitType initType) {

        switch (initType) {
            case csStoryMap.InitType.Detect2FileDetailPage:
    				// Only this case sets alpha to 1; the other cases leave the page hidden and
    				// move into a scenario.
    				GM.SoundMgr.playBGM("Project/Detect2/Sound/bgm_top");
                    GetComponent<UIPanel>().alpha = 1f;
            break;

            case csStoryMap.InitType.Detect2ReinvestigatePage:

            var curInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
            var scenarioData = curInfo.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.Reinvestigate);

            OnPlayScenarioAfterTransition(scenarioData);
            break;

            case csStoryMap.InitType.Detect2LastDoubtPage:

            // Plays the true ending unless it is locked while the another ending is open.
            DetectScenarioData lastDoubtData = trueEndingData;
            if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("0")) {
                lastDoubtData = anotherEndingData;
            }
            OnPlayScenarioAfterTransition(lastDoubtData);

            break;

            case csStoryMap.InitType.Detect2TutorialFailLiar:
                // ストー離反結果画面を表示。連鎖して同じシーンを起動
                csStoryResultSwapData resultData = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectLiars);
                // Builds a Liars result for this stage and starts the file's story with the fourth
                // flag and the result data. It then moves to the result scene without a stack
                // entry.
                resultData.DetectData.setLiartStageId(fileData.SceStageId);
                resultData.DetectData.setIsLiarsFromBad();

                GameHandlerDetectSec.moveToStory(fileData.SceStageId, true, false, true, null, resultData);

                GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, resultData);
            	
            break;
        }
    }

    private bool CheckIfThisItemWasBought(string coinId) {
        // A coin ID counts as bought when it is null, empty or "-1", the value the purchase
        // callbacks write. For example, "-1" gives true and "C12" gives false.
        return string.IsNullOrEmpty(coinId) || coinId.Equals("-1");
    }

    #endregion

    #region Detect manner.

    public void sendUnlockStageEnd(string stageId) {
        string[] aKeyWords = new string[] { "sce_stage_id", stageId };
        // Asks the server to unlock this file's endings; receiveData handles the reply.
        GM.NetMgr.SendPacket(aKeyWords, csNetManager.Url_Type.STUnlockStageEnd, this.gameObject, receiveData);
    }
    private bool receiveData(csNetManager.Url_Type type, string jsonStr) {
        // An empty or null reply returns false; a reply that fails jsoResultCheck returns
        // true without touching the state.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
            return false;

        JSONObject jsonObj = new JSONObject(jsonStr);
        if (!jsoUtil.jsoResultCheck(jsonObj))
            return true;

        switch (type) {
            case csNetManager.Url_Type.STUnlockStageEnd:
                string resultStr = jsoUtil.jsoStringRead(jsonObj, "res_data", "result");
                // Result S unlocks both endings locally and rebuilds the layout through
                // UpdateFileState; any other result sends the player to the title with a data
                // error.
                if (resultStr.Equals("S")) {
                    fileData.EndCoinId = "-1";
                    trueEndingData.IsLock = "0";
                    anotherEndingData.IsLock = "0";
                    UpdateFileState();
                } else {
                    GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000024"), 7405);
                    return true;
                }
                break;

        }

        return true;
    }
    #endregion
}
