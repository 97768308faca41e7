/*
 * Runs the resource download scene: Start warns on low storage, then either reports a skip
 * straight to NextScene or adds a ResourceFileManager component that does the transfer and calls
 * this class back through method names. Each frame, Update copies the manager's progress,
 * remaining time and file counts into the page. It also watches for a disconnect longer than
 * TIMEOUT_TIME or a network outage, which sends the player back to the login scene. The
 * isEnableNetErrorPop flag, once set, stops further network checks and suppresses the error popups
 * in showErrorPop and NextScene. On success NextScene reloads strings and plays the page's finish
 * animation, after which waitingLoadString raises evResourcesDownloadFinished or moves to login
 * itself.
 */
using UnityEngine;

public class csResourcesDownload : csSceneBase {
	/// <summary>
	/// Seconds a disconnect may last, measured as Time.time minus the manager's
	/// DisconnectStartTime, before Update abandons the download.
	/// </summary>
	public const float TIMEOUT_TIME = 10.0f;
	const string KEY_ERROR = "LT000007";

	/// <summary>
	/// リソースごとのダウンロード
	/// </summary>
	public delegate void ResourcesDownloadFinished( csResourcesDownload resourcesDownload );
	/// <summary>
	/// Raised from waitingLoadString; when nothing is subscribed, the scene moves to login by
	/// itself instead.
	/// </summary>
	public event ResourcesDownloadFinished evResourcesDownloadFinished;

	public csResourcesDownloadPage ResourcesDownloadPage{ get{ return _resourcesDownlaodPage; } }
	csResourcesDownloadPage _resourcesDownlaodPage;

    /// <summary>
    /// リソースのファイル管理
    /// </summary>
    ResourceFileManager _resourceFileManager;

    /// <summary>
    /// DownloadProgress
    /// </summary>
    float _downloadProg;

	// スタート時通信タイムをチェック
	bool _isFinished;
	// エラーPOPフラグ
	bool isEnableNetErrorPop;

	/// <summary>
	/// When false, Start neither downloads nor skips, so OnDownloadStart or OnSkipDownload must be
	/// called from outside.
	/// </summary>
	public bool playAutomatically = true;

    // 各種初期化
	protected override void Awake() {
		base.Awake();
		_isFinished = false;
		if(ObjectPage != null) {
			_resourcesDownlaodPage = ObjectPage.GetComponent<csResourcesDownloadPage>();
		}
	}

	// Use this for initialization
	protected override void Start() {
		base.Start();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// The warning does not stop anything; the download or skip still proceeds below 200 MB
		// free.
		if(Extras.GetFreeSpaceAtMB() < 200) {
			csPopup.showFitPopup( ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString( "ER000015" ) );
		}

		if(this.playAutomatically) {
			if (C.IsResourceDownloadSkip) {
				OnSkipDownload();
			} else {
				StartDownload();
			}
		}
	}

	void OnDestroy()
	{
		evResourcesDownloadFinished = null;
	}

	public void OnDownloadStart() {
		StartDownload();
	}

	public void OnSkipDownload() {
		// ComparingFiles is not Error or DiskFull, so NextScene takes its success path.
		NextScene(ResourceFileManager.Phase.ComparingFiles);
	}

	public void StartDownload() {
        _resourceFileManager = gameObject.AddComponent(typeof(ResourceFileManager)) as ResourceFileManager;
        // The callbacks are named as strings, so renaming NextScene, showErrorPop or startDownload
        // breaks the link without a compile error.
        _resourceFileManager.setFunctionName("NextScene", "showErrorPop", "startDownload");
        _resourceFileManager.Init(GM, gameObject, C.getDevice(), Extras.GetAppVersion());
	}

