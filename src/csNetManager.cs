/*
 * Sends the game's requests to the server as form posts through Unity's WWW and hands the decoded
 * reply text to caller-supplied callbacks. Callers pass a Url_Type, whose path comes from dic
 * (filled in Start), and a flat array of alternating field names and values; InitForm adds the
 * shared device and user fields to every post. Foreground requests go through SendPacket,
 * waitSendPacket and send: the _isConnect flag makes each new SendPacket wait until the previous
 * request releases it, a loading indicator shows while it runs, and failures raise popups that
 * resend, return to the title, open the store or quit, with _timeoutCount shared across requests.
 * Background requests through SendBackgroundPacket skip the lock, loading indicator, timestamp and
 * popups, and report only to func or funcError. Update keeps IsNetWorkOn in step with Unity's
 * reachability check.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.IO;

using UnityEngine;

public class csNetManager : MonoBehaviour
{
		
	// request type
	public enum Url_Type
	{
		Error = 0,
		NoticeGetNotice,
		NoticeGetNoticeList,
		NoticeSetNoticeReceiveItem,
		NoticeSetNoticeRead,
		GetOpinion,             
		SetOpinion,             
		HelpGetQuestionAndAnswerList,
		MyGetUserState,
		UserLoginWithoutId,		
		UserTryMoveDevice, 
		UserSetActiveLog,
		UserGetTicketExpirationDate,
		UserGetFreeCoinAndAsPoint,
		MyRegistFavoCharNo,
		MyRegistUserName,
		MyEndTutorial,
		MyShareCharge,
		MyGetHp,
		MyGetMapUserState,
		MyGetFileList,
		MyRegistMoveDevice,
		MyTrySerialCode,
		MyGetUserStageInfo,
		MyGetDoorKey,
		MyGetSeasonStageState,
		MyGetMissionUserState,
		TrackingDoTrack,
		STGetScenario,
		STGetSideScenario,
		STGetSiori,
		STEndScene,
		STEndStage,
		STEndRoute,
		STDoOverAgain,
		STSetSiori,
		STGetSioriList,
		STReturnToBranchFromBad,
		STGetStageList,		
		STGetSceneList,
		STGetSubList,
		STEndSideScene,
		STUnlockAnotherStory,
		STUnlockStageEnd,
		STUserPointToAnotherStory,
		SSStoryState,
		SSInquireToMoe,
		SSClearInquire,		
		DTGetReinvestigationInfo,
		DTEndReinvestigation,
		DTEndReinvestigationStage,
		DTReturnReinvestigation,
		DTGetLiarSelection,
		DTEndLiarSelection,
		DoubtStartDoubt,
		DoubtGetDoubt,
		DoubtEndDoubt,
		DoubtEndAll,
		EndSelect,
		MissionGetMission,		
		MissionEndMission,  
		GachaGetLoginGachaStatus,
		GachaDoLoginGacha,
		GachaDoStardustGacha,
		GachaGetMyGachaTicket,
		GachaGetMissionList,
		GachaMissionClear,
		GachaGetMovieReward,
		GachaAddMisionReward,
		ResourceLastVersion,
		ResourceLastResource,
		ResourceLastFiles,
		ResourceLastResId,       
		ShopGetGeneralItemList,
		ShopGetPackageItemList,
		ShopBuyGeneralItem,
		ShopBuyDirectItem,
		ShopBuyPackageItem,
		ShopGetMyItemList,
		ShopUseMemoItem,
		ShopUseDoubtGlassesItem,
		ShopGetCoinList,
		ShopUseARItem,
		ShopGetCoinAndGeneralItemList,
		ShopBuyFileWithFreeCoin,
		PaymentSetAge,	
		PaymentChargeCoin,
		PaymentResponseCoin,
		PaymentGetMyCoin,
		PaymentCoinRecord,
		PaymentNonConsumableItemBuy,
		PushConnectUsers,
		PushSetStatus,           
		PushStartUpType,         
		PushAddUser,            
		QuizGetQuiz,
		QuizEndQuizSelect,
		QuizSetSkip,
		QuestGetList,
		QuestStart,
		QuestShorten,
		QuestEnd,
		QuestReceiveReward,
		InfoRoomMain,
		InfoRoomAnotherStory,	
		TutorialClearActionEachTutorialStep,	
		TestResetSideStoryStatus,
		TestGetScenario,		
		TestApiPurcharge,
		TestGetRow,				
		TestAppInfo,
		TestRecordDoubtResult,
		TestRecoredPlayTime,
		TestScenarioYongOngoing,
		WebInquiry,
		StaffJumpScene,
		UserValueSet,
		UserValuesSet,
		UserValueGet,
		UserValueGetAll,
		UserValueRemoveKey,
		UserValueRemoveAll,
		APITEST,
		APITEST2		
	}

	/// <summary>
	/// Name of the reply member that holds payload data; send reads the store link for status 9200
	/// from its url field.
	/// </summary>
	public const string kRESDATA = "res_data";
	public const string kTYPE_STATUS_ON = "R";
	
	/// <summary>
	/// Client-side codes, not server statuses. Through addStrErrCode, send appends them to its
	/// messages when a foreground request times out, when the decoded reply is empty, and when WWW
	/// reports a transport error, in that order.
	/// </summary>
	public const int kERROR_TIMEOUT   = 7001;
	public const int kERROR_NOJSON    = 7401;
	public const int kERROR_NOTFOUND  = 7404;

	/// <summary>
	/// Both are looked up in Awake. gi supplies the market type and user id that InitForm puts in
	/// every request.
	/// </summary>
	csGameInfo gi;
	csGameManager gm;


	// 접속한 상태인지..
	private bool _isConnect = false;
	/// <summary>
	/// True from the moment waitSendPacket takes the lock until send, errorPopTimeout or a popup
	/// button releases it. A pending resend keeps it true, so queued SendPacket calls keep waiting.
	/// </summary>
	public bool isConnect { get { return _isConnect; } }
	
	/// <summary>
	/// Rewritten every frame by Update from Application.internetReachability; no send path in this
	/// class reads it.
	/// </summary>
	private bool _isNetWorkOn = false;

	/// <summary>
	/// Maps each request type to the path appended to strURL. It is empty until Start calls
	/// InitDic, and OnDestroy sets it to null.
	/// </summary>
	Dictionary<Url_Type,string> dic = new Dictionary<Url_Type, string>();
	
	Func<Url_Type, string, bool> func;

	/// <summary>
	/// Counts consecutive failed foreground attempts across all request types. Any reply WWW
	/// delivers without error resets it to 0 before its status is checked. Timeouts and transport
	/// errors for types in neither retry list keep adding up, and the fourth in a row (3 becomes 4,
	/// which is &gt; 3) shows a title-only popup instead of another retry prompt.
	/// </summary>
	private int _timeoutCount = 0;

	/// <summary>
	/// Filled once in Awake from csAssistFunc.GetSysInfo and sent by InitForm with every request.
	/// </summary>
	private string _sysOS				= string.Empty;
	private string _sysDeviceModel		= string.Empty;
	private string _sysGraphicDeviceName= string.Empty;
	private string _proccessorType		= string.Empty;
	private string _systemMemorySize	= string.Empty;

	/// <summary>
	/// Seconds send waits after a WWW transport error before reporting it or showing a popup.
	/// </summary>
	private float _fRetryDelayTime = 1.5f;

	/// <summary>
	/// Collects device details and finds the csGameManager on the object tagged GameManager.
	/// InitForm reads gi, so no request can be built before Awake has run.
	/// </summary>
	void Awake( )
	{			
		Dictionary<string, string> dicSys = csAssistFunc.GetSysInfo();
		
		_sysOS 					= csAssistFunc.getDicObject( dicSys, "operatingSystem" );
		_sysGraphicDeviceName 	= csAssistFunc.getDicObject( dicSys, "graphicsDeviceName" );		
		_systemMemorySize		= csAssistFunc.getDicObject( dicSys, "systemMemorySize" );
		string iPhoneGeneration	= csAssistFunc.getDicObject( dicSys, "iPhone.generation" );
		// The generation entry may be absent, so null becomes an empty string before it is
		// prefixed to the device model.
		if(iPhoneGeneration == null){
			iPhoneGeneration = string.Empty;
		}
		// The model sent is the iPhone generation, if any, followed directly by deviceModel, with
		// no separator.
		_sysDeviceModel			= iPhoneGeneration + csAssistFunc.getDicObject( dicSys, "deviceModel" );
		_proccessorType 		= csAssistFunc.getDicObject( dicSys, "processorType" );
		
		gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<csGameManager>();
		gi = gm.GameInfo;
	}
	
	void Start()
	{
		// Base server address; each request appends its dic path to this value.
		strURL = C.URL_CURRENT;

		InitDic( );
	}


	private string strURL = string.Empty;
	/// <summary>
	/// Re-reads C.URL_CURRENT so that requests built afterwards use the new base address. A WWW
	/// already created keeps the URL it was built with.
	/// </summary>
	public void refreshStrUrl(){
		strURL = C.URL_CURRENT;
	}

	/// <summary>
	/// Empties and drops the path table when the component is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if(dic != null){
			dic.Clear();
			dic = null;
		}
	}

	/// <summary>
	/// Registers the path for each request type. Dictionary.Add throws on a repeated key, so each
	/// type may appear only once and this must run only once, which Start provides. A type missing
	/// here is dropped by SendBackgroundPacket and logged as undefined by send.
	/// </summary>
	void InitDic( )
	{
		dic.Add(Url_Type.NoticeGetNotice,							"/apiNotice/getNotice");
		dic.Add(Url_Type.NoticeGetNoticeList,						"/apiNotice/getNoticeList");
		dic.Add(Url_Type.NoticeSetNoticeReceiveItem,				"/apiNotice/setNoticeReceiveItem");
		dic.Add(Url_Type.NoticeSetNoticeRead,						"/apiNotice/setNoticeRead");		
		dic.Add(Url_Type.GetOpinion,            					"/apiOpinion/getOpinionList");
		dic.Add(Url_Type.SetOpinion,            					"/apiOpinion/SetOpinionSelect");		
		dic.Add(Url_Type.HelpGetQuestionAndAnswerList,				"/apiHelp/getQuestionAndAnswerList");
		dic.Add(Url_Type.MyGetUserState,							"/apiMy/getUserState");
		dic.Add(Url_Type.UserLoginWithoutId,						"/apiUser/loginWithoutId");
		dic.Add(Url_Type.UserTryMoveDevice,							"/apiUser/tryMoveDevice");
		dic.Add(Url_Type.UserSetActiveLog,							"/apiUser/setActiveLog");
		dic.Add(Url_Type.UserGetTicketExpirationDate,				"/apiUser/getTicketExpirationDate");
		dic.Add(Url_Type.UserGetFreeCoinAndAsPoint,					"/apiUser/getFreeCoinAndAsPoint");
		dic.Add(Url_Type.TrackingDoTrack,				  			"/apiTracking/doTrack");		
		// My
		dic.Add(Url_Type.MyRegistUserName,							"/apiMy/registUserName");
		dic.Add(Url_Type.MyRegistFavoCharNo,						"/apiMy/registFavoCharNo");
		dic.Add(Url_Type.MyEndTutorial,								"/apiMy/endTutorial");
		dic.Add(Url_Type.MyShareCharge,								"/apiMy/shareCharge");
		dic.Add(Url_Type.MyGetHp,				  					"/apiMy/getUserHp");
		dic.Add(Url_Type.MyGetMapUserState,							"/apiMy/getMapUserState");
		// Paths do not always sit under the prefix of the group comment above them (as here, and
		// for PushConnectUsers and TestApiPurcharge); the path string is what is sent.
		dic.Add(Url_Type.MyGetFileList,						    	"/apiUser/getFileList");		
		dic.Add(Url_Type.MyRegistMoveDevice,				    	"/apiMy/registMoveDevice");		
		dic.Add(Url_Type.MyTrySerialCode,					    	"/apiMy/trySerialCode");	
		dic.Add(Url_Type.MyGetUserStageInfo,						"/apiMy/getUserStageInfo");		
		dic.Add(Url_Type.MyGetDoorKey,								"/apiMy/getUserDoorKey");		
		dic.Add(Url_Type.MyGetSeasonStageState,						"/apiMy/getSeasonStageState"); 
		dic.Add(Url_Type.MyGetMissionUserState,						"/apiMy/getMissionUserState");
		// Story
		dic.Add(Url_Type.STGetScenario,					  	      	"/apiScenario/getScenario");		
		dic.Add(Url_Type.STGetSideScenario,					      	"/apiScenario/getSideScenario");		
		dic.Add(Url_Type.STGetSiori,					 	       	"/apiScenario/getSiori");
		dic.Add(Url_Type.STEndScene,					 	       	"/apiScenario/endScene");
		dic.Add(Url_Type.STEndStage,					 	       	"/apiScenario/endStage");
		dic.Add(Url_Type.STEndRoute,					 	       	"/apiScenario/endRoute");		
		dic.Add(Url_Type.STDoOverAgain,   					  		"/apiScenario/doOverAgain");		
		dic.Add(Url_Type.STSetSiori,					 	       	"/apiScenario/setSiori");		
		dic.Add(Url_Type.STGetSioriList,				            "/apiScenario/getSioriList");		
		dic.Add(Url_Type.STReturnToBranchFromBad, 					"/apiScenario/returnToBranchFromBad");	
		dic.Add(Url_Type.STGetStageList,				            "/apiScenario/getStageList");		
		dic.Add(Url_Type.STGetSceneList,				            "/apiScenario/getSceneList");		
		dic.Add(Url_Type.STGetSubList,					            "/apiScenario/getSideStoryList");	
		dic.Add(Url_Type.STEndSideScene,					        "/apiScenario/endSideScene");	
		dic.Add(Url_Type.STUnlockAnotherStory,					    "/apiScenario/unlockAnotherStory");	
		dic.Add(Url_Type.STUnlockStageEnd,					        "/apiScenario/unlockStageEnd");		
		dic.Add(Url_Type.STUserPointToAnotherStory,					"/apiScenario/usePointToASStage");		
		// My Sipacce
		dic.Add(Url_Type.SSStoryState,					      	    "/apiSideStory/getSideStoryState");
		dic.Add(Url_Type.SSInquireToMoe,					        "/apiSideStory/inquireToMoe");
		dic.Add(Url_Type.SSClearInquire,					        "/apiSideStory/clearInquire");
		// Detect
		dic.Add(Url_Type.DTGetReinvestigationInfo,					"/apiReinvestigation/getReinvestigationInfo");
		dic.Add(Url_Type.DTEndReinvestigation,					    "/apiReinvestigation/endReinvestigation");
		dic.Add(Url_Type.DTEndReinvestigationStage,					"/apiReinvestigation/endReinvestigationStage");
		dic.Add(Url_Type.DTReturnReinvestigation,					"/apiReinvestigation/returnReinvestigation");
		dic.Add(Url_Type.DTGetLiarSelection,					    "/apiLiar/getLiarSelection");
		dic.Add(Url_Type.DTEndLiarSelection,					    "/apiLiar/endLiarSelection");		
		// Doubt
		dic.Add(Url_Type.DoubtStartDoubt,					 	    "/apiDoubt/startDoubt");		
		dic.Add(Url_Type.DoubtGetDoubt,					 	        "/apiDoubt/getDoubt");
		dic.Add(Url_Type.DoubtEndDoubt,					 	        "/apiDoubt/endDoubt");
		dic.Add(Url_Type.DoubtEndAll,					 	        "/apiDoubt/endAllDoubt");	
		dic.Add(Url_Type.EndSelect,					 	            "/apiDoubt/endSelect");	
		// Mission
		dic.Add(Url_Type.MissionGetMission,					 	    "/apiMission/getUserMission");
		dic.Add(Url_Type.MissionEndMission,					 	    "/apiMission/endMission");
		// Gacha
		dic.Add(Url_Type.GachaGetLoginGachaStatus,				    "/apiGacha/getLoginGachaStatus");
		dic.Add(Url_Type.GachaDoLoginGacha,							"/apiGacha/doLoginGacha");
		dic.Add(Url_Type.GachaDoStardustGacha,						"/apiGacha/doStardustGacha");			
		dic.Add(Url_Type.GachaGetMyGachaTicket,						"/apiGacha/getMyGachaCoin");
		dic.Add(Url_Type.GachaGetMissionList,						"/apiGacha/getMissionList");
		dic.Add(Url_Type.GachaMissionClear,							"/apiGacha/missionClear");
		dic.Add(Url_Type.GachaGetMovieReward,						"/apiGacha/getMoviereward");
		dic.Add(Url_Type.GachaAddMisionReward,						"/apiGacha/addMissionReward");
		// Resource
		dic.Add(Url_Type.ResourceLastVersion,						"/apiResource/lastVersion");		
		dic.Add(Url_Type.ResourceLastResource,						"/apiResource/lastResource");
		dic.Add(Url_Type.ResourceLastFiles,							"/apiResource/lastFiles");
		dic.Add(Url_Type.ResourceLastResId,							"/apiResource/lastResId");
		// Shop
		dic.Add(Url_Type.ShopGetGeneralItemList,				    "/apiShop/getGeneralItemList");
		dic.Add(Url_Type.ShopGetPackageItemList,				    "/apiShop/getPackageItemList");
		dic.Add(Url_Type.ShopBuyGeneralItem,					    "/apiShop/buyGeneralItem");
		dic.Add(Url_Type.ShopBuyDirectItem,					        "/apiShop/buyDirectItem");
		dic.Add(Url_Type.ShopBuyPackageItem,				        "/apiShop/buyPackageItem");
		dic.Add(Url_Type.ShopGetMyItemList,						    "/apiShop/getMyItemList");		
		dic.Add(Url_Type.ShopUseMemoItem,						    "/apiShop/useMemoItem");	
		dic.Add(Url_Type.ShopUseDoubtGlassesItem,						    "/apiShop/useDoubtGlassesItem");	
		dic.Add(Url_Type.ShopGetCoinList,						    "/apiShop/getCoinList");
		dic.Add(Url_Type.ShopUseARItem,						        "/apiShop/useARItem");
		dic.Add(Url_Type.ShopGetCoinAndGeneralItemList,				"/apiShop/getCoinAndGeneralItemList");	
		dic.Add(Url_Type.ShopBuyFileWithFreeCoin,					"/apiShop/buyFileWithFreecoin");		
		// Payment
		dic.Add(Url_Type.PaymentSetAge,					 	        "/apiPayment/setAge");
		dic.Add(Url_Type.PaymentChargeCoin,					 	    "/apiPayment/chargeCoin");
		dic.Add(Url_Type.PaymentResponseCoin,					 	"/apiPayment/responseCoin");
		dic.Add(Url_Type.PaymentGetMyCoin,					 	    "/apiPayment/getMyCoin");
		dic.Add(Url_Type.PaymentCoinRecord,					 	    "/apiPayment/coinRecord");
		dic.Add(Url_Type.PaymentNonConsumableItemBuy,			 	"/apiPayment/notConsumableItemBuy");		

		// Push
		dic.Add(Url_Type.PushConnectUsers,					 	    "/apiMy/pushConnectUsers");
		dic.Add(Url_Type.PushSetStatus,					 	        "/apiPush/setPushStatus");
		dic.Add(Url_Type.PushStartUpType,					 	    "/apiPush/startUpType");
		dic.Add(Url_Type.PushAddUser,					 	        "/apiPush/addUser");
		// Quiz
		dic.Add(Url_Type.QuizGetQuiz,					 	        "/apiQuiz/getQuizSelection");
		dic.Add(Url_Type.QuizEndQuizSelect,					        "/apiQuiz/endQuizSelection");		
		dic.Add(Url_Type.QuizSetSkip,					 	        "/apiQuiz/SetQuizSkip");
		// Quest
		dic.Add(Url_Type.QuestGetList,					 	        "/apiQuest/getQuestList");
		dic.Add(Url_Type.QuestStart,					 	        "/apiQuest/startQuest");
		dic.Add(Url_Type.QuestShorten,					 	        "/apiQuest/shortenQuest");
		dic.Add(Url_Type.QuestEnd,					 	            "/apiQuest/endQuest");
		dic.Add(Url_Type.QuestReceiveReward,					 	"/apiQuest/receiveReward");
		// Information
		dic.Add(Url_Type.InfoRoomMain,					 	        "/apiInfoCenter/getInfoCenterMain");
		dic.Add(Url_Type.InfoRoomAnotherStory,					 	"/apiInfoCenter/getInfoCenter");
		// Tutorial
		dic.Add(Url_Type.TutorialClearActionEachTutorialStep,		"/apiTutorial/clearActionEachTutorialStep");
		// Test
		dic.Add(Url_Type.TestResetSideStoryStatus,					"/apiTest/resetSideStoryStatus");
		dic.Add(Url_Type.TestGetScenario,							"/apiTest/getScenario");
		dic.Add(Url_Type.TestApiPurcharge,							"/apiPayment/coinBeforeRecord");
		dic.Add(Url_Type.TestGetRow,								"/apiTest/getRow");
		dic.Add(Url_Type.TestAppInfo,								"/apiTest/getBuildVer");
		dic.Add(Url_Type.TestRecordDoubtResult,                     "/apiTest/recordDoubtResultTester" );
		dic.Add(Url_Type.TestRecoredPlayTime,                       "/apiTest/recordPlayTimeTester" );
		dic.Add(Url_Type.TestScenarioYongOngoing,                   "/apiScenario/testerOngoing" );
		
		// ClickRequest
		dic.Add(Url_Type.WebInquiry,								"/apiWebView/inquiry");

		// staff
		dic.Add(Url_Type.StaffJumpScene,					      	"/apiStaff/staffJumpSceanrio");
		
		dic.Add(Url_Type.UserValueSet,                              "/apiUserValues/setValue" );
		dic.Add(Url_Type.UserValuesSet,                             "/apiUserValues/setValues" );
		dic.Add(Url_Type.UserValueGet,                              "/apiUserValues/getValue" );
		dic.Add(Url_Type.UserValueGetAll,                           "/apiUserValues/getValueAll" );
		dic.Add(Url_Type.UserValueRemoveKey,                        "/apiUserValues/removeValue" );
		dic.Add(Url_Type.UserValueRemoveAll,                        "/apiUserValues/removeAll" );
		
		// These two test types reuse the QuestEnd and QuestStart paths, so they post to the same
		// server paths under different Url_Type values.
		dic.Add(Url_Type.APITEST,									"/apiQuest/endQuest");
		dic.Add(Url_Type.APITEST2,									"/apiQuest/startQuest");
	}
	
	/// <summary>
	/// Read-only view of the reachability flag that Update maintains.
	/// </summary>
	public bool IsNetWorkOn 
	{
		get
		{
			return _isNetWorkOn;
		}
	}
	
	/// <summary>
	/// Polls reachability every frame. The not-reachable log repeats each frame while offline, but
	/// the on log prints only when the flag flips from false to true.
	/// </summary>
	void Update( )
	{		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			_isNetWorkOn = false;

			if(C.IsShowGMProcessDebugLog) MyDebug.Log("NET WORK NOT REACHABLE");
		}
		else if(!_isNetWorkOn)
		{
			_isNetWorkOn = true;
			if(C.IsShowGMProcessDebugLog) MyDebug.Log("NET WORK ON");
		}
	}
	
	// 재시도 수행 안하는 경우
	private bool checkDontRetryType(Url_Type type){
		// Types that get a single notice and no retry offer when a foreground request times out or
		// fails. errorPopTimeout and errorPopNoResponse check this list before checkNeedRetryType.
		bool ret = false;
		switch (type) {
		case Url_Type.UserTryMoveDevice:			ret = true;		break; //003_유저 로그인
		case Url_Type.MyRegistUserName:				ret = true;		break; //003_프로필 설정
		case Url_Type.MyRegistMoveDevice:			ret = true;		break; //005_이동 용 인증 코드 입력
		case Url_Type.PaymentSetAge:				ret = true;		break;
		}
		return ret;
	}

	// 재시도를 수행하는 경우
	private bool checkNeedRetryType(Url_Type type){
		// Types whose failure offers only a resend, with no way back to the title. Both error
		// handlers reset _timeoutCount for them, so they never reach the title-only popup. Types
		// in neither list get a yes/no choice.
		bool ret = false;
		switch (type) {
		case Url_Type.PaymentChargeCoin:			ret = true;		break; //006_결제용 api 호출
		case Url_Type.PaymentResponseCoin:			ret = true;		break; //008_코인 결제 end
		case Url_Type.PaymentCoinRecord:			ret = true;		break; //008_코인 결제 end
		case Url_Type.PaymentNonConsumableItemBuy:	ret = true;		break; //006_결제용 api 호출
		}
		return ret;
	}

	/// <summary>
	/// The shorter overloads pass null for the error callbacks they lack. send then falls back to
	/// calling func with Url_Type.Error and showing its own popups, so func must accept
	/// Url_Type.Error.
	/// </summary>
	public void SendPacket(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func)
	{
		SendPacket(param, type, obj, func, null, null);
	}

	public void SendPacket(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> errorFunc)
	{
		SendPacket(param, type, obj, func, errorFunc, null);
	}

	/// <summary>
	/// Only starts the coroutine and returns at once; the result arrives later through func or one
	/// of the error callbacks.
	/// </summary>
	public void SendPacket(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> errorFunc, Func<string[], Url_Type, string, bool> errorFunc2)
	{
		StartCoroutine(waitSendPacket(param, type, obj, func, errorFunc, errorFunc2));
	}

	/// <summary>
	/// Waits one frame at a time until no other foreground request holds _isConnect, then takes it,
	/// shows loading and starts send with the device time taken now. Resends call send directly
	/// with that same timestamp, so every attempt of one request carries the original time.
	/// </summary>
	IEnumerator waitSendPacket(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> errorFunc, Func<string[], Url_Type, string, bool> errorFunc2)
	{
		while (_isConnect)
			yield return null;

		// Set before any further yield, so another waitSendPacket resuming in the same frame
		// already sees the lock taken.
		_isConnect = true;

		// Hidden again by send when it finishes, or by the error handlers on timeout paths.
		gm.DrawLoading();

		// Formatted as year/month/day followed by 24-hour hours:minutes:seconds.
		DateTime tt =  csTimeChecker.getInstance.getDeviceDate();
		string timeStamp = tt.ToString("yyyy/MM/dd HH:mm:ss");
		
		StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timeStamp));
	}


	/// <summary>
	/// Fire-and-forget request that runs alongside foreground ones. It neither waits for nor sets
	/// _isConnect, shows no loading or popups, and leaves _timeoutCount alone. A type with no path
	/// in dic, including any request made before Start fills the table, is dropped without calling
	/// either callback.
	/// </summary>
	public void SendBackgroundPacket(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> funcError)
	{
		if( ! dic.ContainsKey( type ) ) return;
		StartCoroutine(sendBackgroundAPI(param, type, obj, func, funcError));
	}
	
	/// <summary>
	/// Each outcome reports once: func for a reply with status 200, and funcError with an empty
	/// string on timeout, on a WWW error, or on any other reply, including an empty one.
	/// </summary>
	IEnumerator sendBackgroundAPI(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> funcError)
	{		
		float testApiTime  = Time.time;
		
		string strForLog = string.Empty;
		WWWForm form = InitForm( );
		// param is read as alternating name/value pairs, so it must hold an even count; with fewer
		// than two entries only the shared fields are sent. For {a, 1, b, 2}, i runs 0 and 1 (i <
		// 2.0) and adds a=1 and b=2.
		if(param.Length >= 2)
		{
			for(int i = 0; i< param.Length*0.5f; i++)
			{
				strForLog += param[i*2] + " = " + param[i*2+1] + ", ";
				// Names and values both go through csFileManager.EncriptString, like the shared
				// fields from InitForm.
				form.AddField( csFileManager.EncriptString( param[i*2] ), csFileManager.EncriptString( param[i*2+1] ) );
			}
		}
		
		WWW w = new WWW(strURL + dic[type], form);
		if(C.IsShowNetworkBackDebugLog) MyDebug.Log(strURL + dic[type] + ", values = " + strForLog);
		
		bool isSuccess= false;
		// Background requests get 180 seconds; foreground sends get 10.
		float timeout = 180f;
		bool isTimeOut		= false;
		
		float sTime			= Time.time;
		while (!w.isDone)
		{
			// Fires once more than timeout seconds of Time.time have passed since the start.
			// Time.time follows Time.timeScale, so while timeScale is 0 this clock does not
			// advance.
			if(sTime < Time.time - timeout)
			{
				isTimeOut = true;
				StopCoroutine("sendBackgroundAPI");
				break;
			}
			yield return null;
		}
		yield return w;
		
		if(isTimeOut)
		{
			if(funcError != null){
				funcError(type, string.Empty);
			}

		}
		else if( w.error == null) 
		{
			string strRecv  = Encoding.Default.GetString(w.bytes);
			strRecv = csFileManager.DecriptString(strRecv);
			strRecv = strRecv.Replace("\\/", "/");
			strRecv = ReadSlashedString(new StringReader(strRecv));
			
			if(C.IsShowNetworkBackDebugLog) MyDebug.Log("recv "+type+" sendBackgroundAPI : " + strRecv);
			
			// An empty decoded reply is not parsed and ends as a failure through the final check
			// below.
			if(strRecv != null && !strRecv.Equals(string.Empty))
			{
				JSONObject jso = new JSONObject(strRecv);
				if(jso != null)
				{
					int code = jsoUtil.jsoCode( jso );
					// Only status 200 counts as success; every other code falls through to the
					// check after this block.
					switch( code )
					{
					case 200:  //// 통신 정상
					{
							isSuccess = true;
							if(func != null)
							{
								func(type, strRecv);
							}
					}break;
					}
				}
			}
		}
		else{
			if(funcError != null){
				funcError(type, string.Empty);
			}
		}
		// A timeout or transport failure has already called funcError in its own branch, so this
		// check skips those cases. A reply that was not 200 calls it only here.
		if(!isSuccess && !isTimeOut && w.error == null){
			if(funcError != null){
				funcError(type, string.Empty);
			}
		}
	}

	//*****
	// 실제 통신
	//*****
	IEnumerator send(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> errorFunc, Func<string[], Url_Type, string, bool> errorFunc2, string timestamp)
	{
		// A type without a path is only logged here; the dic[type] lookups below still need the
		// entry.
		if( ! dic.ContainsKey( type ) ) Debug.LogError("NO Define type = " + type);
		
		// Same pairing as sendBackgroundAPI: {a, 1, b, 2} adds a=1 and b=2 after the shared
		// fields.
		WWWForm form = InitForm( );
		if(param.Length >= 2)
		{
			for(int i = 0; i< param.Length*0.5f; i++)
			{
				form.AddField( csFileManager.EncriptString( param[i*2] ), csFileManager.EncriptString( param[i*2+1] ) );					
			}
		}

		
		// Every attempt carries the timestamp taken in waitSendPacket, not the time of the resend.
		form.AddField( csFileManager.EncriptString( "client_timestamp" ), csFileManager.EncriptString( timestamp ));
		
		if(C.IsShowNetworkDebugLog) MyDebug.Log(strURL + dic[type]);
		string debugParam = string.Empty;
		// Joins every param entry with a trailing comma for the debug log, e.g. {a, 1} logs a,1, .
		for(int i =0;i < param.Length; i++)
		{
			debugParam += param[i] + ",";
		}
		if(C.IsShowNetworkDebugLog) MyDebug.Log(debugParam);
		
		WWW w = new WWW(strURL + dic[type], form);
		// Foreground limit in seconds, measured with Time.time like the background one.
		float timeout = 10f;
		bool isTimeOut		= false;
		
		float sTime			= Time.time;
		while (!w.isDone)
		{
			if(sTime < Time.time - timeout)
			{
				// The timed-out WWW is disposed here, and the isTimeOut branch below handles the
				// outcome.
				w.Dispose();
				isTimeOut = true;
				StopCoroutine("send");
				break;
			}
			yield return null;
		}

		if(isTimeOut)
		{
			// Timeouts do not reset the counter between attempts. For a type in neither retry
			// list, four timeouts in a row count 1, 2, 3, 4, and the fourth shows this popup
			// instead of another retry prompt.
			_timeoutCount ++;
			if(_timeoutCount > 3)
			{
				_timeoutCount = 0;
				
				// Both buttons release _isConnect and stop every coroutine on this component,
				// background requests included, before moving to the title.
				csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetLocalString("ER000021") + addStrErrCode(kERROR_TIMEOUT),
	                              (string key) =>
	                              {
									_isConnect = false;
					
									StopAllCoroutines();
									gm.MoveSceneTitle();
								 },
								 (string key) =>
								 {
									_isConnect = false;
					
									StopAllCoroutines();
									gm.MoveSceneTitle();
								 });
				
				gm.StopLoading();

			}
			else{
				// Below the limit, errorPopTimeout decides by type whether to give up, force a
				// resend or ask the user. It also handles _isConnect and loading itself, because
				// the shared cleanup at the end of the other branch does not run on timeouts.
				errorPopTimeout(param, type, obj, func, errorFunc, errorFunc2, timestamp);
			}
		}
		else 
		{
			// Set to true only when errorPopNoResponse shows a popup that can restart send, so
			// _isConnect stays held for that resend.
			bool isRetry = false;
			if(w.error == null)
			{
				// Any reply delivered without a WWW error clears the failure streak, even when its
				// status turns out to be an error.
				_timeoutCount = 0;
				
				string strRecv   = Encoding.Default.GetString(w.bytes);
				strRecv = csFileManager.DecriptString(strRecv);
				strRecv = strRecv.Replace("\\/", "/");
				strRecv = ReadSlashedString(new StringReader(strRecv));
				if(C.IsShowNetworkDebugLog) MyDebug.Log(strRecv);
				
				// An empty decoded reply skips parsing and is handled in the else branch below
				// with kERROR_NOJSON.
				if(strRecv != null && !strRecv.Equals(string.Empty))
				{
					JSONObject jso = new JSONObject(strRecv);
					if(jso != null)
					{
						// The server time is recorded from every parsed reply, whatever its
						// status.
						string serTime = jsoUtil.jsoStringRead( jso, "res_time" );
						csTimeChecker.getInstance.setServerTime(serTime);
						int code = jsoUtil.jsoCode( jso );
						// Starts as an error, so any status without its own case below, as well as
						// the listed 4xx/5xx codes, goes through the error handling after the
						// switch.
						bool isError = true;
						switch( code )
						{
						case 400:	/// 미등록 유저
						case 401:	/// 인증이 없음
						case 403:	/// 파라미터 부족
						case 404:	/// 데이터를 찾을 수 없음
						case 500:	/// Internal Server Error
						case 503:	/// Service Unavailable
						{
						}break;
						case 200:	
						{
							isError = false;
							// CheckTutorial receives a delegate that calls func. When it returns
							// false, func is called directly here; otherwise the call is left to
							// that delegate.
							if(!csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Network, ""+type, delegate(csTutorialMasterInfo info)
							                                   {
								func(type, strRecv);
							} 
							                                   )
							   )
							{
								func(type, strRecv);
							}							
						}break;
						// For 8000, 9000 and 9200 the user is only shown the server message, and
						// nothing reaches func or the error callbacks. Both buttons of each popup
						// return to the title, quit the app, or open the store and quit.
						case 8000:  //// 통신 에러!
						{
							isError = false;
							csPopup.showPopupOK(string.Empty, string.Empty, jsoUtil.jsoStringRead( jso, "res_message" ) + addStrErrCode( 8000 ),
		                                 // 타이틀 다시 실관시켜주기..
		                               evMoveTitle,
									   evMoveTitle 
		                                );
						}break;
						case 9000:  /// 데이터 베이스 점검 중
						{
							isError = false;
							csPopup.showPopupLScrollOk(string.Empty,
													   string.Empty,
													   jsoUtil.jsoStringRead( jso, "res_message" ),
								                      (string key) =>
							                          {
														evShutdown(key);
							                          },
								                      (string key) =>
							                          {
														evShutdown(key);
							                          });
						}break;
						case 9200:	 /// 앱 버전이 업데이트가 필요
						{
							isError = false;
							// The store link comes from res_data.url and is passed as the popup's
							// first argument; evMoveStore opens the key it receives.
							string utl = jsoUtil.jsoStringRead( jso, kRESDATA, "url" );
							csPopup.showPopupOK( utl, string.Empty, jsoUtil.jsoStringRead( jso, "res_message" ),
								                      (string key) =>
							                          {
								                        // 스토어 이동 시키기..
														evMoveStore(key);
							                          },
								                      (string key) =>
							                          {
								                        // 스토어 이동 시키기..
														evMoveStore(key);
							                          });
						}break;
						case 9301:	/// 세션 만료
						{
							isError = false;
							// An expired session goes to errorFunc or errorFunc2 when given, with
							// Url_Type.Error in place of the request type. Without them, func gets
							// Url_Type.Error and a popup offers to resend the same request.
							if(errorFunc != null)
							{
								errorFunc(Url_Type.Error, strRecv);
							}
							else if(errorFunc2 != null)
							{
								errorFunc2(param, Url_Type.Error, strRecv);
							}
							else
							{
								func(Url_Type.Error, strRecv);
								csPopup.showPopupOK(string.Empty, 
													string.Empty, 
													jsoUtil.jsoStringRead( jso, "res_message" ) + addStrErrCode( 9301 ),
				                                    (string key) =>
				                                    {
														// isRetry stays false in this branch, so _isConnect
														// is released at the end of send while this popup
														// waits. A button press starts send directly,
														// without going through waitSendPacket.
														StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
														gm.DrawLoading();
				                                    },
													(string key) =>
				                                    {
														StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
														gm.DrawLoading();
				                                    });
							}						
						}break;
						}
						
						
						// Error callbacks, when given, take over completely for error statuses:
						// this class shows no popup and offers no resend.
						if(isError)
						{
							if(errorFunc != null)
							{
								errorFunc(type, strRecv);
							}
							else if(errorFunc2 != null)
							{
								errorFunc2(param, type, strRecv);
							}
							else
							{
								// Without error callbacks, func is told about the failure first,
								// then errorPopNoResponse offers a resend or the title.
								func(Url_Type.Error, strRecv);
								_timeoutCount ++;
								if(_timeoutCount > 3)
								{
									_timeoutCount = 0;
									
									csPopup.showPopupOK(string.Empty, 
														string.Empty, 
														csGameManager.GetLocalString("ER000021") + addStrErrCode( code ),
					                                    (string key) =>
					                                    {
															StopAllCoroutines();
															gm.MoveSceneTitle();
					                                    },
														(string key) =>
					                                    {
															StopAllCoroutines();
															gm.MoveSceneTitle();
					                                    });
								}
								else{
									// errorPopNoResponse returns true when it shows a popup that
									// can resend, which keeps _isConnect held.
									isRetry = errorPopNoResponse(param, type, obj, func, errorFunc, errorFunc2, timestamp, code);
								}
							}
						}
					}
				}
				else
				{
					// The decoded reply was empty. errorFunc gets that empty text, while
					// errorFunc2 gets the localized message with the kERROR_NOJSON code.
					if(errorFunc != null)
					{
						errorFunc(type, strRecv);
					}
					else if(errorFunc2 != null)
					{
						errorFunc2(param, type, csGameManager.GetLocalString("ER000002") + addStrErrCode( kERROR_NOJSON ));
					}
					else
					{
						func(Url_Type.Error, strRecv);
						_timeoutCount ++;
						if(_timeoutCount > 3)
						{
							_timeoutCount = 0;
							
							csPopup.showPopupOK(string.Empty, 
													string.Empty, 
													csGameManager.GetLocalString("ER000021") + addStrErrCode( kERROR_NOJSON ),
				                                    (string key) =>
				                                    {
														StopAllCoroutines();
														gm.MoveSceneTitle();
				                                    },
													(string key) =>
				                                    {
														StopAllCoroutines();
														gm.MoveSceneTitle();
				                                    });
						}
						else{
							isRetry = errorPopNoResponse(param, type, obj, func, errorFunc, errorFunc2, timestamp, kERROR_NOJSON);
						}
					}
					
				}
			}
			else
			{
				// 서버와 통신이 정상적이지 않으면, 팝업 띄우고(에베베..관련 내용) 
				// 재시도 OR 타이틀로
				yield return new WaitForSeconds(_fRetryDelayTime);
				
				// A transport error is reported only after _fRetryDelayTime. errorFunc receives
				// Url_Type.Error, while errorFunc2 receives the real request type.
				if(errorFunc != null)
				{
					errorFunc(Url_Type.Error, csGameManager.GetLocalString("ER000002") + addStrErrCode( kERROR_NOTFOUND ));
				}
				else if(errorFunc2 != null)
				{
						errorFunc2(param, type,  csGameManager.GetLocalString("ER000002") + addStrErrCode( kERROR_NOTFOUND )) ;
				}
				else
				{
					// No reply reset the counter, so transport errors for types in neither retry
					// list build up like timeouts, and the fourth in a row shows the title-only
					// popup.
					_timeoutCount ++;
					if(_timeoutCount > 3)
					{
						_timeoutCount = 0;
						
							csPopup.showPopupOK(string.Empty, 
													string.Empty, 
													csGameManager.GetLocalString("ER000021") + addStrErrCode( kERROR_NOTFOUND ),
				                                    (string key) =>
				                                    {
														StopAllCoroutines();
														gm.MoveSceneTitle();
				                                    },
													(string key) =>
				                                    {
														StopAllCoroutines();
														gm.MoveSceneTitle();
				                                    });
					}					
					else{
						
						if(C.IsShowNetworkDebugLog) MyDebug.Log(w.error.ToString());
							isRetry = errorPopNoResponse(param, type, obj, func, errorFunc, errorFunc2, timestamp, kERROR_NOTFOUND);
					}
				}
			}
			
			// Unless a resend is pending, the lock is released so the next queued SendPacket can
			// start. Loading is hidden either way, and a resend button shows it again.
			if(!isRetry)
			{
				_isConnect = false;
			}

			gm.StopLoading();
		}
	}
	
	string addStrErrCode(int code)
	{
		return csGameManager.GetLocalString("CM000003").Replace("@d",code.ToString());
	}
	
	/// <summary>
	/// Handles a foreground timeout that has not yet hit the four-in-a-row limit. Unlike
	/// errorPopNoResponse, it does its own lock and loading cleanup, since send skips its shared
	/// cleanup on timeouts.
	/// </summary>
	void errorPopTimeout(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> errorFunc, Func<string[], Url_Type, string, bool> errorFunc2, string timestamp)
	{
		// Types that must not retry: the streak and lock are cleared and an OK notice is shown.
		// errorFunc gets Url_Type.Error, or errorFunc2 gets the request type; func is not called.
		if(checkDontRetryType(type))
		{
			_timeoutCount =0;
			_isConnect = false;
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString("ER000016") + addStrErrCode( kERROR_TIMEOUT ));
			gm.StopLoading();

			if(errorFunc != null)
			{
				errorFunc(Url_Type.Error, csGameManager.GetLocalString("ER000016") + addStrErrCode( kERROR_TIMEOUT ));
			}
			else if(errorFunc2 != null)
			{
				errorFunc2(param, type, csGameManager.GetLocalString("ER000016") + addStrErrCode( kERROR_TIMEOUT ));
			}

			return;
		}
		else if( checkNeedRetryType(type) ){
			// Types that must retry: the streak restarts at 0, both popup buttons resend, and
			// _isConnect stays held until that resend finishes.
			_timeoutCount =0;
			
			csPopup.showPopupOK(string.Empty, 
			                    string.Empty, 
			                    csGameManager.GetLocalString("ER000016") + addStrErrCode( kERROR_TIMEOUT ),
			                    (string key) =>
			                    {
									StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
									gm.DrawLoading();
			                    },
								(string key) =>
			                    {
									StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
									gm.DrawLoading();
			                    });
			gm.StopLoading();
		}
		else
		{
			// Other types keep the streak, so repeated timeouts reach the limit in send. The first
			// callback resends; the other two clear the streak and lock, stop all coroutines and
			// go to the title. The last two arguments are localized button labels.
			csPopup.showPopupYESNO(string.Empty, 
			                    	string.Empty, 
			                    	csGameManager.GetLocalString("ER000022") + addStrErrCode( kERROR_TIMEOUT ),
				                    (string key) =>
				                    {
										StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
										gm.DrawLoading();
				                    },
									(string key) =>
				                    {
										_timeoutCount = 0;
										_isConnect = false;
						
										StopAllCoroutines();
										gm.MoveSceneTitle();
				                    },
									(string key) =>
				                    {
										_timeoutCount = 0;
										_isConnect = false;
						
										StopAllCoroutines();
										gm.MoveSceneTitle();
				                    },
								    csGameManager.GetLocalString("CM000002"), 
								    csGameManager.GetLocalString("CM000001")
								    );
			gm.StopLoading();
		}
	}
	
	/// <summary>
	/// Makes the same three-way choice as errorPopTimeout for error statuses, empty replies and
	/// transport errors. It leaves _isConnect and loading to send, returns whether a resend popup
	/// is pending, and uses code only for the message suffix (0 by default).
	/// </summary>
	bool errorPopNoResponse(string[] param, Url_Type type, GameObject obj, Func<Url_Type, string, bool> func, Func<Url_Type, string, bool> errorFunc, Func<string[], Url_Type, string, bool> errorFunc2, string timestamp, int code = 0)
	{
		bool isRetry = false;
		if(checkDontRetryType(type))
		{
			_timeoutCount =0;
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString("ER000016") + addStrErrCode( code ));
			
			if(errorFunc != null)
			{
				errorFunc(Url_Type.Error, csGameManager.GetLocalString("ER000016") + addStrErrCode( code ));
			}
			else if(errorFunc2 != null)
			{
				errorFunc2(param, type, csGameManager.GetLocalString("ER000016") + addStrErrCode( code ));
			}
			// These types get no resend, so false lets send release the lock.
			return isRetry;
		}
		else if( checkNeedRetryType(type) ){
			isRetry = true;
			
			_timeoutCount =0;
			
			csPopup.showPopupOK(string.Empty, 
			                    string.Empty, 
			                    csGameManager.GetLocalString("ER000016") + addStrErrCode( code ),
			                    (string key) =>
			                    {
									StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
									gm.DrawLoading();
			                    },
								(string key) =>
			                    {
									StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
									gm.DrawLoading();
			                    });
		}
		else
		{		
			// Returns true even though the title buttons release the lock themselves when pressed.
			isRetry = true;
			csPopup.showPopupYESNO(string.Empty, 
			                    	string.Empty, 
			                    	csGameManager.GetLocalString("ER000022") + addStrErrCode( code ),
				                    (string key) =>
				                    {
										StartCoroutine(send(param, type, obj, func, errorFunc, errorFunc2, timestamp));
										gm.DrawLoading();
				                    },
									(string key) =>
				                    {
										_timeoutCount = 0;
										_isConnect = false;
						
										StopAllCoroutines();
										gm.MoveSceneTitle();
				                    },
									(string key) =>
				                    {
										_timeoutCount = 0;
										_isConnect = false;
						
										StopAllCoroutines();
										gm.MoveSceneTitle();
				                    },
								    csGameManager.GetLocalString("CM000002"), 
								    csGameManager.GetLocalString("CM000001")
								    );
		} 
		
		return isRetry;
	}
		
	
	/// <summary>
	/// Creates a form holding the fields every request shares; callers then add their own pairs.
	/// Every name and value goes through csFileManager.EncriptString except _enc_type, which is
	/// added as plain text.
	/// </summary>
	public WWWForm InitForm()
	{		
		string device = C.getDevice();

		WWWForm form = new WWWForm( );
		

		string market = string.Empty;
		switch(gi.marketType)
		{
		case MaketType.ANDROID:	market = "A";	break;
		case MaketType.IPHONE:	market = "I";	break;
		case MaketType.PC:		market = "P";	break;			
		}
		
		// The user id is read when the form is built, so a resend created by send picks up the
		// current gi value.
		form.AddField( csFileManager.EncriptString("_user_id"), 	csFileManager.EncriptString(gi.UserInfo.UserID) );
		form.AddField( csFileManager.EncriptString("_app_ver"), 	csFileManager.EncriptString( Extras.GetAppVersion() ) );
		form.AddField( csFileManager.EncriptString("_device"), 		csFileManager.EncriptString( device ) );
		form.AddField( csFileManager.EncriptString("_os"), 			csFileManager.EncriptString( _sysOS ) );
		form.AddField( csFileManager.EncriptString("_market"), 		csFileManager.EncriptString( market ) );
		form.AddField( csFileManager.EncriptString("_uuid"), 		csFileManager.EncriptString( GetUniqueID.getDeviceID() ) );
		// The language field is a fixed value, not read from the device.
		form.AddField( csFileManager.EncriptString("_lang"), 		csFileManager.EncriptString( "JP" ) );
		form.AddField( csFileManager.EncriptString("_device_model"),csFileManager.EncriptString( _sysDeviceModel ) );
		form.AddField( csFileManager.EncriptString("_graphic_device"),csFileManager.EncriptString( _sysGraphicDeviceName ) );
		form.AddField( csFileManager.EncriptString("_proccessor"),	csFileManager.EncriptString( _proccessorType ) );
		form.AddField( csFileManager.EncriptString("_memory_size"), csFileManager.EncriptString( _systemMemorySize ) );
		// Only the THIEF and DETECT2 projects send _idfa, each taking the value from a different
		// source; other projects omit the field.
		if (C.kPROJECT == C.PROJECT.THIEF){
			form.AddField( csFileManager.EncriptString("_idfa"), 		csFileManager.EncriptString( C.GM().advertisersId ) );
		}else if (C.kPROJECT == C.PROJECT.DETECT2){
			form.AddField( csFileManager.EncriptString("_idfa"), 		csFileManager.EncriptString( GetUniqueID.GetAdvertisersID(null, null) ) );
		}
		form.AddField("_enc_type", "1");
		return form;
	}
	
	/// <summary>
	/// Helper for callers' error callbacks. For Url_Type.Error or a non-empty message, it shows the
	/// generic ER000002 popup with the caller's handlers and returns true. For any other type with
	/// a null or empty message, it shows nothing and returns false.
	/// </summary>
	public bool ReceiveError(Url_Type type, string errorMessage, csPopup.PopupActionOk actionOk, csPopup.PopupActionBack actionBack )
	{	
		if(type == Url_Type.Error)
		{		
			csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetLocalString("ER000002"), actionOk, actionBack);
		}
		else
		{
			if(errorMessage == null || errorMessage.Equals(string.Empty))
				return false;	
			JSONObject jso = new JSONObject(errorMessage);
		
			csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetLocalString("ER000002"), actionOk, actionBack);
		}			
		
		return true;	
	}
	
	public string ReadSlashedString(TextReader reader)
	{
		StringBuilder result = new StringBuilder(32);
    	bool bSlashMode = false;
		for (;;)
		{
			int c = reader.Read();
			// Read returns -1 at the end. A backslash that is the last character is dropped,
			// because the loop ends while still in slash mode.
			if (c == -1)
			{
				break;
			}
    		char uc = (char) c;
    		if (!bSlashMode) 
			{
				if (uc == '\\') 
				{
					bSlashMode = true;
				} 
				else 
				{
					result.Append(uc);
				}
      		} else {
        	// we are in 'slash mode', the next character defines what comes next..
	        	char[] cbuffer;
    			switch (uc)
				{
    			case 'U':
    			case 'u':
      				cbuffer = new char[4];
      				// Reads the next four characters as hex; for example, 0041 gives 65, the
      				// character A.
      				reader.Read(cbuffer, 0, 4);
      				uc = (char) System.Convert.ToInt32(new string(cbuffer), 16);
      				result.Append(uc);
      				break;
    			// Any other escaped character keeps its backslash, so JSONObject still sees
    			// escapes such as \" intact.
    			default:
      				result.Append('\\');
      				result.Append(uc);
      				break;
    			}
    			bSlashMode = false;
      		}
    	}
    	return result.ToString();
	}

	/// <summary>
	/// Popup handler for status 8000: both buttons return to the title.
	/// </summary>
	void evMoveTitle(string key){
		gm.MoveSceneTitle();
	}
	
	/// <summary>
	/// Popup handler for status 9000: both buttons quit the application.
	/// </summary>
	void evShutdown(string key){
		Application.Quit();
	}
	
	/// <summary>
	/// Popup handler for status 9200: the key passed in is encoded with
	/// SchemeCreater.stringEncodeUTF8 and opened as a URL, and then the app quits.
	/// </summary>
	void evMoveStore(string key){
		string str_url = SchemeCreater.stringEncodeUTF8(key);
		// 스토어 이동 시키기..
		Application.OpenURL (str_url);
		Application.Quit(); 
	}
}
