/*
 * Builds one entry in the person panel's stage lineup. createInstanceFromPrefab loads the prefab
 * and stores the stage data through Init, and Start fills the labels and chooses between a locked
 * look (lock marker and monochrome picture) and an unlocked one (badge and colour picture).
 * Tapping an unlocked entry hands four callbacks to GameHandlerThief.useCoinForStory, which picks
 * the one to run; the confirm path asks before spending coins and opens the side story a frame
 * later.
 */
using UnityEngine;
using System.Collections;

public class csInformationPersonListItem : csThiefListItemBase
{
    [SerializeField] UILabel        _noLabel;
    [SerializeField] UILabel        _titleLabel;
    [SerializeField] UISprite       _spriteIcon;
    [SerializeField]   UITexture    _textureCharcter;   // スターキャラ画像
    [SerializeField]   UITexture    _textureCharcterMonotone; // スターキャラ画像無彩版
    [SerializeField]   GameObject   _objectLock;        // ロック状態表示用


    ThiefSideMasterData _sideMasterData;

    /// <summary>
    /// Sprite names for the two badge states; an entry that is neither new nor unread hides the
    /// badge.
    /// </summary>
    static string kSPRITENAME_ICON_NEW   = "img_home_ssbadge_new"; // 未読バッジ
    static string kSPRITENAME_ICON_UNREAD= "img_home_ssbadge_non"; // 未見バッジ
    static string kFILENAME_CHARCTER     = "img_sum_";             // スターキャラ画像のファイル名


    // インスタンス
    public static csInformationPersonListItem createInstanceFromPrefab(ThiefSideMasterData sideMasterData)
    {
        csInformationPersonListItem instance = csAssistFunc.LoadTargetProjectPrefab<csInformationPersonListItem>(C.MAINROOT(),
                                                                                                                  "Information",
                                                                                                                  "InformationPersonListItem");
        instance.Init(sideMasterData);

        return instance;
    }

    void Start ()
    {
        _noLabel.text    = _sideMasterData.StageSubTitle;
        _titleLabel.text = _sideMasterData.StageTitle;

        // スターキャラ画像
        string strImgName = "THUMB/" + _sideMasterData.ThumbnailForSeasonMap;

        // ロックされている場合
        if(_sideMasterData.IsLocked)
        {
            _objectLock.gameObject.SetActive(true);
            _spriteIcon.gameObject.SetActive(false);
            _textureCharcter.gameObject.SetActive(false);
            _textureCharcterMonotone.gameObject.SetActive(true);

            _textureCharcterMonotone.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(strImgName);
            // If the texture cannot be loaded the picture object is hidden rather than shown
            // empty.
            if(_textureCharcterMonotone.mainTexture == null){
                _textureCharcterMonotone.gameObject.SetActive(false);
            }
        }
        else
        {
            _objectLock.gameObject.SetActive(false);

            // バッジ
            if(_sideMasterData.IsNew)
            {
                // A stage that is both new and unread shows the new badge, since this check comes
                // first.
                _spriteIcon.spriteName = kSPRITENAME_ICON_NEW;
            }
            else if(_sideMasterData.IsUnRead)
            {
                _spriteIcon.spriteName = kSPRITENAME_ICON_UNREAD;
            }
            else
            {
                _spriteIcon.gameObject.SetActive(false);
            }

            _textureCharcter.gameObject.SetActive(true);
            _textureCharcterMonotone.gameObject.SetActive(false);

            _textureCharcter.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(strImgName);
            if(_textureCharcter.mainTexture == null){
                _textureCharcter.gameObject.SetActive(false);
            }
        }
    }

    void Init(ThiefSideMasterData sideMasterData)
    {
        _sideMasterData = sideMasterData;
    }

    // セレクトボタン
    public void OnSelectedItem()
    {
        // アニメーション中は処理しない
        if (csThiefCloseButton.IsAnimating) { return; }

        // ロックされていない場合
        if(_sideMasterData.IsLocked == false)
        {
            int    random_event_id = _sideMasterData.NeedCoin;
            string story_id        = _sideMasterData.StageId;
            // Opens the side story directly, telling moveSideStory whether the current scene is
            // the story map.
            GameHandler.Proc proc1 = () =>
            {
                bool isStoryMap = (C.GM().eSceneState == csGameManager.SceneState.STORY_MAP); // ストーリーのサイドストーリー一覧から選択したか
                GameHandlerThief.moveSideStory(
                    csGameManager.SceneState.STORY_MAP,
                    _sideMasterData.StageId,
                    _sideMasterData.NeedCoin,
                    isStoryMap
                );
            };
            GameHandler.Proc proc2 = () =>{
                // ポップアップ表示
                string confirmMessage = csGameManager.GetString("ST000048").Replace("@d", (_sideMasterData.NeedCoin/100).ToString());
                string popupKey = string.Empty;
                string message = confirmMessage;
                csPopup.PopupActionYes    actionYes = (string key) =>
                {
                    // コイン減らす
                    C.GM().GameInfo.StatusInfo.subCoinForThief(_sideMasterData.NeedCoin);
                    StartCoroutine(delayMoveSideStory(_sideMasterData));
                };
                // The no-op answer is created once and shared by every entry through the static
                // field.
                if(msActionNo == null){
                    msActionNo = (string key)=>{};
                }
                csPopup.showPopupYESNO(popupKey,        // title
                                       string.Empty,    // btnYesLabel
                                       message,         // description
                                       actionYes,       // action
                                       msActionNo,      // lambda
                                       null,
                                       null);
            };
            // Shared no-op callback, created on first use and reused by every entry.
            if (msHandlerDoNothing == null) {
                msHandlerDoNothing = () => { };
            }
            GameHandler.Proc proc3 = msHandlerDoNothing;
            if (msHandlerSendEvent == null) {
                // This callback sends the "kobmapbadgerefresh" event; it is likewise created once
                // and shared.
                msHandlerSendEvent = () => { csGameManager.SendEvent("kobmapbadgerefresh"); };
            }
            GameHandler.Proc proc4 = msHandlerSendEvent;
            GameHandlerThief.useCoinForStory(
                random_event_id, story_id,
                proc1,
                proc2,
                proc3,
                proc4
            );
        }
    }


    /// <summary>
    /// Runs from the confirm popup's yes action after the coins are deducted.
    /// </summary>
    System.Collections.IEnumerator delayMoveSideStory(ThiefSideMasterData data)
    {
        // 位置調整するために、次の操作が検出するまで時間を設けている
        yield return null;

        // Here the story-map flag comes from whether a csAnotherStoryPage exists, not from the
        // scene state that proc1 checks.
        bool isStoryMap = (FindObjectOfType<csAnotherStoryPage>() == null); // ストーリーのサイドストーリー一覧から選択したか
        GameHandlerThief.moveSideStory(
            csGameManager.SceneState.STORY_MAP,
            data.StageId,
            data.NeedCoin,
            isStoryMap
        );

        yield return null;
    }


    /// <summary>
    /// Static delegates are created lazily in OnSelectedItem and shared by all instances, so
    /// repeated taps reuse the same objects.
    /// </summary>
    static GameHandler.Proc msHandlerDoNothing; // 何もしない／参照無しのデリゲート
    static GameHandler.Proc msHandlerSendEvent; // 通知を行うデリゲート

    static csPopup.PopupActionNo msActionNo;

}
