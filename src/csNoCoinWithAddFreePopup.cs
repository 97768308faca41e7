/*
 * Shows a popup when the player lacks coins, offering either a rewarded movie or the coin shop.
 * show() loads the prefab under the main root, places it above the foreground popup and stores the
 * needed amount and the two callbacks. Start() then fills the label and picks which of the two
 * button groups is visible. The movie path sends a reward request, plays the ad once the server
 * replies and ends in a result popup, while the shop path opens the coin list. Purchases fire
 * _evChargedCoin and cancels fire _evCancel(false) before the popup closes through OnBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csNoCoinWithAddFreePopup : csPopupComponentBase 
{
    public delegate void ChargedCoin();
    public delegate void Cancel( bool isNeedRefresh );

    /// <summary>
    /// Set by show(). _evChargedCoin runs only after a coin purchase from the coin list, and
    /// _evCancel is only ever called with false here.
    /// </summary>
    internal ChargedCoin _evChargedCoin;
    internal Cancel _evCancel;

    [SerializeField]
    GameObject _objMovie;
    [SerializeField]
    GameObject _objShop;

    [SerializeField]
    UILabel _labelNeedCoin;

    /// <summary>
    /// Shown divided by 100, so 300 shows as 3. A value of exactly 100 selects its own text key.
    /// </summary>
    private int _needCoin;
    private bool _isSeasonPack;

    //-----------------------------------------------------------------------------------
    public static csNoCoinWithAddFreePopup show( int needCoin, bool isSeasonPack, ChargedCoin evChargedCoin, Cancel evCancel ) {
        csNoCoinWithAddFreePopup prefab = csAssistFunc.LoadProjectPrefab<csNoCoinWithAddFreePopup>("Common", "NoCoinWithAddFreePopup");
        prefab.transform.parent = C.MAINROOT().transform;
        prefab.transform.localScale = new Vector3(1, 1, 1);

        if (prefab != null) {
            UIPanel panel = prefab.GetComponent<UIPanel>();
            // One above the current foreground depth, so this popup draws over any popup already
            // open.
            panel.depth = csPopup.getForegroundDepth() + 1;

            prefab._needCoin = needCoin;
            prefab._isSeasonPack = isSeasonPack;

            prefab._evChargedCoin = evChargedCoin;
            prefab._evCancel = evCancel;
        }

        return prefab;
    }

    //-----------------------------------------------------------------------------------
    // Use this for initialization
    protected override void Awake() {
        base.Awake();

        // The popup survives scene loads.
        DontDestroyOnLoad( gameObject );

        //Variables 정리
        System.GC.Collect();

        //메모리 정리
        Resources.UnloadUnusedAssets();
    }

    // Use this for initialization
    protected override void Start () 
    {
        base.Start();

        // Text key precedence is season pack first, then needCoin of exactly 100, otherwise the
        // general text. The "@d" placeholder in each is replaced by integer division, so 250 shows
        // as 2.
        string key = null;
        if( _isSeasonPack == true ) {
            key = csGameManager.GetString( "ST000050" );
        }
        else if( _needCoin == 100 ) {
            key = csGameManager.GetString( "CM000125" );
        }
        else {
            key = csGameManager.GetString( "CM000128" );
        }

        key = key.Replace( "@d", (_needCoin/100).ToString() );
        _labelNeedCoin.text = key;

        csAdfuriManager tAdfuri = SingletonMonoBehaviour<csAdfuriManager>.ShareInstance<csAdfuriManager>();
        bool bReady = tAdfuri.IsReadyMovie;

        int limitCount = GM.GameInfo.MovieRewardLimitCount;
        // The movie group appears only when the view limit is above zero and a movie is loaded;
        // otherwise the shop group appears. For example, a limit of 0 with a ready movie still
        // shows the shop.
        if( limitCount > 0 && bReady != false ) {
            _objMovie.SetActive(true);
            _objShop.SetActive(false);
        }
        else {
            _objMovie.SetActive(false);
            _objShop.SetActive(true);
        }
    }

    /// <summary>
    /// Without an ad manager the popup closes as a cancel. If the movie is no longer ready since
    /// Start, the popup switches to the shop group instead of requesting a reward.
    /// </summary>
    public void OnPlayMovie()
    {
        csAdfuriManager tAdfuri = SingletonMonoBehaviour<csAdfuriManager>.ShareInstance<csAdfuriManager>();
        if( tAdfuri == null ) {
            OnClose();
            return;
        }

        if (tAdfuri.IsReadyMovie)
        {
            sendGetMoveReward();
        }
        else
        {
            _objMovie.SetActive(false);
            _objShop.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the loading overlay drawn in receiveData after 0.2 seconds.
    /// </summary>
    private IEnumerator delayStopLoading()
    {
        yield return new WaitForSeconds(0.2f);

        GM.StopLoading();
    }

    /// <summary>
    /// A purchase runs _evChargedCoin and closes without _evCancel. Leaving the coin list without
    /// buying cancels this popup as well.
    /// </summary>
    public void OnShowCoinList()
    {
        csCoinListPopup.createInstanceFromPrefab( delegate( csCoinListBase popup, bool isBought ) {
            if( isBought ) {
                if( _evChargedCoin != null ) {
                    _evChargedCoin();
                }

                OnBack();
            }
            else {
                OnClose();
            }
        } );
    }

    /// <summary>
    /// Cancel path: reports false to the caller, then closes through the base class.
    /// </summary>
    public void OnClose()
    {
        if( _evCancel != null ) {
            _evCancel( false );
        }
        OnBack();
    }

    /// <summary>
    /// Leaves for the gacha scene without pushing the current scene on the stack, using swap data
    /// that asks the target to call the status API. Neither callback is invoked on this path.
    /// </summary>
    public void closeNeedRefresh()
    {
        csThiefGachaSwapData newGachaSwapData = new csThiefGachaSwapData( csGameManager.SceneState.STORY_MAP, 0, 0, 0, 0, 0 );
        newGachaSwapData.isNeedCallStatusApi = true;


        GM.MoveSceneNoStack( csGameManager.SceneState.GACHA, newGachaSwapData );
    }

    /// <summary>
    /// Alpha 0 makes this popup invisible while it stays alive under the result popup. The result
    /// popup's first callback leads to closeNeedRefresh and its other two lead to OnClose.
    /// </summary>
    void finishedGachaGetMovieReward( int addCount )
    {
        UIPanel mainPanel = base.gameObject.GetComponent<UIPanel>();
        if( mainPanel != null ) {
            mainPanel.alpha = 0;
        }

        //"보상 획득"
        //"@d 영혼석을 획득했습니다"
        string msg = csGameManager.GetString("CM000153");
        msg = msg.Replace( "@d", addCount.ToString() );

        csPopup.showPopupYESNO( string.Empty, csGameManager.GetString("CM000152"), msg, delegate(string key){
            closeNeedRefresh();
        }, delegate( string key ) {
            OnClose();
        }, delegate( string key ) {
            OnClose();
        }, null, null );
    }

    //-----------------------------------------------------------------------------------
    #region Net Function

    void sendGetMoveReward()
    {
        // The reward request carries no parameters, and receiveData handles the reply.
        string[] sendDatas = new string[0];

        GM.NetMgr.SendPacket(sendDatas, csNetManager.Url_Type.GachaGetMovieReward, gameObject, receiveData);
    }

    bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // A null or empty reply returns false. Any other reply returns true, whether or not the
        // result check passes.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
            return false;

        JSONObject json = new JSONObject(jsonStr);

        
        if (jsoUtil.jsoResultCheck(json))
        {
            switch (type)
            {
                case csNetManager.Url_Type.GachaGetMovieReward:
                {
                    // Items and the view limit are updated from the reply before the movie plays.
                    // playMovie's result only decides whether the result popup or OnClose follows.
                    csGameManager.jsoParsingUserItem( json );

                    int addCount = jsoUtil.jsoIntRead( json, "res_data", "added_reward_item_cnt");
                    int limitCount = jsoUtil.jsoIntRead(json, "res_data", "moviereward_view_limit");
                    GM.GameInfo.MovieRewardLimitCount = limitCount;

                    // 광고보는거라서..
                    csAdfuriManager tAdfuri = SingletonMonoBehaviour<csAdfuriManager>.ShareInstance<csAdfuriManager>();
                    if( tAdfuri != null ) {
                        tAdfuri.playMovie( delegate(bool isSuccess) {
                            if( isSuccess ) {
                                finishedGachaGetMovieReward( addCount );
                            }
                            else {
                                OnClose();
                            }
                        } );

                        // The overlay is shown while the ad starts and is cleared by
                        // delayStopLoading 0.2 seconds later.
                        GM.DrawLoading();
                        StartCoroutine(delayStopLoading());
                    }
                    else {
                        // With no ad manager, the reward popup appears directly.
                        finishedGachaGetMovieReward( addCount );
                    }

                }
                break;
            }
        }

        return true;
    }

    #endregion Net Function
}
