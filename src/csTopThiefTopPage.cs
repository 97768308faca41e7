/*
 * Thief top page that adds a move-device button, a banner and debug shortcuts to the base
 * tap-to-start page. Showing tap-to-start also shows the move-device controls and banner and
 * starts TopPageLoop. For a returning player that loop waits until the notice sequence ends before
 * moving to the story map, while first-time players go there at once. In debug mode OnGUI draws
 * buttons that jump to the story map, load sample stories, refresh data or set a stored date back
 * one day, and the automatic move is skipped.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using I2.Loc;

public class csTopThiefTopPage : csTopProjectTopPage {


	[SerializeField]
	protected UIButton _buttonMoveDevice = null;

	[SerializeField]
	protected UIWidget _widgetMoveDevice = null;

	[SerializeField]
	private csBannerManager _banner;

	protected override void Start()
	{
		base.Start();

		// The banner shows on Start only while the game manager is in the TOPPAGE state.
		if(GM.eSceneState == csGameManager.SceneState.TOPPAGE && _banner != null) 
		{
			_banner.showBanner();
		}
	}


	void OnGUI()
	{
		if(!C.isDEBUGMODE) {
			return;
		}

		// Debug buttons are not drawn while either login popup is active.
		if(csThiefGachaLoginPopop.IsActive ||
			csThiefStarLoginPopop.IsActive) {
			return;
		}

		// 横幅・高さサイズ.
		float kWid = Screen.width;
		float kHei = Screen.height;

		// ボタンサイズ.
		float kButtonWid = 200;
		float kButtonHei = 100;

		// Centred horizontally and one button height below the vertical centre: on 1920x1080 the
		// rect is at x 860, y 590, size 200 by 100.
		if(GUI.Button (new Rect(kWid * 0.5f - kButtonWid * 0.5f, 
			kHei * 0.5f - kButtonHei * 0.5f + kButtonHei , kButtonWid, kButtonHei), "MAP NEW")) {
			csSceneSwapData data = new csSceneSwapData(csGameManager.SceneState.TOPPAGE, 17, 0);
			GM.MoveScene(csGameManager.SceneState.STORY_MAP, data);
		}

		// XMLボタン.
		if(GUI.Button(new Rect(0, 0, 100, 100), "XML"))
		{
			csTestDataUpdate getter = this.gameObject.AddComponent<csTestDataUpdate>();
			getter.InitSetOtherScene();
			getter.evFinishedUpdate = 
				() => 
			{
                csPopup.showPopup(ePOPUP_TYPE.OK, "SUCCESS", string.Empty);
			};
		}

		if(GUI.Button(new Rect(0, 100, 100, 100), "SAMPLE A"))
		{
			GM.bCheckResourceMode = false; // ここで falseになる

			int iArgumentParametor = 0; // 冤罪サンプル
			GM.GameInfo._debugLastPlayIdx = iArgumentParametor.ToString();

			csLoadStorySwapData data = new csLoadStorySwapData(
				csGameManager.SceneState.TOPPAGE,
				5,
				0,
				iArgumentParametor.ToString()
				);
			GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
		}

		if(GUI.Button(new Rect(0, 210, 100, 100), "SAMPLE B"))
		{
			GM.bCheckResourceMode = false; // ここで falseになる

			int iArgumentParametor = -4;
			GM.GameInfo._debugLastPlayIdx = iArgumentParametor.ToString();

			csLoadStorySwapData data = new csLoadStorySwapData(
				csGameManager.SceneState.TOPPAGE,
				5,
				0,
				iArgumentParametor.ToString()
			);
			GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
		}

		for(int i = 0; i < 6; ++i)
		{
			// Index 0 maps to -2 and the rest to -4 - i, so story1 to story5 give -5 to -9.
			int cnt = (i == 0) ? -2 : - 4 - i;
			string str = "story" + i;
			// Buttons 70 wide in a row from x 100, so story5 sits at x 450.
			if(GUI.Button(new Rect(100 + 70 * i, 0, 70, 30), str))
			{
				GM.GameInfo._debugLastPlayIdx = cnt.ToString();
				
				csLoadStorySwapData data = new csLoadStorySwapData(
					csGameManager.SceneState.TOPPAGE,
					5,
					0,
					cnt.ToString()
					);
				GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
			}
		}

		// 昨日に戻す.
		if(GUI.Button(new Rect(100, 30, 150, 70), "YESTERDAY(GACHA)"))
		{
			// 今日.
			System.DateTime today = csTimeChecker.getInstance.getDeviceDate();

			// 昨日.
			System.DateTime yd = today.AddDays(-1);

			string key = csAssistFunc.EncriptString("kuserkeythieflogingacha");
			// Yesterday's device date as eight digits (year, month, day), stored under the
			// encrypted key.
			string todayString = string.Format("{0}{1}{2}",
			                                   yd.Year.ToString("0000"),
			                                   yd.Month.ToString("00"),
			                                   yd.Day.ToString("00")
			                                   );

			// キーを更新.
			PlayerPrefs.SetString(key, todayString);
			MyDebug.Log("todayString:" + todayString);
		}
	}

	public override void HideTapToStart()
	{
		base.HideTapToStart();
		// The move-device controls follow the tap-to-start state.
		if (_buttonMoveDevice != null)
		{
			_buttonMoveDevice.enabled = false;
		}
		if (_widgetMoveDevice != null)
		{
			_widgetMoveDevice.alpha = 0;
		}
	}

	public override void ShowTapToStart()
	{
		base.ShowTapToStart();
		if (_buttonMoveDevice != null)
		{
			_buttonMoveDevice.enabled = true;
		}
		if (_widgetMoveDevice != null)
		{
			_widgetMoveDevice.alpha = 1;
		}

        if(_banner != null) 
		{
			_banner.showBanner();
		}
        
		// ループを開始.
		StartCoroutine(TopPageLoop());
	}

	private IEnumerator TopPageLoop()
	{
		MyDebug.Log("TopPageLoop");

		bool isFirstTimePlay = C.GM().GameInfo.UserInfo.IsFirstTimePlay; // GM より取得

		if(isFirstTimePlay)
		{
			// In debug mode the move is skipped so the page stays on screen.
			if(!C.isDEBUGMODE) {
				OnMoveStoryMap();
			}
		}
		else
		{
			// Round1. お知らせ(固定).
			yield return StartCoroutine(RoundNotice());

			if(!C.isDEBUGMODE) {
				OnMoveStoryMap();
			}
		}
	}

	/// <summary>
	/// ラウンドノーティス.
	/// </summary>
	private IEnumerator RoundNotice()
	{
		MyDebug.Log("RoundNotice");


		// フラグを更新.
		bool isNoticeFinished = false;
		
		// お知らせのCallbackを設定.
		_noticeController.evFinishedNotice +=
			()=>
		{
			isNoticeFinished = true;
		};

		// 通知開始開始.
		_noticeController.StartNotice();

		// ウエイト.
		while(!isNoticeFinished)
		{
			// Checks the flag once per frame until the notice callback sets it.
			yield return null;
		}

		yield return null;
	}

	private IEnumerator RoundLoginGacha()
	{
		yield return null;
	}

	public void OnMoveStoryMap()
	{
		csSceneSwapData swapData = new csSceneSwapData(
			csGameManager.SceneState.TOPPAGE,
			17,
			0
			);
		// The same transition as the debug MAP NEW button.
		GM.MoveScene(csGameManager.SceneState.STORY_MAP, swapData);
	}
}
