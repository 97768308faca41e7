/*
 * Runs the liar-selection result screen. Start plays the thinking-time BGM and requests the liar
 * list for the stage. FinishLoad stores the list in the shared swap data, shows the suspect
 * thumbnails and plays the opening; after that, a character can be picked. A pick shows the intro,
 * and when the intro finishes, the chosen character number is sent to the server. The reply picks
 * the Good or Bad outro, whose next button moves on to the story scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSumatoriStoryResultLiars : csStoryResultBase {
	[SerializeField] protected UITexture textureCharacter1;
	[SerializeField] protected UITexture textureCharacter2;
	[SerializeField] protected UITexture textureCharacter3;
	[SerializeField] protected UITexture textureSelected;
	
	[SerializeField] protected csSumatoriStoryResultLiarsAnimation animation;

	private csStoryResultSumatoriLiarsIntro intro;
	private csStoryResultSumatoriLiarsOutro outro;

	public enum LiarsPhase : int
	{
		Opening,
		WaitingSelectCharacter,
		Done,
	}
	protected LiarsPhase _phase;
	protected csStoryResultSwapData _data;
	protected int selectCharacterIndex;
	protected int selectSpeechIndex;

	protected override void Start () {
		base.Start ();
		
		GM.SoundMgr.playBGM( "Project/Sumatori/Sound/bgm_thinkingtime" );

		// Init must have set _data before Start runs, because the stage id is read from it here.
		sendGetLiar(_data.SumatoriData.StageId);
	}
	
	public override void Init (csStoryResultSwapData data)
	{
		_data = data;
	}

	protected virtual void FinishLoad(string liarId, List<csSumatoriLiarInfo.Liar> liarList)
	{
		// リストの差し替え
		csStoryResultSwapData swap = GM.SwapData as csStoryResultSwapData;
		// Selection later reads LiarId and NewLiarList from this swap data, so the list has to be
		// stored before any character can be chosen.
		swap.setLiarList(liarId, liarList);

		// 容疑者画像
		textureCharacter1.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[0].thumbChar);
		textureCharacter2.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[1].thumbChar);
		textureCharacter3.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[2].thumbChar);

		// 開始アニメーション
		_phase = LiarsPhase.Opening;
		animation.PlayOpening(
			() =>
			{
				// Selection is accepted only from this point on, once the opening animation
				// reports completion.
				_phase = LiarsPhase.WaitingSelectCharacter;
			},
			false);
	}

	public void OnPrev()
	{
		if(animation.isAnimating)return;
	}

	public void OnDicision()
	{
	}

	public void OnSelectCharacter1()
	{
		OnSelectCharacter(0);
	}

	public void OnSelectCharacter2()
	{
		OnSelectCharacter(1);
	}

	public void OnSelectCharacter3()
	{
		OnSelectCharacter(2);
	}

	/// <summary>
	/// キャラ選択(0～2)
	/// </summary>
	public virtual void OnSelectCharacter(int index)
	{
		if(animation.isAnimating)return;
		if(_phase != LiarsPhase.WaitingSelectCharacter)return;
		// Once an intro exists, every later pick is ignored, so only one character can be chosen
		// per screen.
		if(intro != null)return;

		intro = csStoryResultSumatoriLiarsIntro.Show();
		// The lambda captures index, so the character number is looked up in the swap data only
		// when the intro finishes.
		intro.OnFinished +=
			() =>
			{
				_phase = LiarsPhase.Done;

				csStoryResultSwapData swap = GM.SwapData as csStoryResultSwapData;
				string liarId = swap.LiarId;
				int liarCharNo = swap.NewLiarList[index].charNo;
				sendEndLiar(liarId, liarCharNo);
			};
	}
	
	void sendGetLiar(string stageId)
	{
		// The reply is routed to OnGetLiar, which passes the stage id and the liar items to
		// FinishLoad.
		csNetGetLiarRequest req = csNetRequest<csSumatoriLiarInfo, csNetGetLiarRequest>.GetRequest(this.gameObject);
		req.AddParam("sce_stage_id", stageId);
		req.OnResult = OnGetLiar;
		req.Send();
	}

	void OnGetLiar(csSumatoriLiarInfo liarInfo)
	{
		FinishLoad( liarInfo.sceStageId , liarInfo.liarItems );
	}

	void sendEndLiar(string stageId, int liarCharNo)
	{
		csNetEndLiarRequest req = csNetRequest<csNetEndLiarRequest, csNetEndLiarRequest>.GetRequest(this.gameObject);
		req.AddLiarParams(stageId, liarCharNo);
		req.OnResult = OnEndLiar;
		req.Send();
	}

	void OnEndLiar(csNetEndLiarRequest req)
	{
		StoryInfo storyInfo = req.StoryInfo;
		
		// A correct answer shows the Good outro; anything else shows the Bad outro.
		var type = req.IsCorrect ? csStoryResultSumatoriLiarsOutro.NextType.Good : csStoryResultSumatoriLiarsOutro.NextType.Bad;
		csStoryResultSumatoriLiarsOutro outro = csStoryResultSumatoriLiarsOutro.Show(type);
		outro.OnNext += () => OnNextScene(storyInfo);
	}

	void OnNextScene(StoryInfo currentStoryInfo)
	{
		string sceneName = currentStoryInfo.SceMasterId;
		int needHPTicket = currentStoryInfo.NeedHPTicket;
		string packageID = string.Empty;
		// A package id is set only when the master id is as long as "01_01_01_01_01". In that case
		// it takes the first eight characters, so "01_02_03_04_05" gives "01_02_03"; otherwise it
		// stays empty.
		if( !string.IsNullOrEmpty(sceneName) && sceneName.Length == "01_01_01_01_01".Length ){
			packageID = sceneName.Substring(0, "01_01_01".Length);
		}
		// Main stories move to the story and return home afterward. Side stories and
		// side-between-main stories go to the side-story flow. Any other type returns to the title
		// with error ER000026 and code 7406.
		if(_data.SumatoriData.SceStoryType == StoryType.MAINSTORY)
		{
			GameHandlerSumatori.moveToStory(packageID, sceneName, needHPTicket, false, false, false,
			                       	() => {
				                       	GM.MoveSceneHome(); 
			                       	}, null, false);
		}
		else if(_data.SumatoriData.SceStoryType == StoryType.SIDESTORY || _data.SumatoriData.SceStoryType == StoryType.SIDE_BETWEEN_MAIN)
		{
			GameHandlerSumatori.moveToAsStory(packageID, false, false, false, _data.SumatoriData.SceStoryType, null);
		}
		else
		{
			GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000026"), 7406);
		}
	}
}
