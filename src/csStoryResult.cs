/*
 * Shows the story result scene as a stack of result views. On Start, the listed projects load the
 * view for the swap data's result type; any other project initializes the scene's own page
 * instead. Each view is initialized with the same swap data and kept in a list, so later calls can
 * stack, replace or remove views.
 */
using System.Collections.Generic;
using UnityEngine;

public class csStoryResult : csSceneBase
{

	/// <summary>
	/// Views loaded so far, in load order; ResetViewList and DestroyView are the only places
	/// entries leave it.
	/// </summary>
	private List<csStoryResultBase> _listResultView = new List<csStoryResultBase>();

	/// <summary>
	/// Prefix joined to the result type name to form the view prefab name.
	/// </summary>
	private static string kSTORYRESULT_NAMEJOINT = "StoryResult";

	public enum StoryResultType
	{
		None = 0,
		ThiefSeason,

		KaitouReinvestigation,
		KaitouLiars,
		KaitouSpeeches,
		KaitouFail,
		KaitouPerfect,

		MoneyPage,
		MoneyDobonAdvice,
		MoneyGoodNormalAdvice,
		MoneyAllClear,

		DetectReinvestigation,
		DetectLiars,
		DetectSpeeches,
		DetectFail,
		DetectPerfect,

		SumatoriLiars,
		SumatoriMindLiar,
		SumatoriQuiz,
		SumatoriStoryResult,
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start(){

		base.Start();

		// Each named project takes the same path: the ResultType stored in the swap data picks the
		// first view.
		if(C.kPROJECT == C.PROJECT.THIEF) {
			csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
			LoadViewWithType (swapData.ResultType);

		} else if(C.kPROJECT == C.PROJECT.MONEY) {
			csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
			LoadViewWithType (swapData.ResultType);

		} else if(C.kPROJECT == C.PROJECT.DETECT) {
			csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
			LoadViewWithType (swapData.ResultType);

		}else if(C.kPROJECT == C.PROJECT.DETECT2) {
			csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
			LoadViewWithType (swapData.ResultType);

		}else if(C.kPROJECT == C.PROJECT.SUMATORI) {
			csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
			LoadViewWithType (swapData.ResultType);

		} else {
			// Other projects use the page component already on ObjectPage rather than loading a
			// view.
			csStoryResultPage page = ObjectPage.GetComponent<csStoryResultPage>();
			csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
			page.Init(swapData);
		}
	}

	/// <summary>
	/// ResultTypeに従ったビューをロードしスタック
	/// </summary>
	/// <param name="resultType">結果タイプ</param>
	public GameObject LoadViewWithType(StoryResultType resultType)
	{
		csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
		// E.g. DetectPerfect gives StoryResultDetectPerfect, loaded from PageFolder.
		string viewRoute = kSTORYRESULT_NAMEJOINT + resultType.ToString();
		GameObject resultView = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), PageFolder, viewRoute);
		csStoryResultBase resultBase = resultView.GetComponent<csStoryResultBase>();
		// Every view gets the current swap data, not only the type, before it goes on top of the
		// list.
		resultBase.Init(swapData);
		_listResultView.Add(resultBase);

		return resultView;
	}

	/// <summary>
	/// ResultTypeに従ったビューをロード(スタックしない、以前のビューがあった場合は破壊)
	/// </summary>
	/// <param name="resultType">結果タイプ</param>
	public GameObject LoadViewNoStack(StoryResultType resultType)
	{
		ResetViewList();
		return LoadViewWithType(resultType);
	}

	/// <summary>
	/// レビューリストリセット
	/// </summary>
	public void ResetViewList()
	{
		foreach (csStoryResultBase view in _listResultView)
		{
			// Destruction waits 0.02 seconds while the list is cleared at once, so a following
			// load starts from an empty list.
			Object.Destroy(view.gameObject, 0.02f);
		}
		_listResultView.Clear();
	}

	/// <summary>
	/// レビュー破壊＆リストから削除
	/// </summary>
	/// <param name="view">レビュールート</param>
	public void DestroyView(csStoryResultBase view)
	{
		// Removed from the list at once; if the view is absent, Remove does nothing but the object
		// is still destroyed.
		_listResultView.Remove(view);
		Object.Destroy(view.gameObject, 0.02f);
	}

	public void LoadReminisce()
	{
		csGameInfo gameInfo = C.GM().GameInfo;
		StoryInfo storyinfo = gameInfo.getCurrentStoryInfo<StoryInfo>();
		Debug.Log("な… な… な… な… な… な…？");
	}

	private void moveToStory(bool isUsedHPTicket) 
	{
	    csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, 1, 0, GM.GameInfo.CurrentStoryInfo.SceMasterId);

		if(C.kPROJECT == C.PROJECT.THIEF) {
			swapData.setData(isUsedHPTicket, false);
		}

		GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
	}
	private void moveToShop() 
	{
		GM.MoveScene(csGameManager.SceneState.SHOP, new csSceneSwapData(csGameManager.SceneState.READY_STORY));
	}
}
