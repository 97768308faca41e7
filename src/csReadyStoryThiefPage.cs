using UnityEngine;

/// <summary>
/// init must run before Start, which reads _data without a null check.
/// </summary>
public class csReadyStoryThiefPage : csFullSCComponentBase {

  [SerializeField]
  private UILabel _labelStageTitle;

  [SerializeField]
  private UILabel _labelStageSubTitle;

  private csReadyStorySwapData.Thief _data;






  #region MainFlow
  // <summary>
  // Start
  // </summary>
	protected override void Start() {
    base.Start();

    _labelStageTitle     .text = _data.StageTitle;
    _labelStageSubTitle  .text = _data.StageSubTitle;

	}
  #endregion

  #region impl
  public void init(csReadyStorySwapData.Thief data) {
    _data = data;
  }

  #endregion

  #region  On Event

  public void OnMoveBack() {
    GM.MovePrevScene();
  }

  public void OnMoveStory() {
    UnityEngine.Debug.Log("MOVEMOVE = " + _data.StageId);
    // The chapter plays as the map plays it, from where the server has the player.
    GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, _data.StageId, 0);
  }
  #endregion
}
