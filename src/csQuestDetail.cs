/*
 * Shows one quest's detail screen. The static factory loads the prefab and stores the quest info,
 * and Start then fills in the title, background texture, item list and the four work buttons. A
 * work button looks up the work with that level, asks for confirmation with its time and point
 * cost, and sends a start request. When the server answers, a notice is shown and the screen fades
 * out, raises OnQuest and destroys itself. Back fades out in the same way, but raises OnClose
 * instead.
 */
using UnityEngine;

public class csQuestDetail : csFullSCComponentBase
{
    [SerializeField]
    private UITexture _textureBG;

    [SerializeField]
    private UILabel _labelTitle;

    [SerializeField]
    private UILabel _labelItems;

    [SerializeField]
    private UIButton _buttonWorkLevel1;

    [SerializeField]
    private UIButton _buttonWorkLevel2;

    [SerializeField]
    private UIButton _buttonWorkLevel3;

    [SerializeField]
    private UIButton _buttonWorkLevel4;

    private csQuestInfo questInfo;

    public System.Action OnClose = null;
    public System.Action OnQuest = null;

    public static csQuestDetail createInstanceFromPrefab( csQuestInfo questInfo )
    {
        csQuestDetail prefab = csAssistFunc.LoadTargetProjectPrefab<csQuestDetail>( C.MAINROOT(),
            "Quest",
            "QuestDetail"
        );

        // Start reads questInfo, so it must be assigned here right after loading; if it is null,
        // Start throws on its first access.
        prefab.questInfo = questInfo;
        return prefab;
    }

    private void Start()
    {
        _labelTitle.text = questInfo.questTitle;
        string path = ResourcesLoadFromLocal.pathForDocumentsFile( "BG/" + questInfo.questBg + ".zmg" );
        _textureBG.mainTexture = ResourcesLoadFromLocal.loadTextureFromZmgFile( path, TextureFormat.RGBA32 );

        // Each name is followed by the separator, so items A and B give "A \ B \ " with a trailing
        // separator. An empty list leaves the label empty.
        string items = string.Empty;
        foreach ( csQuestItemInfo itemInfo in questInfo.itemList )
        {
            items += itemInfo.itemName + " \\ ";
        }
        _labelItems.text = items;

        // Buttons are labelled by list index 0 to 3, while OnWork looks works up by workLevel, so
        // the two only match if the list is ordered by level. Fewer than four works makes indexing
        // throw.
        _buttonWorkLevel1.GetComponentInChildren<UILabel>().text = questInfo.works[0].name;
        _buttonWorkLevel2.GetComponentInChildren<UILabel>().text = questInfo.works[1].name;
        _buttonWorkLevel3.GetComponentInChildren<UILabel>().text = questInfo.works[2].name;
        _buttonWorkLevel4.GetComponentInChildren<UILabel>().text = questInfo.works[3].name;
    }

    public void OnBack()
    {
        // Inside the fade callback, the animation is removed and OnClose is raised before this
        // object is destroyed.
        csMoveSceneAnimation.FadeOutAlpha( delegate( csMoveSceneAnimation anim )
        {
            anim.Remove();
            if ( null != this.OnClose )
            {
                this.OnClose();
            }
            Destroy( this.gameObject );
        } );
    }
    
    public void OnWorkLevel1()
    {
        OnWork( 1 );
    }

    public void OnWorkLevel2()
    {
        OnWork( 2 );
    }

    public void OnWorkLevel3()
    {
        OnWork( 3 );
    }

    public void OnWorkLevel4()
    {
        OnWork( 4 );
    }

    public void OnWork( int workLevel )
    {
        // If no work has this level, the method returns without showing a popup.
        csQuestInfo.Work workInfo = questInfo.works.Find( delegate(csQuestInfo.Work x) {
            return x.workLevel == workLevel;
        } );
        if ( null == workInfo )
        {
            return;
        }
        string title = "「" + workInfo.name + "」";
        string message = "（必要時間" + workInfo.hours() + "時間" + workInfo.minutes() + "分" + workInfo.seconds() + "秒)\n";
        message += "を実行しますか？";
        // Point lines are added only when the work consumes points; the current balance is read
        // from the game status.
        if ( 0 < workInfo.consumedAsPoint )
        {
            message += "\n\n";
            //!< 必要あストーンの表記
            message += "必要ポイント : " + workInfo.consumedAsPoint + "\n";
            message += "所持ポイント : " + C.GM().GameInfo.StatusInfo.AsPoint;
        }
        // Only the YES callback is given, and it starts the quest; the other choice does nothing.
        csPopup.showFitPopupYESNO( string.Empty, title, message, delegate(string key) {
            if ( null != workInfo )
            {
                SendStartQuest( workInfo );
            }
        }, null );
    }
    
    public void SendStartQuest( csQuestInfo.Work work )
    {
        csNetQuestStartRequest request = csNetRequest<JSONObject, csNetQuestStartRequest>.GetRequest( this.gameObject );
        request.AddParam( "quest_id", questInfo.questId );
        request.AddParam( "work_level", work.workLevel.ToString() );
        // The server response is handled by OnStartQuest.
        request.OnResult = this.OnStartQuest;
        request.Send();
    }

    public void OnStartQuest( JSONObject jso )
    {
        string title = "";
        string message = "コリンが調査に出発しました！\n";
        message += "時間になったら覗いていましょう。";
        // After OK, the screen uses the same teardown as OnBack, but raises OnQuest instead of
        // OnClose.
        csPopup.showFitPopupOK( string.Empty, title, message, delegate( string key ) {
            csMoveSceneAnimation.FadeOutAlpha( delegate( csMoveSceneAnimation anim ) {
                anim.Remove();
                if ( null != this.OnQuest )
                {
                    this.OnQuest();
                }
                Destroy( this.gameObject );
            } );
        } );
    }
}
