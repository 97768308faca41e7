/*
 * Ready screen whose behaviour branches on C.kPROJECT. Under THIEF, Awake plays the show animation
 * and every input handler stays locked until the evEndShowAnimation event clears _isActionLock;
 * other projects unlock at once. Start takes the scene id from the current story info for THIEF
 * and MONEY and otherwise relies on Init. OnMoveStory charges HP or tickets through
 * GameHandlerThief.useTicket, and a success goes to MoveStoryAnimation, which loads the story
 * directly or, under THIEF, plays the exit animation and records LoadStory.
 */
using UnityEngine;
using System;

// 스토리 READY 화면
public class csReadyStoryPage : csFullSCComponentBase {

  [SerializeField]
  private UILabel _labelTitleNumber;
  [SerializeField]
  private UILabel _labelTitle;

  private string _strTitleNumber;
  private string _strTitle;
  private string _strParamSceneId;


  private NextSceneType _nextScene = NextSceneType.None;

  private bool          _isUsedHPTicket;
  private bool          _isNetabare;

  [SerializeField]
  private UIToggle      _toggleAutoSaveInfo;
  [SerializeField]
  private UIToggle      _toggleAutoHP;

  [SerializeField]
  private UnityEngine.Animation _anim;

  // class:method==opening=====================================================

  private enum NextSceneType {
    None, 
    Prev,
    LoadStory,
  }

  private bool _isActionLock = true;

  // <summary>
  // Awake
  // </summary>
  protected override void Awake() {
    base.Awake();

    if(C.kPROJECT != C.PROJECT.THIEF) {
      _isActionLock = false;
    }
    else {
      PlayAnimation("ReadyStoryShow", false);
    }
  }

  private bool PlayAnimation(string key, bool isReverse) {
    // Reverse playback runs at -1.8 speed starting from the clip's length, so it plays backwards
    // from the last frame; forward playback starts at time 0 at normal speed.
    _anim.GetComponent<UnityEngine.Animation>()[key].speed = isReverse ? -1.8f : 1.0f;
    _anim.GetComponent<UnityEngine.Animation>()[key].time  = isReverse ? _anim.GetComponent<UnityEngine.Animation>()[key].length : 0.0f;
    _anim.Play(key);
    return true;
  }

  private bool IsPlaying() {
    // Outside THIEF, or with no Animation assigned, input is never blocked by playback.
    if(C.kPROJECT != C.PROJECT.THIEF) {
      return false;
    }

    if(_anim == null) {
      return false;
    }

    return _anim.isPlaying;
  }

  
  // <summary>
  // Start
  // </summary>
  protected override void Start() {
    if(C.kPROJECT == C.PROJECT.THIEF) {
      _strParamSceneId = GM.GameInfo.CurrentStoryInfo.SceMasterId;
      // THIEF toggles start from the saved game-info settings, which OnChangeAutoHP and
      // OnChangeAutoInfo write back.
      _toggleAutoHP.value = GM.GameInfo.AutoUseTicket;
      _toggleAutoSaveInfo.value = GM.GameInfo.AutoSaveInfo;
    }
    else if(C.kPROJECT == C.PROJECT.MONEY) {
      _strParamSceneId = GM.GameInfo.CurrentStoryInfo.SceMasterId;
    }
    else if(string.IsNullOrEmpty(_strParamSceneId)) {
      // Other projects only log when Init supplied no id, and UpdateView still runs.
      Debug.Log("GROUP ID IS NULL");
    }
    UpdateView();
  }

  #region impl
  public void Init(string strParamSceneId, string title) {
    _strParamSceneId = strParamSceneId;
    _strTitle = title;
  }

  public void Init(string strParamSceneId, string titleNumber, string title) {
    Init(strParamSceneId, title);
    _strTitleNumber = titleNumber;
  }

  #endregion

