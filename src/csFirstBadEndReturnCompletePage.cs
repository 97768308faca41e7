using UnityEngine;

public class csFirstBadEndReturnCompletePage : csFullSCComponentBase {

		[SerializeField]
		UILabel _labelInfo;

		public static csFirstBadEndReturnCompletePage createFromPrefab()
		{
				csFullSCComponentBase fullC = getComponentFromPrefab( "Prefabs/Story/FirstBadEndReturnCompletePage", C.MAINROOT(), 701 );

				return fullC.GetComponent<csFirstBadEndReturnCompletePage>();
		}
	
		protected override void Start()
		{
				base.Start();

				if( _labelInfo != null ) {
						// Shows the title of the story the server returned the player to, read
						// after the status refresh.
						_labelInfo.text = GM.GameInfo.CurrentStoryInfo.StageTitle;
				}
		}

		public void OnStory()
		{
				// フォロー面談が開始となります。<br>今すぐ対象ストーリー@1s-@2sを開催しますか？
				string info = csGameManager.GetLocalString("TE000003");
				info = info.Replace("@1s", GM.GameInfo.CurrentStoryInfo.StageNo );
				info = info.Replace("@2s", GM.GameInfo.CurrentStoryInfo.SceneNo );
				
				csPopup.showPopupYESNO(
						string.Empty, 
						string.Empty, 
						info,
						delegate(string key) {
								// Only the yes button moves the scene; no closes the dialog and
								// does nothing.
								// THIEF's ready page names the chapter the server returned the player to, as the map names it.
								ThiefStageData stage = GM.StrMgr.SceStage.getThiefStageData( GM.GameInfo.CurrentStoryInfo.SeasonRouteStageNo );
								csReadyStorySwapData ready = new csReadyStorySwapData( csGameManager.SceneState.STORY, 0, 0 );
								ready.ThiefData.setData( stage.StageId, stage.StageTitle, stage.StageSubTitle );
								this.GM.MoveScene( csGameManager.SceneState.READY_STORY, ready );
						}, null,
						csGameManager.GetLocalString("TE000004"),csGameManager.GetLocalString("TE000005"));
		}

		public void OnMoveHome()
		{
				GM.MoveSceneHome();
		}
}
