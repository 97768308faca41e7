/*
 * Drives one resource update as a MonoBehaviour: Init starts UpdateFiles, a per-frame state
 * machine over Phase, and UpdateTransrate, which samples the transfer rate at a fixed interval.
 * UpdateFiles reads the local resource log, requests the server's list and compares versions. It
 * then requests download details for changed files and downloads them one at a time, tracking
 * counts and bytes in a shared ResourceDLFileInfo. Network replies arrive in receiveData, which
 * moves phase to the value staged in phaseAfterCallback, so each request leaves the loop idling in
 * a waiting phase until the reply. When the loop stops it reports the final phase to the receiver
 * named through setFunctionName, after rewriting the log on success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ResourceFileManager : MonoBehaviour
{
    /// <summary>
    /// Seconds between transfer-rate samples; also the divisor ResourceDLFileInfo uses when no
    /// sample has stored one.
    /// </summary>
    public static int TRANSRATE_INTERVAL = 5;
    /// <summary>
    /// Entry, ComparingFiles and StartingDownloads do work and move on; GettingSimpleFileList and
    /// GettingDetailedFileList only wait for receiveData; DownloadingAndExtractingFiles polls every
    /// frame; Error and DiskFull end the loop.
    /// </summary>
    public enum Phase
    {
        Entry,                    // NetConnect待ち
        GettingSimpleFileList,	    // リソースのリスト取得待ち
        ComparingFiles,	        // リソースを比較待ち
        StartingDownloads,	    // ダウンロード開始予約待ち
        GettingDetailedFileList,
        DownloadingAndExtractingFiles,
        Error,	                // ネットワークにつながらないのでエラー
        DiskFull
    }

    List<GameObject> resourceFilesOnServerAsGameObject;	/* サーバーにあるリソースの情報 */
    List<GameObject> resourceFilesOnClientAsGameObject;	/* クライアントのリソースの情報 */
    csGameManager GM;
    GameObject _gameObject;
    string _functionsName;
    string _errorFunctionsName;
    string _startDownloadFunctionName;
    ResourceDLFileInfo dlFileInfo = new ResourceDLFileInfo();

    string device;
    string app_version;
    string resourceLogFileNameStr;
    Phase phase;
    /// <summary>
    /// Phase that receiveData switches to after a successful reply; extractResourceListData and
    /// startSingleDownload can redirect it to Error or DiskFull.
    /// </summary>
    Phase phaseAfterCallback;
    Phase phaseRollBack;	
    string strCurrentStatus;

    /// <summary>
    /// Accumulates unzip durations so UpdateTransrate can stretch its sampling wait by the time
    /// spent unzipping.
    /// </summary>
    ResourceTimeWatcher unzipTimeWatcher = new ResourceTimeWatcher();

    public float FCurrentProgress()
    {
        return dlFileInfo.FCurrentProgress;
    }

    public float FTotalProgress()
    {
        return dlFileInfo.FTotalProgress();
    }

    public int IDownloadCnt()
    {
        return dlFileInfo.IDownloadCnt;
    }

    public int IDownloadFinishCnt()
    {
        return dlFileInfo.IDownloadFinishCnt;
    }

    public double IDownloadFinishSize()
    {
        return dlFileInfo.IDownloadFinishSize;
    }

    public double IDownloadTotalSize()
    {
        return dlFileInfo.IDownloadTotalSize;
    }

    public int UpdateTransferRateCnt()
    {
        return dlFileInfo.UpdateTransferRateCnt;
    }

    public double GetTransferRatePerSec()
    {
        return dlFileInfo.GetTransferRatePerSec();
    }

    public double GetResidualByteCount()         //残りデータ量
    {
        return dlFileInfo.GetResidualByteCount();
    }

    public double GetNecessaryTime()             //残り予想時間
    {
        return dlFileInfo.GetNecessaryTime();
    }

    public float DisconnectStartTime()
    {
        return dlFileInfo.DisconnectStartTime;
    }

    //--------------------------------

    public string StrCurrentStatus
    {
        get { return strCurrentStatus; }
    }

    /// <summary>
    /// Needs to run first: it resets the counters and stores GM, the device and the version that
    /// the coroutines and requests read, then starts both coroutines. UpdateFiles runs its first
    /// step, which sends the list request, before Init returns.
    /// </summary>
    public void Init(csGameManager GM, GameObject gameObj, string device, string app_version)
    {
        strCurrentStatus = "Initialing...";
        dlFileInfo.Init();

        this.GM = GM;
        _gameObject = gameObj;
        // A device value of "P" is sent to the server as "A"; any other value passes through
        // unchanged.
        if(device.Equals("P"))
        {
            this.device = "A";
        }
        else
        {
            this.device = device;
        }
        
        this.app_version = app_version;
        resourceLogFileNameStr = ResourcesLoadFromLocal.pathForDocumentsFile("Resource.log");

        StartCoroutine(UpdateFiles());
        StartCoroutine(UpdateTransrate());
    }

    /// <summary>
    /// The finish and error names are messages sent to the GameObject given to Init; the optional
    /// start name is sent just before file details are requested, in some DETECT2 and SUMATORI
    /// paths only. It has to be set before the comparison step for the start message to go out.
    /// </summary>
    public void setFunctionName(string finishFunc, string errorFunc, string startDownloadFunc = null)
    {
        _functionsName = finishFunc;
        _errorFunctionsName = errorFunc;

        _startDownloadFunctionName = startDownloadFunc;
    }

    void Update()
    {
        // Publishes rate, remaining bytes and estimated time each frame only when the debug log
        // flag is on.
        if(C.IsShowDebugLogsLog)
        {
            GM.DebugLogs["1秒あたりの転送速度(byte)"] = dlFileInfo.GetTransferRatePerSec().ToString();
            GM.DebugLogs["残りファイルサイズ(byte)"] = dlFileInfo.GetResidualByteCount().ToString();
            GM.DebugLogs["残り予想時間"] = dlFileInfo.GetNecessaryTime().ToString();
        }
    }

    IEnumerator UpdateTransrate()
    {
        while(true)
        {
            // Takes a sample before the first wait as well; with no bytes yet it changes nothing.
            double rate = dlFileInfo.UpdateTransferRate(TRANSRATE_INTERVAL);

            yield return new WaitForSeconds(TRANSRATE_INTERVAL);

            // Unzip time gathered during the interval is waited out before the next sample. The
            // watcher's total is cleared before each wait, so unzips that finish during that wait
            // are picked up by the next pass of this inner loop.
            while(unzipTimeWatcher.Seconds != 0)
            {
                float sec = unzipTimeWatcher.Seconds;
                unzipTimeWatcher.InitializeSeconds();

                yield return new WaitForSeconds(sec);
            }
        }
    }

    IEnumerator UpdateFiles()
    {
        bool stop = false;
        while(stop == false)
        {
            // Each pass handles the current phase once and then yields a frame, so waiting phases
            // spin until receiveData changes phase.
            switch(phase)
            {
                case Phase.Entry:
                {
                    strCurrentStatus = "Requesting file List ...";
                    // phase moves to the waiting state before the request is sent, so later frames
                    // wait for the reply instead of resending.
                    this.phase = Phase.GettingSimpleFileList;
                    phaseAfterCallback = Phase.ComparingFiles;
                    phaseRollBack = Phase.Entry;

                    // The local log is read before the server request so the client list exists by
                    // the time the comparison step runs.
                    loadResourceListFromLogFile();
                    getResourceListFromServer();
                    break;
                }

                case Phase.GettingSimpleFileList:
                {
                    strCurrentStatus = "Requesting file info list ...";
                    break;
                }

                case Phase.ComparingFiles:
                {
                    strCurrentStatus = "Comparing files ...";
                    // phase is again set to the waiting state first; while a confirmation popup is
                    // open the loop just waits here.
                    phase = Phase.GettingDetailedFileList;
                    phaseAfterCallback = Phase.StartingDownloads;
                    phaseRollBack = Phase.ComparingFiles;

                    int allFileSize = 0;
                    string res_names = compareResourcesLists(out allFileSize);
                    // An empty result means every server file matched the log; the loop stops
                    // without downloading, and the finish message carries
                    // Phase.GettingDetailedFileList, the value set above.
                    if(res_names != string.Empty)
                    {
                        if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            if (string.IsNullOrEmpty(_startDownloadFunctionName) == false)
                            {
                                // Sizes under 300 KB skip the popup and do not send the start
                                // message. Example: 306000 bytes round up to 299 KB and go
                                // straight to the request, while 307200 bytes make 300 KB and show
                                // the popup.
                                int filesizeKB = Mathf.CeilToInt((float)allFileSize / 1024f);
                                if (filesizeKB < 300)
                                {
                                    getResourceFileInfo(res_names);
                                }
                                else
                                {
                                    // Two whole-number figures for the popup text, both rounded
                                    // up; the second divisor is ten times smaller, so for 30720 KB
                                    // they come to 1 and 5.
                                    int wifi = Mathf.CeilToInt((float)filesizeKB / 1024f / 60f);
                                    int old = Mathf.CeilToInt((float)filesizeKB / 102.4f / 60f);

                                    string str = csGameManager.GetLocalString("LT000015");
                                    str = str.Replace("@d1", wifi.ToString());
                                    str = str.Replace("@d2", old.ToString());

                                    // OK and back both send the start message and request the file
                                    // details, so closing the popup either way continues the
                                    // update.
                                    csPopup.PopupActionOk evOk = delegate(string key)
                                    {
                                        _gameObject.SendMessage(_startDownloadFunctionName);
                                        this.getResourceFileInfo(res_names);
                                    };

                                    csPopup.PopupActionBack evCancel = delegate (string key)
                                    {
                                        _gameObject.SendMessage(_startDownloadFunctionName);
                                        this.getResourceFileInfo(res_names);
                                    };
                                        
                                    csPopup.showPopupOK(string.Empty, string.Empty, str, evOk, evCancel);
                                }
                            }
                            else
                            {
                                getResourceFileInfo(res_names);
                            }
                        }
                        else if (C.kPROJECT == C.PROJECT.SUMATORI)
                        {
                            if (string.IsNullOrEmpty(_startDownloadFunctionName) == false)
                            {
                                int filesizeKB = Mathf.CeilToInt((float)allFileSize / 1024f);
                                // Here the popup branch is taken only when the rounded size
                                // reaches int.MaxValue KB; otherwise the start message is sent and
                                // the details are requested at once.
                                int maxSizeKB = int.MaxValue;
                                if (filesizeKB < maxSizeKB)
                                {
                                    _gameObject.SendMessage(_startDownloadFunctionName);
                                    getResourceFileInfo(res_names);
                                }
                                else
                                {
                                    int wifi = Mathf.CeilToInt((float)filesizeKB / 1024f / 60f);
                                    int old = Mathf.CeilToInt((float)filesizeKB / 102.4f / 60f);

                                    string str = csGameManager.GetLocalString("LT000015");
                                    str = str.Replace("@d1", wifi.ToString());
                                    str = str.Replace("@d2", old.ToString());

                                    csPopup.PopupActionOk evOk = delegate(string key)
                                    {
                                        _gameObject.SendMessage(_startDownloadFunctionName);
                                        this.getResourceFileInfo(res_names);
                                    };

                                    csPopup.PopupActionBack evCancel = delegate (string key)
                                    {
                                        _gameObject.SendMessage(_startDownloadFunctionName);
                                        this.getResourceFileInfo(res_names);
                                    };

                                    csPopup.showPopupOK(string.Empty, string.Empty, str, evOk, evCancel);
                                }
                            }
                            else
                            {
                                getResourceFileInfo(res_names);
                            }
                        }
                        else
                        {
                            getResourceFileInfo(res_names);
                        }
                    }
                    else
                    {
                        stop = true;
                    }
                    break;
                }

                case Phase.GettingDetailedFileList:
                {
                    strCurrentStatus = "Getting detailed file list ...";
                    break;
                }

                case Phase.StartingDownloads:
                {
                    strCurrentStatus = "Start Downloads ...";
                    // phase is set before startSingleDownload because that call may overwrite it
                    // with DiskFull, which ends the loop on the next pass.
                    phase = Phase.DownloadingAndExtractingFiles;
                    //パケット離散を防ぐために１つだけ最初にダウンロードを開始する              		
                    startSingleDownload();		
                    //全製品に対するダウンロードステータスを
                    int cnt = 0;
                    double fileSize = 0;
                    // Counts the files whose status orders before UpToDate and sums their sizes;
                    // these become the totals that progress and remaining bytes are measured
                    // against.
                    foreach(GameObject serverResourceFileAGO in resourceFilesOnServerAsGameObject)
                    {
                        ResourceFile serverResourceFile = (ResourceFile)serverResourceFileAGO.GetComponent(typeof(ResourceFile));						
                        
                        //アンジップ待ちを含めた情報になります
                        //ダウンロード待機中とDL中とDL完了なら
                        if( (int)serverResourceFile.Status < (int)ResourceFile.ResourceStatus.UpToDate ) {
                            cnt++;
                            fileSize += serverResourceFile.FileSize;
                        }
                    }
                    dlFileInfo.SetFileInfo(cnt, fileSize);

                    break;
                }

                case Phase.DownloadingAndExtractingFiles:
                {
                    // Per-frame aggregates, rebuilt from every file's status on each pass.
                    bool fileUnzipping = false;	
                    ResourceFile.ResourceStatus worstCaseStatus = ResourceFile.ResourceStatus.UpToDate;
                    bool isFileDownloadCompleted = true;
                    bool isAllFileDownloadCompleted = true;
                    int curCnt = 0;
                    float curSize = 0;
                    double dlFinishSize = 0;
                    //100回切断が起きたら。
                    bool isDisconnection = 100 < dlFileInfo.DisconnecCnt;
                    bool isError404 = false;

                    foreach(GameObject serverResourceFileAGO in resourceFilesOnServerAsGameObject)
                    {
                        ResourceFile serverResourceFile = (ResourceFile)serverResourceFileAGO.GetComponent(typeof(ResourceFile));						

                        // The unzip handlers are attached only while a file has none, so repeated
                        // passes do not stack them; they flag unzipping, which suspends stall
                        // detection, and add each unzip's duration to unzipTimeWatcher.
                        if(serverResourceFile.isEvStartUnzipNull())
                        {
                            serverResourceFile.evStartUnzip += delegate 
                            {
                                dlFileInfo.IsUnzipping = true;
                                unzipTimeWatcher.StartWatch();
                            };
                        }

                        if(serverResourceFile.isEvFinishUnzipNull())
                        {
                            serverResourceFile.evFinishUnzip += delegate 
                            { 
                                dlFileInfo.IsUnzipping = false;
                                unzipTimeWatcher.EndWatch();
                                unzipTimeWatcher.Seconds += unzipTimeWatcher.GetElapsedTime();
                            };
                        }

                        // A file missing on the server ends the pass at once and switches to
                        // Error, skipping the size update below.
                        if( serverResourceFile.Status == ResourceFile.ResourceStatus.Error404 ) {
                            isError404 = true;
                            break;
                        }

                        //起動時に、アンジップ中のものがないか調べます。
                        if( serverResourceFile.Status == ResourceFile.ResourceStatus.Unzipping )
                        {
                            //回線落ち復活でアンジップしている状態のものがありました
                            fileUnzipping = true;		
                        }
                        else if( serverResourceFile.Status == ResourceFile.ResourceStatus.AwaitingUnzip && fileUnzipping == false)
                        {
                            //回線落ち復活、かつ、アンジップ待ち状態で、アンジップ中のものが無いので、
                            //アンジップを開始してみます
                            serverResourceFile.StartUnzip();		
                            // Setting the flag after starting keeps this pass from starting a
                            // second unzip; the check sees only files earlier in the list, since
                            // the flag is rebuilt every frame.
                            fileUnzipping = true;		
                        }

                        if( serverResourceFile.Status == ResourceFile.ResourceStatus.Downloading ) 
                        {
                            // Once the stall count exceeds 100, every file still downloading is
                            // restarted instead of reported.
                            if(isDisconnection)
                            {
                                //再DL開始。
                                serverResourceFile.StartDownload();
                            }
                            else
                            {
                                strCurrentStatus = serverResourceFile.Res_name + " download ... " + serverResourceFile.Progress().ToString("00.0%");
                                // With several files downloading at once, the last one in the list
                                // sets the current progress and curSize.
                                dlFileInfo.FCurrentProgress = serverResourceFile.Progress();//下がることもございます！
                                curSize = serverResourceFile.FinishDownloadSize();
                            }
                        }
                        else if( serverResourceFile.Status == ResourceFile.ResourceStatus.Unzipping ||
                            serverResourceFile.Status == ResourceFile.ResourceStatus.AwaitingUnzip ) {
                            strCurrentStatus = serverResourceFile.Res_name + " unzipping";
                        }
                        
                        // worstCaseStatus keeps the lowest status ordinal over all files, so the
                        // update is done only when none orders before UpToDate.
                        if( (int)serverResourceFile.Status < (int)worstCaseStatus ) {
                            worstCaseStatus = serverResourceFile.Status;
                        }
                        // A status strictly between OutOfDate and Unzipping means a download is
                        // queued or running, which holds back starting the next one.
                        if( (int)serverResourceFile.Status < (int)ResourceFile.ResourceStatus.Unzipping && 
                            (int)serverResourceFile.Status > (int)ResourceFile.ResourceStatus.OutOfDate ) {
                            isFileDownloadCompleted = false;
                        }
                        // Statuses before Unzipping count as not yet downloaded; curCnt becomes
                        // the remaining count passed to UpdateDownloadingTotalSize.
                        if( (int)serverResourceFile.Status < (int)ResourceFile.ResourceStatus.Unzipping ) {
                            isAllFileDownloadCompleted = false;
                            //アンジップ待ちを含めてDL完了しているかを確認
                            curCnt ++ ;
                        }
                        // Sums the full sizes of files whose status lies strictly between
                        // AwaitingDownload and UpToDate; UpdateDownloadingTotalSize adds curSize
                        // on top.
                        if( (int)ResourceFile.ResourceStatus.AwaitingDownload < (int)serverResourceFile.Status &&
                            (int)serverResourceFile.Status < (int)ResourceFile.ResourceStatus.UpToDate ) {
                            //詳細画面用の為ダウンロード待ちは除く
                            //アンジップ待ちを含めた完了情報にする
                            dlFinishSize += serverResourceFile.FileSize;	
                        }
                    }

                    if(isError404)
                    {
                        phase = Phase.Error;
                        break;
                    }

                    // Runs on every pass without a 404, so the byte gain and stall state are
                    // measured frame to frame.
                    dlFileInfo.UpdateDownloadingTotalSize((float)dlFinishSize, curCnt, curSize);

                    //パケット離散を防ぐ為にダウンロード数を絞ります。
                    if(isFileDownloadCompleted)
                        startSingleDownload();       

                    //全ファイルがOKだとわかれば
                    if(isAllFileDownloadCompleted)
                        //更新不要のチェックしたい時は、このフラグを消してください。
                        worstCaseStatus = ResourceFile.ResourceStatus.UpToDate;	
                    
                    // When no file is still before Unzipping, worstCaseStatus was forced to
                    // UpToDate above, so the update completes while files may still be unzipping;
                    // the log is then written from the server list.
                    if( worstCaseStatus == ResourceFile.ResourceStatus.UpToDate ) 
                    {
                        strCurrentStatus = "Complete file downloads ...";
                        stop = true;
                        saveResourceListToLogFile();	
                    }
                    break;
                }

                case Phase.Error:
                {
                    //ネットワークエラー処理
                    stop = true;	
                    break;
                }

                case Phase.DiskFull:
                {
                    //ディスク溢れだからおしまい。
                    stop = true;	
                    break;
                }
            }

            // The loop exits in the same frame a phase sets stop, and moveNextScene reports the
            // phase that was current then.
            if( stop == false ) {
                yield return null;
            }
        }
        moveNextScene();
    }

    void moveNextScene()
    {
        // Sends the finish message with the final Phase as its argument; RequireReceiver makes
        // Unity log an error if nothing on the object handles it. Nothing is sent when no object
        // or name was set.
        if(this._gameObject != null && this._functionsName != null)
        {
            _gameObject.SendMessage(this._functionsName, phase, SendMessageOptions.RequireReceiver);
        }
    }

    void evShowErrorPop(string key)
    {
        MyDebug.Log("Network error --- resourceFileManager.cs evShowErrorPop");

        // Sends the error message, with no argument, to the receiver named through
        // setFunctionName; the key parameter is not read.
        if (this._gameObject != null && this._errorFunctionsName != null)
        {
            Debug.Log("To " + _gameObject.name + this._errorFunctionsName);
            _gameObject.SendMessage(this._errorFunctionsName, SendMessageOptions.RequireReceiver);
        }
    }

    /* *****************************************************
    * function to retrieve c# Lists
    * *****************************************************
    */

    void getResourceListFromServer()
    {
        // The packet is a flat array of alternating names and values; replies come back through
        // receiveData or receiveError.
        string[] packArray = { "device", device, "app_version", app_version };

        GM.NetMgr.SendPacket(packArray, csNetManager.Url_Type.ResourceLastVersion, _gameObject, receiveData, receiveError);
    }

    void getResourceFileInfo(string res_names)
    {
        // res_names is the semicolon-separated list built by compareResourcesLists.
        string[] packArray = { "device", device, "app_version", app_version, "res_names", res_names };

        GM.NetMgr.SendPacket(packArray, csNetManager.Url_Type.ResourceLastFiles, _gameObject, receiveData, receiveError);
    }

    bool receiveError(csNetManager.Url_Type type, string errorMessage)
    {
        // Reports the failure to the error receiver and leaves phase unchanged, so UpdateFiles
        // keeps waiting in its current phase.
        MyDebug.Log( "ResourceFileManager receiveError" );
        evShowErrorPop(string.Empty);
        return true;
    }

    bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        bool result = false;

        // A null or empty body, or one failing jsoResultCheck, returns false and leaves phase
        // untouched.
        if (jsonStr != null && !jsonStr.Equals(string.Empty))
        {
            string json = jsonStr;
            JSONObject jso = new JSONObject(json);

            if (jsoUtil.jsoResultCheck(jso) == false)
                return false;

            switch(phase)
            {
                case Phase.GettingSimpleFileList:
                    extractResourceListData(jso);
                    break;

                case Phase.GettingDetailedFileList:
                    // Download details for every out-of-date file are read from this same reply,
                    // using each file's name.
                    phase = Phase.StartingDownloads;
                    foreach(GameObject serverResourceFileAGO in resourceFilesOnServerAsGameObject)
                    {
                        ResourceFile serverResourceFile = (ResourceFile)serverResourceFileAGO.GetComponent(typeof(ResourceFile));						
                        if(serverResourceFile.Status == ResourceFile.ResourceStatus.OutOfDate)
                        {
                            serverResourceFile.GetDownloadInfo(jso, serverResourceFile.Res_name);
                        }
                    }
                    break;
            }

            // Whatever the phase, a successful reply moves to the staged phase; for the detailed
            // list this replaces the StartingDownloads set above with the value staged in the
            // comparison step.
            phase = phaseAfterCallback;
            result = true;
        }

        return result;
    }

    bool extractResourceListData(JSONObject jso)
    {
        /* *****************************************************
         * これは、"res_data"以下の情報を取得し、 
         * ファイル情報を取得し、引数のまま返します。
         * *****************************************************
         */
        int max = jsoUtil.jsoIntRead(jso, "res_data", "last_version_cnt");	//全ての情報をリストに指定

        // Each reply replaces the server list; a count of zero or less leaves it empty and stages
        // Error as the next phase.
        resourceFilesOnServerAsGameObject = new List<GameObject>(max);

        if(max <= 0)
        {
            phaseAfterCallback = Phase.Error;
        }
        else
        {
            // One parent object named DownloadObj holds a child per entry, each with a
            // ResourceFile initialised from its index in the reply.
            GameObject serverFiles = new GameObject();
            serverFiles.name = "DownloadObj";
            for(int i = 0; i < max; i++)
            {
                GameObject file = new GameObject();
                file.transform.parent = serverFiles.transform;
                ResourceFile resourceFile = (ResourceFile)file.AddComponent(typeof(ResourceFile));	

                resourceFile.Init(jso, i, false);
                resourceFilesOnServerAsGameObject.Add(file);
            }
        }

        return true;
    }

    /* *****************************************************
     * FUNCTION the Local copy of the resources lists
     *****************************************************
     */
    /// <summary>
    /// ファイル内からリソース一覧を読み込みます。
    /// </summary>
    /// <returns></returns>
    bool loadResourceListFromLogFile()
    { 
        bool result = false;

        StreamReader sr = null;
        // The log is read only on the first call; later calls return false and keep the loaded
        // list. A missing log gives an empty client list, so every server file is later treated as
        // out of date.
        if(resourceFilesOnClientAsGameObject == null)
        {
            resourceFilesOnClientAsGameObject = new List<GameObject>();	

            try
            {
                FileInfo fInfoPlayerStatus = new FileInfo(resourceLogFileNameStr);
                if(fInfoPlayerStatus.Exists)
                {
                    sr = new StreamReader(resourceLogFileNameStr);

                    string line;
                    GameObject finished = new GameObject();	
                    finished.name = "FinishedObjs";
                    //1行ずつ読み込み
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Each log line becomes one ResourceFile, in the format written by
                        // saveResourceListToLogFile.
                        GameObject file = new GameObject();
                        file.transform.parent = finished.transform;
                        ResourceFile resourceFile = (ResourceFile)file.AddComponent(typeof(ResourceFile));				
                        resourceFile.Init(line);
                        resourceFilesOnClientAsGameObject.Add(file);
                    }

                    result = true;					
                }
            }
            finally
            {
                // The reader is closed even when reading throws; there is no catch, so the
                // exception still reaches UpdateFiles.
                if (null != sr)
                {
                    //ファイルクローズ
                    sr.Close();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 要求されたリソース情報の更新が必要か、サーバーとクライアントのリソース一覧から比較し
    /// 更新が必要な場合は、要求するリソース名をカンマ区切りの文字列で返却する
    /// </summary>
    /// <returns>クライアントに存在しないか、異なっている場合は、カンマ区切りリソース名を、同じ物ばかりならば空文字を返却する</returns>
    string compareResourcesLists(out int fileSize)
    { 
        // Only files still Unknown are compared: a log entry with the same name and version marks
        // one UpToDate, and any still Unknown afterwards becomes OutOfDate and is listed.
        string res_names = string.Empty;
        fileSize = 0;
        foreach(GameObject serverResourceFileAGO in resourceFilesOnServerAsGameObject)
        {
            ResourceFile serverResourceFile = (ResourceFile)serverResourceFileAGO.GetComponent(typeof(ResourceFile));	
            if(serverResourceFile.Status == ResourceFile.ResourceStatus.Unknown)
            {
                foreach(GameObject clientResourceFileAGO in resourceFilesOnClientAsGameObject)
                {
                    ResourceFile clientResourceFile = (ResourceFile)clientResourceFileAGO.GetComponent(typeof(ResourceFile));	
                    if(clientResourceFile.Res_name == serverResourceFile.Res_name
                       && clientResourceFile.Res_version == serverResourceFile.Res_version)
                    {
                        //アゲアゲ
                        serverResourceFile.Status = ResourceFile.ResourceStatus.UpToDate;
                        break;
                    }
                }
            }
            if(serverResourceFile.Status == ResourceFile.ResourceStatus.Unknown)
            {
                //アゲ
                serverResourceFile.Status = ResourceFile.ResourceStatus.OutOfDate;
                // Names are joined with ';' and the trailing one is trimmed, so out-of-date A and
                // B give "A;B"; fileSize sums their sizes in bytes.
                res_names += serverResourceFile.Res_name + ";";
                fileSize += serverResourceFile.FileSize;
            }
        }
        res_names = res_names.TrimEnd(';');
        return res_names;
    }

    bool saveResourceListToLogFile()
    { 
        bool result = false;
        StreamWriter sr = null;

        try
        {
            // Overwrites the log with one line per server file; it runs only when the update
            // completes, so the next run's comparison sees these entries.
            sr = new StreamWriter(resourceLogFileNameStr, false);

            foreach(GameObject serverResourceFileAGO in resourceFilesOnServerAsGameObject)
            {
                ResourceFile serverResourceFile = (ResourceFile)serverResourceFileAGO.GetComponent(typeof(ResourceFile));	
                sr.WriteLine(serverResourceFile.SaveString());
            }
            result = true;					
        }
        finally
        {
            // Closed in finally; a write failure still propagates to the caller.
            if (null != sr)
            {
                //ファイルクローズ
                sr.Close();
            }
        }
        return result;
    }

    //////////////
    //ダウンロード関係

    bool startSingleDownload()
    { 
        foreach(GameObject serverResourceFileAGO in resourceFilesOnServerAsGameObject)
        {
            ResourceFile serverResourceFile = (ResourceFile)serverResourceFileAGO.GetComponent(typeof(ResourceFile));	
            //もしアップデート可能で
            if(serverResourceFile.Status == ResourceFile.ResourceStatus.OutOfDate)
            {
                //残り領域ダウンロードして、アンジップして非圧縮状態で目標のファイル達を保存する為の規定の数
                int fileSizeMB = serverResourceFile.FileSize / 1024 / 1024;
                // Needs three times the file's size free. Sizes are whole megabytes rounded down,
                // so a file under 1 MB always passes, and a 40 MB file with 100 MB free fails
                // because 120 > 100.
                int freeSpaceMB = Extras.GetFreeSpaceAtMB();

                if(fileSizeMB * 3 > freeSpaceMB)
                {
                    //ディスクが足りないとステータス更新
                    phaseAfterCallback = Phase.DiskFull;
                    // Both phase values are set so a late reply cannot move the loop out of
                    // DiskFull.
                    phase = Phase.DiskFull;
                    return false;
                }
                //ダウンロードスタート
                serverResourceFile.StartDownload();
                // Starts only the first out-of-date file and returns true; false means none is
                // left or space ran out.
                return true;
            }
        }

        return false;
    }

    void startDownloads()
    { 
        // Starts every out-of-date file at once, without the free-space check that
        // startSingleDownload makes.
        foreach(GameObject serverResourceFileAGO in resourceFilesOnServerAsGameObject)
        {
            ResourceFile serverResourceFile = (ResourceFile)serverResourceFileAGO.GetComponent(typeof(ResourceFile));	
            //もしアップデート可能で
            if(serverResourceFile.Status == ResourceFile.ResourceStatus.OutOfDate)
            {
                serverResourceFile.StartDownload();
            }
        }
    }
}