  private void UpdateView() {
    if(C.kPROJECT == C.PROJECT.THIEF) {
      // The chained assignment puts _strTitle into both labels.
      _labelTitleNumber.text =
      _labelTitle      .text = _strTitle;
    }
    else if(C.kPROJECT == C.PROJECT.DETECT) {
      _labelTitleNumber.text =
      _labelTitle      .text = _strTitle;
    }
    else if(C.kPROJECT == C.PROJECT.MONEY) {
      // The localized template has its placeholders replaced: @1d by stage number, @2d by scene
      // number, @1s by stage title; "@1d-@2d @1s" with 3, 2 and "Dawn" gives "3-2 Dawn".
      string stageName = csGameManager.GetLocalString("TE000002");
      stageName = stageName.Replace("@1d", GM.GameInfo.CurrentStoryInfo.StageNo);
      stageName = stageName.Replace("@2d", GM.GameInfo.CurrentStoryInfo.SceneNo);
      stageName = stageName.Replace("@1s", GM.GameInfo.CurrentStoryInfo.StageTitle);
      _labelTitle.text = stageName;
    }
    else {
      _labelTitleNumber.text =
      _labelTitle      .text = _strTitle;
    }
  }

  private void moveToStory(bool isUsedHPTicket, bool isNetabare) {
    // The load-story data returns to the top page; only THIEF attaches the ticket and spoiler
    // flags.
    var nextSceneData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, 1, 0, _strParamSceneId);

    if(C.kPROJECT == C.PROJECT.THIEF) {
      nextSceneData.setData(isUsedHPTicket, isNetabare);
    }

    GM.MoveScene(csGameManager.SceneState.LOAD_STORY, nextSceneData);
  }

  private void moveToShop() {
    // The shop records READY_STORY as the scene to return to.
    GM.MoveScene(csGameManager.SceneState.SHOP, new csSceneSwapData(csGameManager.SceneState.READY_STORY, 0, 0));
  }

  private void MoveStoryAnimation(bool isUsedHPTicket, bool isNetabare) {
    _isUsedHPTicket = isUsedHPTicket; 
    _nextScene      = NextSceneType.LoadStory;

    if(C.kPROJECT != C.PROJECT.THIEF) {
      moveToStory(_isUsedHPTicket, isNetabare);
    }
    else {
      PlayAnimation("ReadyStoryED", false);
    }
  }

  //
  // On Events
  // 
  public void OnMoveStory() {
    if(_isActionLock == true) { return; }
    if(IsPlaying() == true) { return; }

    var gameInfo = GM.GameInfo;

      // Non-THIEF projects charge one ticket; THIEF charges the current story's NeedHPTicket.
      int hpTicket = 1;
      if(C.kPROJECT == C.PROJECT.THIEF) {
        hpTicket = gameInfo.getCurrentStoryInfo<StoryInfoThief>().NeedHPTicket;
      }

      GameHandlerThief.useTicket(hpTicket, gameInfo.StatusInfo.HP, gameInfo.AutoUseTicket, gameInfo.StatusInfo.Coin,
        delegate() {
          // The first callback records no ticket use, the second records a ticket used, and the
          // third opens the shop.
          MoveStoryAnimation(false, false);
        },
        delegate() {
          MoveStoryAnimation(true, false);
        }, 
        delegate() {
          moveToShop();
        }, null);
  }
  
  public void OnMovePrev() {
    if(_isActionLock == true) { return; }
    if(IsPlaying() == true) { return; }

    // Records Prev before leaving.
    _nextScene = NextSceneType.Prev;
    GM.MovePrevScene();
  }

  public void OnThiefInfoHelp() {
    // The help popups check only the action lock, not whether an animation is playing.
    if(_isActionLock == true) { return; }

    csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("ST000004"));
  }

  public void OnThiefHPHelp() {
    if(_isActionLock == true) { return; }

    csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("ST000005"));
  }

  public void OnChangeAutoHP() {
    if(_isActionLock == true) { return; }

    GM.GameInfo.AutoUseTicket = _toggleAutoHP.value;
  }

  public void OnChangeAutoInfo() {
    if(_isActionLock == true) { return; }

    GM.GameInfo.AutoSaveInfo = _toggleAutoSaveInfo.value;
  }

  //
  // Event callback
  // 

  /// <summary>
  /// READY STORY 꿈 내려오는 애니메이션이 끝남
  /// </summary>
  public void evEndShowAnimation() {
    // Called when the show animation ends and unlocks every input handler.
    _isActionLock = false;
  }
  
}
