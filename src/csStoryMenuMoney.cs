using UnityEngine;
using System.Collections;
using P31RestKit;
using Connect.Welleren;
using Connect.Six;
using Connect.Twitter;
using Constants;
#if UNITY_ANDROID
#elif UNITY_IOS
using Connect.Facebook;
using UnityEngine.SocialPlatforms;
#endif

public class csStoryMenuMoney : MonoBehaviour
{
    [SerializeField]
    private Animation _aniOpen;
    [SerializeField]
    private UIPanel _panel;

    protected bool _isOpen = false;
    public virtual bool IsOpen
    {
        get
        {
            return _isOpen;
        }
    }
    
    public   csStory               _story         = null;


    [SerializeField]
    private GameObject          _objBtnBigClose = null;

    [SerializeField]
    private GameObject          _objDetect2SoundSetting = null;


    private bool                _isAniOpenNow     = false;
    private bool                _isAniCloseNow    = false;
    


    public delegate void        OptionBtnHistory();
    public event OptionBtnHistory evOptionHistory;
    public delegate void        OptionBtnAbort();
    public event OptionBtnAbort evOptionAbort;
    public delegate void        OptionJump(int index);
    public event OptionJump evOptionJump;
    


    //=============================================================
    void Awake()
    {
        AndroidBackButtonEvent.Instance.AddCheckBackButtonEvent (evAndroidBackButton);
    }

    void OnDestroy ()
    {
       if (AndroidBackButtonEvent.Instance != null) {
            AndroidBackButtonEvent.Instance.RemoveCheckBackButtonEvent (evAndroidBackButton);
       }
    }

    void evAndroidBackButton ()
    {
        if (_isAniOpenNow || _isAniCloseNow) {
            return;
        }
        if (this.IsOpen == false) {
            OnOpenClose ();
        }
    }

    public void evAniOpenStart ()
    {
        if (_isAniCloseNow)
        {
            _isAniCloseNow = false;
            _isOpen = false;
        }
    }
    
    public void evAniOpenFinish ()
    {
        if (_isAniOpenNow)
        {
            _isAniOpenNow = false;
            if ( _objBtnBigClose != null )
            {
                _objBtnBigClose.SetActive(true);
            }
        }
       
    }

    
    protected void sendEventBtnHistory() {
        if ( _story != null )
        {
            _story.evOptionHistory();
        }
        if ( evOptionHistory != null )
        {
            evOptionHistory();
        }
    }

    protected void sendEventBtnAbort()
    {
        if ( _story != null )
        {
            _story.evOptionAbort();
        }
        else if (evOptionAbort != null)
        {
            evOptionAbort();
        }
    }

    protected void sendEventBtnShop()
    {
        if (_story != null) 
        {
            _story.OnShop();
        }
    }

    protected void sendEventBtnHelp()
    {
        if (_story != null) 
        {
            _story.OnHelp();
        }
    }

    public void OnOpenClose()
    {
        if (_isAniOpenNow || _isAniCloseNow)
        {
            return;
        }

        string animationName = "Menu";
        if (C.kPROJECT == C.PROJECT.THIEF && _story != null &&
                _story.StorySceneType == StoryType.SIDESTORY) {
            animationName = "SideMenu";
        }
        if (IsOpen)
        {
            _aniOpen.GetComponent<Animation>()[animationName].speed = -1.0f;
            _aniOpen.GetComponent<Animation>()[animationName].time = _aniOpen.GetComponent<Animation>()[animationName].length;
            _aniOpen.Play(animationName);
            _isAniCloseNow = true;

            if ( _objBtnBigClose != null )
            {
                _objBtnBigClose.SetActive(false);
            }
        }
        else
        {
            bool canUpdateAction = _story.checkUpdateActionEnable();
            if (canUpdateAction == false) {
                return;
            }

            _isOpen = true;
            _aniOpen.GetComponent<Animation>()[animationName].speed = 1.0f;
            _aniOpen.GetComponent<Animation>()[animationName].time = 0;
            _aniOpen.Play(animationName);
            _isAniOpenNow = true;
        }
    }



    public void OnHelp()
    {
        if (_isOpen == false)
        {
            return;
        }

        sendEventBtnHelp();
    }



