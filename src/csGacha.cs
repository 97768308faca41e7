/*
 * Gacha scene that reads handed-over swap data on Awake and uses it to set up the main gacha page.
 */
using UnityEngine;

public class csGacha : csSceneBase
{
	public enum InitType
	{
		None = 0,
		MissionPage = 1,
	}

	private csThiefGachaSwapData _swapData;

	protected override void Awake()
	{
		base.Awake();


		// A null result leaves the page's own defaults in place.
		_swapData = GM.CheckSwapData<csThiefGachaSwapData>();
		if(_swapData != null) {
			// 子供にチケット狙いのボタンが押された場合の遷移
			csGachaThiefMainPage gachaMain = this.ObjectPage.GetComponent<csGachaThiefMainPage>(); 
			gachaMain.GachaMissionCnt = _swapData.GachaMissionCnt;

			// Exclusive branches: a MissionPage start adds a ticket and ignores the status API
			// flag.
			if(_swapData.SceneInitType == (int)csGacha.InitType.MissionPage) {
				//チケットの増加
				gachaMain.OnAddTicket();
			}
			else if(_swapData.isNeedCallStatusApi){
				gachaMain.setNeedCallSatusApi();
			}
		}
	}	

}
