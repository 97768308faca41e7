/*
 * Builds the story map scene on Awake. The init type in the shared swap data is first narrowed by
 * the current project. A switch then loads that project's page prefab and gives it the matching
 * swap data subtype, or a default setup when there is none. getPageComponent uses the init type's
 * name as the prefab key, so several types share one prefab by passing the same key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class csStoryMap : csSceneBase {
	public const string kSTORYMAP = "StoryMap";

	public enum InitType {
		None = 0,
		MoneyStoryMapPage,
		MoneyStoryMapPageStage,
		MoneyStoryMapPageScene,
		MoneyStoryMapPageOneScreen,

		DetectStoryMapPage,

		Detect2StoryMapPage,
		Detect2FileDetailPage,
		Detect2ReinvestigatePage,
		Detect2LastDoubtPage,
		Detect2TutorialFailLiar,

		SumatoriStoryMapPage,
		SumatoriLastDoubtPage,
		SumatoriTutorialFailLiar,
		SumatoriAsList,

		ThiefStoryMapPage,
		ThiefStoryMapSidePage,
		ThiefViaCoverFlowMapPage,
		AnotherStoryListPage,
	}

	protected override void Awake() {
		base.Awake();

		// The int stored in the generic swap data is cast directly; the project checks below
		// decide which value is kept.
		InitType _type = (InitType)GM.SwapData.SceneInitType;

		if(C.kPROJECT == C.PROJECT.THIEF) {
			// Thief keeps its three map types and the another-story list; anything else, None
			// included, becomes the main map page.
			if(_type != InitType.ThiefStoryMapPage
			   && _type != InitType.ThiefStoryMapSidePage
			   && _type != InitType.ThiefViaCoverFlowMapPage
			   && _type != InitType.AnotherStoryListPage
			) {
				_type = InitType.ThiefStoryMapPage;
			}
		} else if(C.kPROJECT == C.PROJECT.MONEY) {
			if(_type != InitType.MoneyStoryMapPage
			   && _type != InitType.MoneyStoryMapPageStage
			   && _type != InitType.MoneyStoryMapPageScene
			   && _type != InitType.MoneyStoryMapPageOneScreen
			) {
				_type = InitType.MoneyStoryMapPage;
			}
			_type = InitType.MoneyStoryMapPageOneScreen;
		} else if(C.kPROJECT == C.PROJECT.DETECT) {
			// Detect has a single map page, so every incoming type becomes it.
			if(_type != InitType.DetectStoryMapPage) {
				_type = InitType.DetectStoryMapPage;
			}
		} else if(C.kPROJECT == C.PROJECT.DETECT2) {
			// Detect2 keeps only the map and file detail types; e.g. Detect2LastDoubtPage becomes
			// Detect2StoryMapPage.
			if(_type != InitType.Detect2StoryMapPage
			   && _type != InitType.Detect2FileDetailPage
			  ) {
				_type = InitType.Detect2StoryMapPage;
			}
		} else if(C.kPROJECT == C.PROJECT.SUMATORI) {
			_type = InitType.SumatoriStoryMapPage;
		}

		switch(_type) {
		case InitType.None:
		case InitType.MoneyStoryMapPage:
		case InitType.MoneyStoryMapPageStage:
		case InitType.MoneyStoryMapPageScene: {
				csStoryMapMoneySwapData swapData = GM.CheckSwapData<csStoryMapMoneySwapData>();
				
				csStoryMapMoneyMapPage storyMapMoneyMapPage = getPageComponent<csStoryMapMoneyMapPage>(InitType.MoneyStoryMapPage);
				
				// With swap data, its own SceneInitType and JumpSceneId are forwarded; without it,
				// the page is set up with 1.
				if(swapData != null) {
					storyMapMoneyMapPage.setData(swapData.SceneInitType, swapData.JumpSceneId);
					// The star fade-in plays only when arriving from the top page.
					if(swapData.PrevScene == csGameManager.SceneState.TOPPAGE) {
						csMoveSceneAnimation.FadeInStar(null);
					}
				}
				else {
					storyMapMoneyMapPage.setData(1);
				}
			}
			break;
		case InitType.MoneyStoryMapPageOneScreen: {
				csStoryMapMoneySwapData swapData = GM.CheckSwapData<csStoryMapMoneySwapData>();
				
				csStoryMapMoneyMapPageOneScreen storyMapMoneyMapPage = getPageComponent<csStoryMapMoneyMapPageOneScreen>(InitType.MoneyStoryMapPageOneScreen);
				
				if(swapData != null) {
					storyMapMoneyMapPage.setData(swapData.JumpSceneId);
				}
				else {
					storyMapMoneyMapPage.setData();
				}
			}
			break;
		case InitType.DetectStoryMapPage: {
			csStoryMapDetectSwapData swapData = GM.CheckSwapData<csStoryMapDetectSwapData>();
			
			csStoryMapDetectMapPage storyMapDetectMapPage = getPageComponent<csStoryMapDetectMapPage>(InitType.DetectStoryMapPage);
			
			if(swapData != null) {
					storyMapDetectMapPage.setData(swapData.JumpSceneId);
			}
			else {
					storyMapDetectMapPage.setData();
			}

			// Detect fades in by alpha once the page is set up, with or without swap data.
			csMoveSceneAnimation.FadeInAlpha(null);
			}
			break;
		case InitType.Detect2StoryMapPage:
		case InitType.Detect2FileDetailPage:
		case InitType.Detect2ReinvestigatePage:
		case InitType.Detect2LastDoubtPage: {
			csStoryMapDetectSwapData swapData = GM.CheckSwapData<csStoryMapDetectSwapData>();

			// All four Detect2 types load the Detect2StoryMapPage prefab and hand it the whole
			// swap data rather than single fields.
			csStoryMapDetect2MapPage storyMapDetectMapPage = getPageComponent<csStoryMapDetect2MapPage>(InitType.Detect2StoryMapPage);
			// The widget starts fully transparent; this method starts no fade for Detect2.
			storyMapDetectMapPage.GetComponent<UIWidget> ().alpha = 0;
			if(swapData != null) {
					storyMapDetectMapPage.setData(swapData);
			}else {
					storyMapDetectMapPage.setData();
			}

			}
			break;
		case InitType.SumatoriStoryMapPage:
		case InitType.SumatoriLastDoubtPage:
		case InitType.SumatoriAsList: {
			csStoryMapSumatoriSwapData swapData = GM.CheckSwapData<csStoryMapSumatoriSwapData>();
			
			csSumatoriMapPage storyMapDetectMapPage = getPageComponent<csSumatoriMapPage>(InitType.SumatoriStoryMapPage);
			// Same setup as Detect2: one shared prefab, zero alpha, whole swap data.
			storyMapDetectMapPage.GetComponent<UIWidget> ().alpha = 0;
			if(swapData != null) {
				storyMapDetectMapPage.setData(swapData);
			}else {
				storyMapDetectMapPage.setData();
			}
			
			}
			break;
		case InitType.ThiefStoryMapPage:
		case InitType.ThiefStoryMapSidePage:
		case InitType.ThiefViaCoverFlowMapPage: {
			// The three Thief map types open the cover-flow prefab in its main view without
			// reading swap data.
			csStoryMapThiefViaCoverFlowPage storyMapThiefMapPage = getPageComponent<csStoryMapThiefViaCoverFlowPage>(InitType.ThiefViaCoverFlowMapPage);
			storyMapThiefMapPage.setMainView();
		}
			break;
		case InitType.AnotherStoryListPage: {
			csStoryMapThiefSwapData swapData = GM.CheckSwapData<csStoryMapThiefSwapData>();
			csStoryMapThiefViaCoverFlowPage storyMapThiefMapPage = getPageComponent<csStoryMapThiefViaCoverFlowPage>(InitType.ThiefViaCoverFlowMapPage);
			// The another-story list opens the same prefab in its side view, focused on the Thief
			// swap data's stage id.
			storyMapThiefMapPage.setSideView(swapData.FocusSideStageId);
		}
			break;
		};
	}

	private T getPageComponent<T>(InitType type) where T : Component {
		// E.g. InitType.Detect2StoryMapPage loads prefab Detect2StoryMapPage from StoryMap under
		// C.MAINROOT(), returning its T component.
		T _comp = csAssistFunc.LoadTargetProjectPrefab<T>(C.MAINROOT(), kSTORYMAP, type.ToString());
		return _comp;
	}
}