	// Update is called once per frame
	protected override void Update() {
		base.Update();
		// Nothing runs until StartDownload has created the manager, which also covers the skip
		// path.
		if(null == _resourceFileManager) {
            return;
		}

		// ダウンロードの進行が0ではない場合
		if(_resourceFileManager.FTotalProgress() != 0.0f) {

			// ファイルあり
            float progress = _downloadProg;
            // _downloadProg only rises, so a lower reading from the manager never moves the bar
            // backwards.
            if (progress < _resourceFileManager.FTotalProgress()) 
            {
                progress = _downloadProg = _resourceFileManager.FTotalProgress();
            }

            float progressRatio = progress;
            // For example, progress 0.456 gives "46".
            string progressPercent = (progress * 100.0f).ToString("0");

            string m = string.Empty;
            string s = string.Empty;
            int necessaryTime = (int)_resourceFileManager.GetNecessaryTime();
            // The time is shown only after at least two transfer-rate updates and with a
            // non-negative estimate; for example, 125 seconds gives m "2" and s "5", otherwise
            // both stay empty.
            if(0 <= necessaryTime && 2 <= _resourceFileManager.UpdateTransferRateCnt())
            {
                int min = (necessaryTime / 60);
                m = min.ToString();
                int sec = (necessaryTime % 60);
                s = sec.ToString();
            }

            _resourcesDownlaodPage.SetDownloadStatus(progress, progressRatio, progressPercent, m, s);
		}

		// ネットワーク不通のチェック
		if(!isEnableNetErrorPop) {
			// ダウンロード中
			if(!_isFinished) {
				// A positive value marks an ongoing disconnect; once it is older than TIMEOUT_TIME
				// the flag is set, so the reload fires only once.
				if( 0.0f < _resourceFileManager.DisconnectStartTime() ) {
					if( TIMEOUT_TIME < Time.time - _resourceFileManager.DisconnectStartTime() ) {
						isEnableNetErrorPop = true;
						evReloadScene( string.Empty );
					}
				}
			}
			// ネットワークのチェック
			if(!GM.NetMgr.IsNetWorkOn) {
				MyDebug.Log("NET WORK NOT ON");
				showErrorPop();
			}
		}
        string labelStr = _resourceFileManager.StrCurrentStatus;
        string filecnt = string.Empty;
        if (_resourceFileManager.IDownloadCnt() > 0)
        {
            int dlfinish = _resourceFileManager.IDownloadFinishCnt();
            string finish = dlfinish.ToString(); ;
            string total = _resourceFileManager.IDownloadCnt().ToString();
            // At full progress the count reads total/total whatever the finish count reports.
            if  (_downloadProg == 1.0f)
			{
                filecnt = total + "/" + total;
			}
            else {
                filecnt = finish + "/" + total;
            }
        }

        _resourcesDownlaodPage.SetDownloadFilename(labelStr, filecnt);	
	}

	void showErrorPop() {
		if(!isEnableNetErrorPop) {
			isEnableNetErrorPop = true;
			// Both OK and back return to the login scene.
			csPopup.showPopupOK( string.Empty, string.Empty, csGameManager.GetLocalString("ER000002"), new csPopup.PopupActionOk(this.evReloadScene), new csPopup.PopupActionBack(this.evReloadScene));
		}
	}

	void startDownload() {
		_resourcesDownlaodPage.ShowLoadingUI();
	}

	/// <summary>
	/// The key is ignored; the signature only matches the popup action delegates.
	/// </summary>
	void evReloadScene(string key)
	{
		// ゲーム開始に戻る
		GM.MoveSceneNoStack( csGameManager.SceneState.LOGIN, new csSceneSwapData( csGameManager.SceneState.OPENING ) );
	}

    void NextScene(ResourceFileManager.Phase phase)
	{
        if (phase == ResourceFileManager.Phase.Error)
        {
            // The fatal error popup quits the app, but it is skipped if a network error is already
            // being handled.
            if (!isEnableNetErrorPop)
            {
                csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetLocalString(KEY_ERROR), new csPopup.PopupActionOk(this.evCloseApp), new csPopup.PopupActionBack(this.evCloseApp));
            }
            return;
        }
        else if (phase == ResourceFileManager.Phase.DiskFull)
        {
            csPopup.showPopupOK(string.Empty, string.Empty, GM.GetLocalStringFromXML("ER000012"), new csPopup.PopupActionOk(delegate(string a)
                                                                                                        {
                                                                                                            Application.Quit();
                                                                                                        }));
            return;
        }
		// This stops Update's disconnect timeout from firing during the finish animation.
		_isFinished = true;

        GM.resetString();
        GM.loadStrings();

		// waitingLoadString starts only when the page reports that its finish animation has ended.
		csResourcesDownloadPage.ResourcesDownloadAnimEnd evAnimEnd = () =>
		{
			StartCoroutine(waitingLoadString());
		};
		_resourcesDownlaodPage.SetFinishDownload(evAnimEnd);
	}

	void evCloseApp(string key)
	{
		Application.Quit();
	}

	private System.Collections.IEnumerator waitingLoadString() {
		var isWait = false;
		if( C.kPROJECT == C.PROJECT.DETECT2 ) {
			csTCoinRefresher.StartRefresh();
		} else if( C.kPROJECT == C.PROJECT.SUMATORI ) {
			csTCoinRefresher.StartRefresh();
		}

		// For THIEF, when a listener exists and terms are needed, the event waits until the terms
		// popup closes.
		if( C.kPROJECT == C.PROJECT.THIEF ) {
			if( evResourcesDownloadFinished != null && csCheckTermPopup.IsNeedTerms() ) {
				isWait = true;
				csCheckTermPopup comp = csCheckTermPopup.createFromFrefab();
				comp.evClosedPopup += () => {
					isWait = false;
				};
			}
		} else {
            isWait = false;
        }
		
		if(evResourcesDownloadFinished != null) {
			if(null != _resourcesDownlaodPage)
			{
				// The page is hidden before the wait.
				_resourcesDownlaodPage.gameObject.SetActive( false );
			}
            while(isWait) {
                yield return null;
            }
            evResourcesDownloadFinished(this);
        } else {
			// With no listener, the scene goes to login with default swap data.
			GM.MoveSceneNoStack( csGameManager.SceneState.LOGIN, new csSceneSwapData() );
		}
		yield return null;
	}
}