    public void OnMap()
    {
        if (_isOpen == false)
        {
            return;
        }

        if (C.kPROJECT == C.PROJECT.THIEF) {
            var gMgr = C.GM ();
            if (gMgr != null && gMgr.GameInfo.UserInfo.IsFirstTimePlay) {
                string strTitle = csGameManager.GetString ("ST000063");
                string strMsg = csGameManager.GetString ("ST000064");

                csPopup.showPopupOK ("key", strTitle, strMsg, (string key) => {
                }, (string KeyCode) => {
                }, null);
            } else if (_story != null &&
                    _story.StorySceneType == StoryType.SIDESTORY) {
              csPopup.showPopupYESNO("key", csGameManager.GetString("ST000067"), csGameManager.GetString("ST000066"), 
                (string key) =>
                {
                  sendEventBtnAbort();
                },
                (string KeyCode) =>
                {
                });
            } else {
              csPopup.showPopupYESNO("key", csGameManager.GetString("ST000063"), csGameManager.GetString("ST000065"), 
                (string key) =>
                {
                  sendEventBtnAbort();
                },
                (string KeyCode) =>
                {
                });
            }
        } else if (C.kPROJECT == C.PROJECT.SUMATORI) {
            var gm = C.GM ();
            string strStartUpSceStageId = gm.StrMgr.KeyItems.getString ("start_up_sce_stage_id");
            string hashedKey = csAssistFunc.EncriptString ("kuserkeysumatoristartupflag");
            string value = UserValuesManager.Instance.getValue (hashedKey);
            if (string.IsNullOrEmpty (value) == false && value.Equals ("true")) {
                sendEventBtnAbort ();
            } else {
                string strTitle = string.Empty;
                string strMsg = csGameManager.GetString ("ST000048");
                csPopup.showPopupOK (string.Empty, strTitle, strMsg, null, null);
            }
        } else {
            sendEventBtnAbort ();
        }
    }

    public void OnSetting()
    {
        if (_isOpen == false)
        {
            return;
        }

        string strTitle = csGameManager.GetString ("OP000001");
        if (C.kPROJECT == C.PROJECT.THIEF) {
            csMutableOptionPopup menu = csThiefOptionPopup.GetPopup3WithTitle(strTitle);
            menu.evOptionMenuFinished += (csMutableOptionPopup menu2) => {
                OnOpenClose();
            };
        } else if (C.kPROJECT == C.PROJECT.DETECT2) {
            // No setting
        } else if (C.kPROJECT == C.PROJECT.SUMATORI) {
            string strTitleSumatori = csGameManager.GetString ("CM000113");
            csMutableOptionPopup menu = csSumatoriOptionPopup.GetPopupWithTitle (strTitleSumatori);
            menu.evOptionMenuFinished += (csMutableOptionPopup menu2) => {
                OnOpenClose();
            };
        } else {

            int type = 20;
            csMutableOptionPopup menu = csMutableOptionPopup.GetPopupWithType(strTitle, type);
            menu.evOptionMenuFinished += (csMutableOptionPopup menu2) => {
                OnOpenClose();
            };
        }
    }
    

