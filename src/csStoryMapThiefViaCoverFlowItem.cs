/*
 * Manages one cover-flow card, loading or dropping its stage thumbnail according to the position
 * status the controller sets. A card in any near status waits _waitDuration, then loads the
 * texture, chooses a monotone or normal shader from the stage status, and fades the thumbnail in
 * over the loading sprite. An Other card drops its texture, returns to the loading look and
 * disables itself until the controller enables it again. SetPositionStatus restacks widget depths
 * so nearer cards draw on top. OnPlayCurrent picks the stage to start, and moveStoryProc passes
 * the coin spend outcomes on to scene moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csStoryMapThiefViaCoverFlowItem : MonoBehaviour {

    /// <summary>
    /// Order matters: SetPositionStatus multiplies the value by 100 for depth, so Center (4) draws
    /// at 400 and above, over Both (3) at 300 and above, and so on.
    /// </summary>
    public enum PositionStatusTypes {
        None,
        Other,
        Both2,
        Both,
        Center,
    }

    /// <summary>
    /// Shared by every card; it counts released thumbnails, and the 11th release unloads unused
    /// assets, runs a GC and restarts the count.
    /// </summary>
    static int releaseTextureCount = 0;

    public UIWidget _widget;
    public GameObject _content;
    public UISprite _spriteBG;
    public UISprite _spriteBGFrame;
    public UITexture _textureThumbnail;
    public csStoryMapThiefPlayBtn _playBtn;
    public GameObject _objNotCompleted;
    public UISprite _spriteLockBg;
    public UISprite _spriteLock;
    public UISprite _spriteNowLoading;
    /// <summary>
    /// These four values are seconds, applied through Time.deltaTime.
    /// </summary>
    public float _showDelay = 0.5f;
    public float _waitDuration = 0.4f;
    public float _thumbnailFadeDuration = 0.4f;
    public float _playBtnFadeDuration = 0.2f;
    public int index { get; set; }
    // -----
    private List<ThiefStageData> _listStageData = new List<ThiefStageData>();
    /// <summary>
    /// Set once the Other reset has run, so the reset happens only once per visit to Other.
    /// </summary>
    private bool _isInitCompleted = false;
    private float _loadWait = 0f;
    /// <summary>
    /// Set once the thumbnail has fully faded in; non-Other frames then do nothing more.
    /// </summary>
    private bool _isLoadCompleted = false;
    private ThiefStageData _stageData;
    private bool _isPublic;
    private PositionStatusTypes _positionStatus = PositionStatusTypes.None;
    public ThiefStageData StageData {
        get {
            return _stageData;
        }
    }
    // =========================================================================
    /// <summary>
    /// 予約ポップアップ
    /// </summary>
    private csStoryMapThiefSelectLastPopup _selectLastPopup = null;
    // -------------------------------------------------------------------------
    // Use this for initialization
    void Start () {
        _widget.alpha = 1f;
	}	
	// Update is called once per frame
	void Update () {
        // Play Button ----------
        if (_positionStatus == PositionStatusTypes.Center) {
            // With the 0.2 s default, each frame at 60 fps adds about 0.083, so the button is
            // fully shown after 0.2 s.
            float playBtnProgress = (1f / _playBtnFadeDuration) * Time.deltaTime;
            _playBtn.alpha = Mathf.Clamp01(_playBtn.alpha + playBtnProgress);
        } else { // Center 以外
            _playBtn.alpha = 0f;
        }
        // ----------
        if (_positionStatus == PositionStatusTypes.Other) {
            if( _isInitCompleted) {
                return;
            }
            _loadWait = 0f;
            if( null != _textureThumbnail.mainTexture) {
                releaseTextureCount++;
                if( releaseTextureCount > 10) {
                    Resources.UnloadUnusedAssets();
                    GC.Collect();
                    releaseTextureCount = 0;
                }
            }
            _textureThumbnail.mainTexture = null;
            _textureThumbnail.alpha = 0f;
            _spriteNowLoading.gameObject.SetActive(true);
            _spriteNowLoading.alpha = 1f;
            _playBtn.alpha = 0f;
            _isInitCompleted = true;
            _isLoadCompleted = false;
            // Stops Update entirely; the controller enables the card again when it leaves Other.
            this.enabled = false;
        } else {
            if( _isLoadCompleted) {
                return;
            }
            // Cleared so that a later return to Other runs the reset again.
            _isInitCompleted = false;
            // With the 0.4 s default, the value reaches exactly 1 after 0.4 s out of Other; the
            // clamp makes the equality test reachable.
            _loadWait = Mathf.Clamp01(_loadWait + (1f / _waitDuration) * Time.deltaTime);
            if (_loadWait == 1f) {
                // The load happens on the first frame the wait reaches 1; later frames only fade.
                if( null == _textureThumbnail.mainTexture ) {
                    string thumbPath = "THUMB/" + _stageData.Thumbnail;
                    _textureThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(thumbPath);
                    _textureThumbnail.alpha = 0f;
                    // Locked, preview and mission stages get the monotone shader and the
                    // not-completed overlay; every other status gets the normal shader and no
                    // overlay.
                    if (_stageData.Status == ThiefStageData.StageStatus.locked || _stageData.Status == ThiefStageData.StageStatus.preview ||
                        _stageData.Status == ThiefStageData.StageStatus.mission ) {
                        _textureThumbnail.shader = Shader.Find("SixDoubts/Story/Monotone");
                        _objNotCompleted.SetActive(true);
                    } else {
                        _textureThumbnail.shader = Shader.Find("Unlit/Transparent Colored");
                        _objNotCompleted.SetActive(false);
                    }
                } else {
                    if (_textureThumbnail.alpha < 1f) {
                        _textureThumbnail.alpha = Mathf.Clamp01(_textureThumbnail.alpha + (1f / _thumbnailFadeDuration) * Time.deltaTime);
                        // Cross-fades: the loading sprite fades out as the thumbnail fades in.
                        _spriteNowLoading.alpha = 1f - _textureThumbnail.alpha;
                    } else {
                        _isLoadCompleted = true;
                    }
                }
            }
        }
    }

    public void SetStageData(ThiefStageData stageData, bool isPublic) {
        _stageData = stageData;
        _isPublic = isPublic;
        // The play button shows only when the season is public and the stage is readable.
        bool isShowPropgress = _isPublic && stageData.IsCanRead;
        _playBtn.setShowFlag(isShowPropgress);
    }

    public void addStageData(ThiefStageData stageData) {
        _listStageData.Add(stageData);
    }

    /// <summary>
    /// For a merged card, the first stage becomes the displayed StageData and also the first entry
    /// of the list.
    /// </summary>
    public void SetStageDatas(ThiefStageData stageData, bool isPublic) {
        _isPublic = isPublic;
        bool isShowPropgress = isPublic;
        _stageData = stageData;
        _listStageData.Add(stageData);
        if (stageData.IsCanRead == false) {
            isShowPropgress = false;
        }
        _playBtn.setShowFlag(isShowPropgress);
    }

    public void SetPositionStatus(PositionStatusTypes positionStatus) {
        // The controller calls this every frame; the guard limits the depth and progress work to
        // real changes.
        if (_positionStatus != positionStatus) {
            _positionStatus = positionStatus;
            if (_positionStatus == PositionStatusTypes.Center) {
                _playBtn.setProgress(_stageData.Progress);
            }
            // Nine widgets get consecutive depths, e.g. Both gives 300 through 308.
            int depth = (int)positionStatus * 100;
            _spriteBG.depth = depth++;
            _spriteNowLoading.depth = depth++;
            _textureThumbnail.depth = depth++;
            _spriteBGFrame.depth = depth++;
            _playBtn._spriteBack.depth = depth++;
            _playBtn._spriteCircle.depth = depth++;
            _playBtn._spritePlay.depth = depth++;
            _spriteLockBg.depth = depth++;
            _spriteLock.depth = depth++;
            // Other hides the whole widget and deactivates its content.
            _widget.alpha = (positionStatus == PositionStatusTypes.Other) ? 0f : 1f;
            _content.SetActive(!(positionStatus == PositionStatusTypes.Other) );
        }
    }

    public void OnPlayCurrent() {
        // A card from a non-public season ignores presses.
        if( _isPublic == false) {
            return;
        }
        if( _listStageData.Count > 0) {
            // 予約があるかどうかの判定 ===========
            foreach (ThiefStageData stageData in _listStageData) {
                if(stageData.Status == ThiefStageData.StageStatus.reading) {
                    MyDebug.Log(" reading stage id = " + stageData.StageIdFromMasterId );
                    moveStoryProc(stageData);
                    return;
                }
            }
            // ----------
            _selectLastPopup = csStoryMapThiefSelectLastPopup.show(_listStageData, moveStoryProc, () => { });
        } else {
            moveStoryProc(_stageData);
        }
    }

    private void moveStoryProc( ThiefStageData data) {
        // Of the four callbacks, the second subtracts the coins locally and defers the move by a
        // frame, and the third and fourth close the popup if one is open; the fourth also reloads
        // the story map without stacking.
        GameHandlerThief.useCoinForStory(
            data.NeedCoin,
            data.StageIdFromMasterId,
            () => {
                GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, data.StageIdFromMasterId, data.NeedCoin);
            },
            () => {
                C.GM().GameInfo.StatusInfo.subCoinForThief(data.NeedCoin);
                StartCoroutine(delayMoveMainStory(data));
            },
            () => {
                if( _selectLastPopup != null) {
                    _selectLastPopup.removePopup();
                }
            },
            () => {
                csSceneSwapData swapData = new csSceneSwapData(csGameManager.SceneState.STORY_MAP, (byte)17, (byte)0);
                C.GM().MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swapData);
                if (_selectLastPopup != null) {
                    _selectLastPopup.removePopup();
                }
            },
            false
        );
    }

    private IEnumerator delayMoveMainStory(ThiefStageData data) {
        // Waits one frame before the scene move, then one more after it.
        yield return null;
        GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, data.StageIdFromMasterId, data.NeedCoin);
        yield return null;
    }
}
