/*
 * Shows the pre-story screen for one scene, using the data passed to Init, which has to be called
 * before Start reads _data. Awake adds a download-only, retry-mode download manager, hides the
 * content and shows loading. updateView either shows an error popup that returns home or derives
 * three title images from the scene id. It then either downloads the background and polls the
 * download manager each frame until it finishes, or loads a local default; both paths reveal the
 * content and stop loading. OnMoveStory spends HP or a ticket, and otherwise offers a tutorial, a
 * shop prompt or the HP charge popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csReadyStoryMoneyPage : csFullSCComponentBase {
  [SerializeField]
  private UITexture _texBG;

  [SerializeField]
  private UITexture _texStageSubTitle;
  [SerializeField]
  private UITexture _texStageTitle;
  [SerializeField]
  private UITexture _texSceneSubTitle;

  [SerializeField]
  private UITexture _texRetryDobonPoint;

  [SerializeField]
  private GameObject _objLabelMessage;

  [SerializeField]
  private UILabel _labelStageSubTitle;
  [SerializeField]
  private UILabel _labelStageTitle;
  [SerializeField]
  private UILabel _labelSceneSubTitle;

  [SerializeField]
  private GameObject _contents;
  
  [SerializeField]
  private GameObject _objBtn;
  


  private csDownloadManager _downloadManager;
  private csReadyStorySwapData _data;
  private string _strBGFileName { get; set; }

  protected override void Awake() {
    base.Awake();
    _downloadManager = gameObject.AddComponent<csDownloadManager>();
    _downloadManager.IsDownloadOnly = true;
    _downloadManager.IsRetryMode = true;
    _contents.SetActive(false);
    GM.DrawLoading();
  }

  protected override void Start() {
    base.Start();
    csMoveSceneAnimation.FadeInStar();

    // The button is hidden only when data exists and its MoneyData.IsNoBtn is true; with no data
    // it stays visible.
    _objBtn.SetActive(_data == null || _data.MoneyData.IsNoBtn == false);

    updateView();
  }

  public void Init(csReadyStorySwapData data) {
    _data = data;
  }

  private void updateView() {
    if (_data == null || string.IsNullOrEmpty(_data.MoneyData.SceMasterId) == true ||
        _data.MoneyData.SceMasterId.Length < ("01_01_01_01_01".Length)) {
      GM.StopLoading();
      csPopup.showFitPopupOK(string.Empty, csGameManager.GetString("ER000001"), csGameManager.GetString("ER000008"), 
          delegate(string key) {
            GM.MoveSceneHome();            
          },

          delegate(string key) {
            GM.MoveSceneHome();
          },
          null);

      return;
    }

    // Keeps the first nine characters and appends the fixed ending, so "03_07_12_05_02" gives
    // "03_07_12_01_01".
    var stageId = _data.MoneyData.SceMasterId.Substring(0, ("01_01_01_".Length)) + "01_01";

    // Takes the two characters at index 6; for "03_07_12_05_02" that is "12", giving
    // "img_story_stage_12".
    string imageNameSubTitle = "img_story_stage_" + _data.MoneyData.SceMasterId.Substring("01_01_".Length, "01".Length);
    _texStageSubTitle.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("TITLES/" + imageNameSubTitle);
    _texStageSubTitle.MakePixelPerfect();

    string stageIdTitle = "img_story_title_" + stageId;
    _texStageTitle.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("TITLES/" + stageIdTitle);
    _texStageTitle.MakePixelPerfect();

    // The two characters at index 9 ("05" in the example) go through csAssistFunc.ToInt and back
    // to a string before forming the chapter image name.
    string imageNameEpiTitle = "img_story_chap_" + csAssistFunc.ToInt(_data.MoneyData.SceMasterId.Substring("01_01_01_".Length, "01".Length)).ToString();
    _texSceneSubTitle.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("TITLES/" + imageNameEpiTitle);
    _texSceneSubTitle.MakePixelPerfect();

    // 배경


    if (!string.IsNullOrEmpty(_data.MoneyData.SceneThumbnailUrl)) {
      // The same file name is used as the download target here and to load the texture from the
      // documents folder in checkImage.
      _strBGFileName = csAssistFunc.ConvertUrlImageToOnlyFilename(_data.MoneyData.SceneThumbnailUrl);

      _downloadManager.addDownloadStoryTexture(
          _data.MoneyData.SceneThumbnailUrl,
          "BG/",
          _strBGFileName,
          _data.MoneyData.SceneThumbnailVer, (int)C.kSC_WIDTH, (int)C.kSC_HEIGHT, gameObject, null);
      // Content stays hidden and loading stays on until checkImage finds no pending downloads.
      StartCoroutine(checkImage());
    }
    else {
      // Without a thumbnail URL, a local background is shown straight away and the page is
      // revealed in the same frame.
      _texBG.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("BG/04_rou");
      _texBG.MakePixelPerfect();
      _contents.SetActive(true);
      GM.StopLoading();
    }

    // With the serialized retry flag set and a DobonPoint status, the retry image replaces the
    // message and all three title textures.
    if(_isSelectRetryMode) {
      StoryInfoMoney storyInfoMoney = GM.GameInfo.getCurrentStoryInfo<StoryInfoMoney>();
      if(storyInfoMoney.NoMapStatus == StoryInfoMoney.MoneyNoMapStatus.DobonPoint) {
        _texRetryDobonPoint.gameObject.SetActive(true);
        _objLabelMessage       .SetActive(false);

        _texStageSubTitle .gameObject.SetActive(false);
        _texStageTitle    .gameObject.SetActive(false);
        _texSceneSubTitle .gameObject.SetActive(false);
      }
    }
  }

  [SerializeField]
  private bool _isSelectRetryMode = false;



  private void moveToStory(bool isUsedHPTicket, bool isNetabare) {
    var nextSceneData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, 1, 0, _data.MoneyData.SceMasterId);
    GM.MoveScene(csGameManager.SceneState.LOAD_STORY, nextSceneData);
  }

  private void moveToShop() {
    // Goes to the shop without pushing this scene on the scene stack.
    GM.MoveSceneNoStack(csGameManager.SceneState.SHOP, new csSceneSwapData());
  }

  //
  // On Events
  // 

  public void OnMoveStory() {
    var gameInfo = GM.GameInfo;
    
    // Both callbacks continue to the next main story with the scene's HP cost; the returned flag
    // decides which fallback below runs.
    bool hasTicket = GameHandlerMoney.useTicket(_data.MoneyData.NeedHp, gameInfo.StatusInfo.HP, gameInfo.AutoUseTicket, gameInfo.StatusInfo.Coin,
       delegate() {
         GameHandlerMoney.moveNextStory(csGameManager.SceneState.TOPPAGE, StoryType.MAINSTORY, _data.MoneyData.SceMasterId, _data.MoneyData.NeedHp);
       },
       delegate() {
         GameHandlerMoney.moveNextStory(csGameManager.SceneState.TOPPAGE, StoryType.MAINSTORY, _data.MoneyData.SceMasterId, _data.MoneyData.NeedHp);
       }, null);



    // If an HPZero tutorial starts, it gets a callback that reruns OnMoveStory, and this call
    // stops here.
    if(hasTicket == false && csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.HPZero, Application.loadedLevelName, delegate(csTutorialMasterInfo tutorialMasterInfo) { OnMoveStory();}) == true) {
        return;
    }

    if(hasTicket == false && GM.GameInfo.StatusInfo.Coin <= 0 ) {
      csPopup.showFitPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("CM000065"),
           delegate(string key) {
             C.GM().MoveSceneNoStack(csGameManager.SceneState.SHOP, new csSceneSwapData());
           },
           delegate(string key) { }, csGameManager.GetString("CM000058"));
    }
    else if(hasTicket == false) {

      // The second callback retries OnMoveStory after a charge; the third starts a free charge
      // with empty result handlers.
      csHpChargePopupBase.showHpChargePopup(
          csHpChargePopupBase.Scene.Top,
          GM.GameInfo.StatusInfo.Coin, _data.MoneyData.NeedHp,
          GM.GameInfo.AutoUseTicket,
          _data.MoneyData.SceMasterId,
          delegate() {
          },
          delegate() {
            OnMoveStory();
          },
          delegate() {
            GameHandlerMoney.chargeFree(
              delegate(SocialTypes socialType) {
              },
              delegate() {
              });
          }
          );
    }
  }

  public void OnMoveMap() {
    // All three of these map, stage and scene list handlers go to the login scene without
    // stacking.
    GM.MoveSceneNoStack(csGameManager.SceneState.LOGIN, new csSceneSwapData());
  }



  public void OnMoveStageList() {
    GM.MoveSceneNoStack(csGameManager.SceneState.LOGIN, new csSceneSwapData());
  }

  public void OnMoveSceneList() {
    GM.MoveSceneNoStack(csGameManager.SceneState.LOGIN, new csSceneSwapData());
  }

  public void OnMovePrev() {
    // The previous scene is entered only from the fade-out completion callback.
    csMoveSceneAnimation.FadeOutAlpha(
        delegate(csMoveSceneAnimation anim) {
          GM.MovePrevScene();
        });
  }

  IEnumerator checkImage() {
    // Waits one frame before each check; while downloads are pending it starts a fresh coroutine
    // for the next frame.
    yield return null;

    if (_downloadManager.checkHaveDownloadCount()) {
      StartCoroutine(checkImage());
    }
    else {
      string path = ResourcesLoadFromLocal.pathForDocumentsFile("BG/" + _strBGFileName);
      // Reads the downloaded background from the documents path as RGBA32, then reveals the
      // content.
      _texBG.mainTexture = ResourcesLoadFromLocal.loadTextureFromZmgFile(path, TextureFormat.RGBA32);
      _texBG.MakePixelPerfect();
      _contents.SetActive(true);
      GM.StopLoading();
    }
  }

}
