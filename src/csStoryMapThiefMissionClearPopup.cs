using UnityEngine;

/// <summary>
/// Full-screen clear animation that runs a callback and closes when the animation event fires.
/// </summary>
public class csStoryMapThiefMissionClearPopup : csPopupComponentBase {

    [SerializeField]
    private Animation _ani;

    public delegate void FinishedAnimation();
    private FinishedAnimation _evFinished;



    public static void ShowClearAnimation(FinishedAnimation ev)
    {
        csStoryMapThiefMissionClearPopup obj = csAssistFunc.LoadTargetProjectPrefab<csStoryMapThiefMissionClearPopup>(C.MAINROOT(), "StoryMap", "MissionClearPopup");

        // 파라미터 세팅
        if(obj != null) {
            // Only the callback set-up is skipped when loading fails; the depth code below still
            // uses obj.
            obj._evFinished = ev;
        }

        // 뎁스를 높게 해주기 위해서는 UIPanel을 추가해줘야 한다.
        int depth = csPopup.getForegroundDepth();
        UIPanel panel = obj.GetComponent<UIPanel>();
        // One above the top popup, so it draws over the popups already shown.
        panel.depth = depth + 1;
    }



    /// <summary>
    /// 컴포넌트 대비해서 Awake가 작동하지 않음....
    /// 불편합니다. ㅠㅠ
    /// </summary>
    protected override void Awake()
    {
        // Left empty on purpose so the base Awake does not run.
        ;
    }

    protected override void Start()
    {
        _ani.Play();
    }

    /// <summary>
    /// Called by an animation event at the end of the clip; the callback runs before close.
    /// </summary>
    public void evAniFinishedAnimation()
    {
        // 파일 끝나면 이벤트로 체크하도록 한다.
        if(_evFinished != null)
        {
            _evFinished();
        }

        close();
    }
}
