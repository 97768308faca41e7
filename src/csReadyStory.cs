/*
 * After the base Awake, loads a project-specific ReadyStory page prefab under the main root and
 * initialises it, either from the current csReadyStorySwapData or from the current story's stage
 * title.
 */
using UnityEngine;

public class csReadyStory : csSceneBase
{
    public enum InitType
    {
        None = 0x00,      // Prefabのみ
        MoneySelectRetry, // メインストーリーセレクトリトライPrefab
        ThiefPartTitle,   // 短編タイトル画面Prefab
    }

    private const string kREADYSTORY_FOLDERNAME = "ReadyStory";

    protected override void Awake()
    {
        base.Awake();
        if (C.kPROJECT == C.PROJECT.MONEY)
        {
            // MONEY chooses the prefab by SceneInitType: 1, MoneySelectRetry, loads
            // ReadyStorySelectRetry, and any other value loads ReadyStoryPage. Both pages are
            // initialised with the csReadyStorySwapData.
            if (GM.SwapData.SceneInitType == (int)InitType.MoneySelectRetry)
            {
                csReadyStoryMoneyPage _page = csAssistFunc.LoadTargetProjectPrefab<csReadyStoryMoneyPage>(C.MAINROOT(), kREADYSTORY_FOLDERNAME, "ReadyStorySelectRetry");
                _page.Init(GM.CheckSwapData<csReadyStorySwapData>());
            }
            else
            {
                csReadyStoryMoneyPage _page = csAssistFunc.LoadTargetProjectPrefab<csReadyStoryMoneyPage>(C.MAINROOT(), kREADYSTORY_FOLDERNAME, "ReadyStoryPage");
                _page.Init(GM.CheckSwapData<csReadyStorySwapData>());
            }
        }
        else if (C.kPROJECT == C.PROJECT.THIEF)
        {
            csReadyStorySwapData _data = GM.CheckSwapData<csReadyStorySwapData>();

            // THIEF creates a page only when csReadyStorySwapData is present and passes it that
            // data's ThiefData; otherwise no page is created.
            if (_data != null)
            {
                csReadyStoryThiefPage _page = csAssistFunc.LoadTargetProjectPrefab<csReadyStoryThiefPage>(C.MAINROOT(), kREADYSTORY_FOLDERNAME, "ReadyStoryPage");
                _page.init(_data.ThiefData);
            }
        }
        else if (C.kPROJECT == C.PROJECT.DETECT)
        {
            // DETECT and every remaining project take the same path: an empty first argument and
            // GM.GameInfo.CurrentStoryInfo.StageTitle.
            csReadyStoryPage _page = csAssistFunc.LoadTargetProjectPrefab<csReadyStoryPage>(C.MAINROOT(), kREADYSTORY_FOLDERNAME, "ReadyStoryPage");
            _page.Init(string.Empty, GM.GameInfo.CurrentStoryInfo.StageTitle);
        }
        else
        {
            csReadyStoryPage _page = csAssistFunc.LoadTargetProjectPrefab<csReadyStoryPage>(C.MAINROOT(), kREADYSTORY_FOLDERNAME, "ReadyStoryPage");
            _page.Init(string.Empty, GM.GameInfo.CurrentStoryInfo.StageTitle);
        }

    }
}
