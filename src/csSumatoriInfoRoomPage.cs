/*
 * Info room page that loads its content from the server and blocks its buttons until an entry
 * animation finishes. Awake caches components, hooks OnClose to the Android back button and keeps
 * the unread-notice badge in sync through an event. Start either sends the info request or, when
 * InitData supplied a stage id, hides the page and opens the another-story popup first, deferring
 * the request until that popup is cancelled. evGetInfo fills the character texture and the new
 * badge and plays the page Animation. Every button handler returns early until
 * evAnimationShowFinished clears isAnimationNow.
 */
using UnityEngine;

public class csSumatoriInfoRoomPage : csFullSCComponentBase
{
    [SerializeField]
    private GameObject _objAsListNew;

    [SerializeField]
    private UITexture _texCharacter;

    [SerializeField]
    private GameObject _objLabelCharacterMessage;
    private TypeEffect _typeEffect;

    [SerializeField]
    private GameObject _objNoticeNew;

    [SerializeField]
    private UILabel _labelUnreadNoticeCnt;

    /// <summary>
    /// Stays true until evAnimationShowFinished runs, so button presses before then, including
    /// before the data arrives, do nothing.
    /// </summary>
    private bool isAnimationNow = true;
    private Animation _anim;

    private csInfoCenterMainInfo _data;
    private string _stageId;

    /// <summary>
    /// Set once the response arrives; it lets the popup cancel path skip a second request.
    /// </summary>
    private bool _isPageInitFinished = false;

    protected override void Awake()
    {
        base.Awake();
        _typeEffect = _objLabelCharacterMessage.GetComponent<TypeEffect>();
        _anim = gameObject.GetComponent<Animation>();
        SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(OnClose);

        GM.GameInfo.StatusInfo.evChangeUnreadNoticeCount += refreshNoticeCount;            //  アイコン 更新
        this.refreshNoticeCount(GM.GameInfo.StatusInfo.UnreadNoticeCount);                 //  アイコン 更新
    }

    protected override void Start()
    {
        base.Start();

        //  別ストーリー
        if (string.IsNullOrEmpty(_stageId))
        {
            sendGetRequest();
        }
        else
        {
            gameObject.SetActive(false);
            showAsList();
        }
    }
    private void OnDestroy()
    {
        // Unsubscribes the handler added in Awake so the status event does not keep calling a
        // destroyed page.
        GM.GameInfo.StatusInfo.evChangeUnreadNoticeCount -= refreshNoticeCount;            //  アイコン 更新

        if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
        {
            SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(OnClose);
        }
    }

    //  初期化
    public void InitData(string stageId)
    {
        // Must be called before Start runs, for example right after Show, for the stage-id path to
        // be taken.
        _stageId = stageId;
    }


    //  未読件数
    private void refreshNoticeCount(int unreadNoticeCnt)
    {
        if (unreadNoticeCnt > 0)
        {
            if (_objNoticeNew != null)
            {
                _objNoticeNew.SetActive(true);
                // The badge shows a single digit: a count of 14 displays as 9.
                if (unreadNoticeCnt > 9)
                {
                    unreadNoticeCnt = 9;
                }
                _labelUnreadNoticeCnt.text = unreadNoticeCnt.ToString();
            }
        }
        else
        {
            if (_objNoticeNew != null)
            {
                _objNoticeNew.SetActive(false);                  //  未読件数
                
            }
        }
    }

    private void sendGetRequest()
    {
        var req = csNetRequest<csNetInfoCenterMain, csNetInfoCenterMain>
                .GetRequest(gameObject);
        req.OnResult = evGetInfo;
        req.Send();
    }
    
    //  別ストーリー
    private void showAsList()
    {
        csMoveSceneAnimation.FadeOutAlpha((anim) =>
        {
            gameObject.SetActive(false);

            var page = csSumatoriAnotherStoryPopup.Show();
            // Cancelling the popup shows this page again and requests data only if no response has
            // arrived yet.
            page.setEvCancel(() =>
                {
                    gameObject.SetActive(true);
                    if (!_isPageInitFinished)
                    {
                        sendGetRequest();
                    }
                });

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    //  キャラクター台詞
    public void evAnimationShowMessage()
    {
        string message = _data.characterMessage;
        // @n markers in the server text become line breaks, so A@nB shows on two lines.
        message = message.Replace("@n", "\n");
        _typeEffect.SetText(message, 0);
    }
    public void evAnimationShowFinished()
    {
        isAnimationNow = false;
    }

    //  通信完了
    private void evGetInfo(csNetInfoCenterMain req)
    {
        _isPageInitFinished = true;
        _data = req.Info;

        _texCharacter.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _data.characterImage);
        _texCharacter.MakePixelPerfect();
        _objAsListNew.SetActive(_data.isAsNew);
        _anim.Play();
    }

    //  ストーリーマップへ
    public void OnClose()
    {
        // Back presses are also ignored while the animation flag is set.
        if (isAnimationNow == true)
        {
            return;
        }

        csMoveSceneAnimation.FadeOutAlpha((anim) =>
        {    
            // The page closes while the screen is faded out, and then the fade is reversed.
            base.OnBack();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    //  別ストーリー
    public void OnPressedAnotherStory()
    {
        if (isAnimationNow == true)
        {
            return;
        }

        showAsList();
    }

    //  捜査メニュー
    public void OnPressedInvestigation()
    {
        if (isAnimationNow == true)
        {
            return;
        }
    }

    //  キャラクター紹介
    public void OnPressedIntroduceCharacter()
    {
        if (isAnimationNow == true)
        {
            return;
        }

        csMoveSceneAnimation.FadeOutAlpha((anim) =>
        {
            // This page stays open underneath the profile page.
            csSumatoriCharacterProfilePage.show(null);
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    //  メニューを開く
    public void OnPressedMenuOpenButton()
    {
        if (isAnimationNow == true)
        {
            return;
        }
        csMoveSceneAnimation.FadeOutAlpha((anim) =>
        {
            csSumatoriStoryMapMenuPopup.Show(null);

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    public static csSumatoriInfoRoomPage Show(System.Action callback1 = null)
    {
        csSumatoriInfoRoomPage prefab = csAssistFunc.LoadTargetProjectPrefab<csSumatoriInfoRoomPage>(C.MAINROOT(), "InfoRoom", "SumatoriInfoRoomPage");
        return prefab;
    }

}
