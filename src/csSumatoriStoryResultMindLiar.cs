/*
 * Runs the mind-liar pick after a story: it shows a hidden widget, asks the server for the stage's
 * candidate liars and hands them to the item manager, whose OnMind and OnBody events feed the mind
 * and body choices back here. The decision button is enabled only while both choices are set.
 * Pressing it plays an intro, then sends both character numbers for checking, and the server's
 * verdict picks a good or bad outro whose next event moves on to the following story. Init must
 * run before Start, because Start reads the stage id from the data Init stores.
 */
using UnityEngine;

/// <summary>
/// スマトリ用のマインドライア付きのストーリー結果.
/// </summary>
public class csSumatoriStoryResultMindLiar : csStoryResultBase
{
	[SerializeField]
	private UIWidget _widget;

	[SerializeField]
	private UIButton _buttonDicision;

	[SerializeField]
	private csSumatoriStoryResultMindLiarSelected _mindSelected;

	[SerializeField]
	private csSumatoriStoryResultMindLiarSelected _bodySelected;

	[SerializeField]
	private csSumatoriStoryResultMindLiarItemManager _itemManager;

	private csStoryResultSumatoriLiarsIntro intro;
	private csStoryResultSumatoriLiarsOutro outro;

	private csSumatoriLiarInfo.Liar mind;
	private csSumatoriLiarInfo.Liar body;

	/// <summary>
	/// 遷移にだけ使用するデータ.
	/// </summary>
	protected csStoryResultSwapData _data = null;

	private void Start()
	{
		GM.SoundMgr.playBGM ("Project/Sumatori/Sound/Liar/nkt_research");
		
		// The widget stays invisible and the button disabled until OnGetLiar has filled the item
		// list.
		_widget.alpha = 0f;
		_buttonDicision.isEnabled = false;
		_itemManager.OnMind += OnSelectedMind;
		_itemManager.OnBody += OnSelectedBody;

		sendGetLiar(_data.SumatoriData.StageId);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init(csStoryResultSwapData data)
	{
		_data = data;
	}

	/// <summary>
	/// マインドが選択された.
	/// </summary>
	public void OnSelectedMind(csSumatoriLiarInfo.Liar liar)
	{
		mind = liar;
		_mindSelected.SetLiar(mind);
		// The manager reports an emptied slot as a null liar, which disables the button again.
		_buttonDicision.isEnabled = (mind != null && body != null);
	}

	/// <summary>
	/// ボディが選択された.
	/// </summary>
	public void OnSelectedBody(csSumatoriLiarInfo.Liar liar)
	{
		body = liar;
		_bodySelected.SetLiar(body);
		_buttonDicision.isEnabled = (mind != null && body != null);
		
		var sound = C.GM().SoundMgr;
		// Only a body choice plays this sound; a mind choice is silent here.
		sound.play("Project/Sumatori/Sound/Liar/segw_charset");
	}
	
	/// <summary>
	/// 決定
	/// </summary>
	public void OnDicision()
	{
		if (mind == null || body == null ) {
			return;
		}

		// A non-null intro means a decision is already under way, so repeated taps start no second
		// intro and no second answer request.
		if (intro != null) {
			return;
		}

		intro = csStoryResultSumatoriLiarsIntro.Show ();
		intro.OnFinished += () => {
			sendEndLiar (_data.SumatoriData.StageId, mind, body);
		};
	}

	/// <summary>
	/// RESTでライアーを取得する.
	/// </summary>
	private void sendGetLiar(string stageId)
	{
		var request = csNetGetLiarRequest.GetRequest(this.gameObject);
		request.AddParam ("sce_stage_id", stageId);
		request.OnResult = OnGetLiar;
		request.Send();
	}

	/// <summary>
	/// ライアーの取得に成功した.
	/// </summary>
	private void OnGetLiar(csSumatoriLiarInfo liarInfo)
	{
		_itemManager.Init(liarInfo.liarItems);
		_widget.alpha = 1f;
		
		csTutorialManager.CheckTutorial(
			type: csTutorialMasterInfo.StartType.SumatoriMindLiar, 
			typeDetail: liarInfo.sceStageId);

	}

	/// <summary>
	/// RESTで答え合わせを行う.
	/// </summary>
	private void sendEndLiar(string stageId, csSumatoriLiarInfo.Liar mind, csSumatoriLiarInfo.Liar body)
	{
		var request = csNetEndLiarRequest.GetRequest(gameObject);
		request.AddMindLiarParams(stageId, mind.charNo, body.charNo);
		request.OnResult = OnEndLiar;
		request.Send();
	}

	/// <summary>
	/// エンドリクエストに成功.
	/// </summary>
	private void OnEndLiar(csNetEndLiarRequest req)
	{
		var currentStoryInfo = req.StoryInfo;
		// The server's IsCorrect flag alone chooses the outro, and the story info is captured now
		// so the next-scene callback uses this response.
		var type = req.IsCorrect ? 
			csStoryResultSumatoriLiarsOutro.NextType.Good : 
			csStoryResultSumatoriLiarsOutro.NextType.Bad;

		outro = csStoryResultSumatoriLiarsOutro.Show(type);
		outro.OnNext += () => {
			OnNextScene(currentStoryInfo);
		};
	}

	/// <summary>
	/// ストーリーリザルトから次のストーリーに遷移する.
	/// </summary>
	private void OnNextScene(StoryInfo currentStoryInfo)
	{
		var nextstage = currentStoryInfo.SceMasterId;
		var needpanelticket = currentStoryInfo.NeedHPTicket;
		string strShortChapterId = string.Empty;
		// Only ids of the 14-character form, such as 01_02_03_04_05, yield a chapter id, here
		// 01_02_03 from the first eight characters; any other length, null or empty leaves it
		// empty.
		if (!string.IsNullOrEmpty(nextstage) && nextstage.Length == "01_01_01_01_01".Length) {
			strShortChapterId = nextstage.Substring(0, "01_01_01".Length);
		}
		// Main stories go through moveToStory with a callback that returns home; side stories and
		// side-between-main stories use moveToAsStory; any other type sends the player to the
		// title with an error message.
		if (_data.SumatoriData.SceStoryType == StoryType.MAINSTORY) {
			GameHandlerSumatori.moveToStory(strShortChapterId, nextstage, needpanelticket, false, false, false, () => {
					GM.MoveSceneHome();
				}, null, false);
		} else if (_data.SumatoriData.SceStoryType == StoryType.SIDESTORY
			|| _data.SumatoriData.SceStoryType == StoryType.SIDE_BETWEEN_MAIN) {
			GameHandlerSumatori.moveToAsStory(strShortChapterId, false, false, false, _data.SumatoriData.SceStoryType, null);
		} else {
			GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000026"), 7406);
		}
	}
}