    public void OnCharInfo()
    {
        if (_isOpen == false)
        {
            return;
        }

        if (C.kPROJECT == C.PROJECT.THIEF) {
            csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation anim) => {
                csInformationPage informationPage = csInformationPage.createInstanceFromPrefab (null);
                informationPage.evInformationPage += (csInformationPage page) => {
                    OnOpenClose();
                };
                anim.Remove ();
            });
        } else if (C.kPROJECT == C.PROJECT.MONEY) {
            csCharacterProfilePopup popup = csCharacterProfilePopup.showPopup (csCharacterProfilePopup.ProfileTypes.Default);
            popup.evCharacterProfilePopupFinished += (csCharacterProfilePopup ret) => {
                OnOpenClose();
            };
        } else if (C.kPROJECT == C.PROJECT.DETECT) {
            csStoryDatas pStoryData = _story.GetStoryDatas<csStoryDatas>();
            string reinvestigationMasterId = pStoryData.SceneMasterId.Substring (0, "01_01_01".Length);
            csStoryDetectReinvestigation reinvestigation = csStoryDetectReinvestigation.createInstanceFromPrefab (reinvestigationMasterId);
            reinvestigation.evDetectReinvestigationFinished += (csStoryDetectReinvestigation ret) => {
                OnOpenClose();
            };
        } else if (C.kPROJECT == C.PROJECT.DETECT2) {
            csStoryDatas pStoryData = _story.GetStoryDatas<csStoryDatas>();
            string reinvestigationMasterId = pStoryData.SceneMasterId.Substring (0, "01_01_01".Length);
            csStoryDetectReinvestigation reinvestigation = csStoryDetectReinvestigation.createInstanceFromPrefab (reinvestigationMasterId);
            reinvestigation.evDetectReinvestigationFinished += (csStoryDetectReinvestigation ret) => {
                OnOpenClose();
            };
        } else if (C.kPROJECT == C.PROJECT.SUMATORI) {
            csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation anim) => {
                csStoryDatas pStoryData = _story.GetStoryDatas<csStoryDatas>();
                string fileSceStageId = pStoryData.SceneMasterId.Substring (0, "01_01_01".Length);
                StoryInfoSumatori storyInfoSumatori = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoSumatori>();
                SumatoriFileData currentFileData = storyInfoSumatori.GetFileData(fileSceStageId);
                if (currentFileData == null) {
                    currentFileData = GetTutorialFileData();
                }
                csSumatoriCharacterProfilePage.show (currentFileData);
                csMoveSceneAnimation.FadeInAlpha (null);
                if (anim != null) {
                    anim.Remove ();
                }
            });
        }
    }

    public void OnHistory()
    {
        if (_isOpen == false)
        {
            return;
        }

        if (C.kPROJECT == C.PROJECT.THIEF) {
            csStoryHistory2Popup popup = csStoryHistory2Popup.showPopup (
                                        _story.Row,
                                        _story.ListStoryData,
                                        _story.ListSelectData,
                                        _story.SaveMgr,
                                        csStoryHistoryPopup.ColorTypes.Name);
            popup.evPopupClose += () => {
                OnOpenClose ();
            };
        } else if (C.kPROJECT == C.PROJECT.SUMATORI) {
            csStoryHistory2Popup popup = csStoryHistory2Popup.showPopup (
                                        _story.Row,
                                        _story.ListStoryData,
                                        _story.ListSelectData,
                                        _story.SaveMgr,
                                        csStoryHistoryPopup.ColorTypes.Name);
            popup.evPopupClose += () => {
                OnOpenClose ();
            };
            popup.evJumpHistory += (int index) => {
                if (this.evOptionJump != null ) {
                    this.evOptionJump(index);
                }
            };
        } else {
            csStoryHistoryPopup popup = csStoryHistoryPopup.showPopup ( _story.Row,
                                        _story.ListStoryData,
                                        _story.ListSelectData,
                                        _story.SaveMgr,
                                        csStoryHistoryPopup.ColorTypes.Name);
            popup.evPopupClose += () => {
                OnOpenClose();
            };
    	}
    }

    public void OnDirectSoundSettingShow()
    {
        if (_isOpen == true)
        {
            return;
        }

        _isOpen             = true;
        
        if( _objDetect2SoundSetting != null ) 
        {
            _objDetect2SoundSetting.SetActive(true);
            
            TweenAlpha alphaTween = _objDetect2SoundSetting.GetComponent<TweenAlpha>();
            alphaTween.PlayForward();
        } 
        else
        {
            _isOpen = false;
        }
    }

    public void OnDirectSoundSettingHide()
    {
        if( _objDetect2SoundSetting != null )
        {
            TweenAlpha alphaTween = _objDetect2SoundSetting.GetComponent<TweenAlpha>();
            alphaTween.PlayReverse();
            
            StartCoroutine(delayDirectSoundSettingClose());
        }
    }

    IEnumerator delayDirectSoundSettingClose()
    {
        yield return new WaitForSeconds(0.3f);
        
        _objDetect2SoundSetting.SetActive(false);

        _isOpen             = false;
    }

    public void OnDirectOnMap()
    {
        if (_isOpen == true)
        {
            return;
        }

        _isOpen = true;

        if (C.kPROJECT == C.PROJECT.DETECT2) {
            string strTitle = csGameManager.GetString("ST000018");
            string strMsg   = csGameManager.GetString("ST000019");
            csPopup.showPopupYESNO ("key", strTitle, strMsg, (string key) => {
                sendEventBtnAbort();
            }, (string KeyCode) => {
                _isOpen = false;
            });
        } else if (C.kPROJECT == C.PROJECT.SUMATORI) {
            string strTitle = csGameManager.GetString("ST000018");
            string strMsg   = csGameManager.GetString("ST000019");
            csPopup.showPopupYESNO ("key", strTitle, strMsg, (string key) => {
                sendEventBtnAbort();
            }, (string KeyCode) => {
                _isOpen = false;
            });
        } else {
            sendEventBtnAbort();
        }
    }

    public void OnDirectHistory()
    {
        if( _isOpen == true )
        {
            return;
        }

        _isOpen             = true;

        csStoryHistory2Popup popup = csStoryHistory2Popup.showPopup (
                                    _story.Row,
                                    _story.ListStoryData,
                                    _story.ListSelectData,
                                    _story.SaveMgr,
                                    csStoryHistoryPopup.ColorTypes.Name);
        popup.evPopupClose += () => {
            _isOpen = false;
        };
        popup.evJumpHistory += (int index) => {
            if (this.evOptionJump != null ) {
                this.evOptionJump(index);
            }
        };
    }

    public void OnShop()
    {
        if (_isOpen == false)
        {
            return;
        }

        sendEventBtnShop();
    }

    public void OnSound()
    {
        if (_isOpen == false)
        {
            return;
        }

        string strTitle = csGameManager.GetString ("OP000001");
        int type = 3;
        csMutableOptionPopup menu = csMutableOptionPopup.GetPopupWithType(strTitle, type);
        menu.evOptionMenuFinished += (csMutableOptionPopup menu2) => {
            OnOpenClose();
        };
    }

    private SumatoriFileData GetTutorialFileData() {
        SumatoriFileData fileData = new SumatoriFileData ();
        fileData.SceStageId = "00_01_01";
        fileData.CurrentSceMasterId = "00_01_01_01_01";
        fileData.StageTitle = string.Empty;
        fileData.Thumbnail = string.Empty;
        fileData.Status = "U";
        fileData.Price = "0";
        fileData.CoinId = string.Empty;
        fileData.LastPlayDate = string.Empty;
        fileData.strNextType = "scene";
        fileData.strNeedCoin = "0";
        fileData.StrIsNew = "0";
        fileData.StrIsLock = "0";
        fileData.StrIsPublic = "1";
        fileData.StrPageGroup = "M";
        fileData.fileNo = "00";
        fileData.PlayCount = 0;
        return fileData;
    }
};
