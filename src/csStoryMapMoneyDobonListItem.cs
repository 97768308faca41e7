/*
 * Shows one MoneySceneData as a list entry and reports clicks on it. GetItem instantiates the
 * prefab under a parent and stores the data through Init. Unity runs Start later, and Start reads
 * that stored data to set the label text and the button art, so Init must come before Start.
 * OnDobon passes the stored data to whoever subscribed to evSelectedDobonListItem.
 */
using UnityEngine;

public class csStoryMapMoneyDobonListItem : MonoBehaviour
{
    /// <summary>どん情報が解放されているSpriteName</summary>
    private const string kSPRITENAME_DOBON_ENABLE = "btn_dbn";

    /// <summary>どん情報がロックされているSpriteName</summary>
    private const string kSPRITENAME_DOBON_DISABLE = "btn_dbn_gray";

    [SerializeField]
    private UIButton _buttonDobon = null;

    [SerializeField]
    private UISprite _spriteDobon = null;

    [SerializeField]
    private UILabel _labelTitle = null;

    /// <summary>表示してるどんシーンデータ</summary>
    private MoneySceneData _currentData = null;

    /// <summary>どん情報アイテムを選択したときのコールバック</summary>
    public delegate void SelectedDobonListItem(MoneySceneData sceneData);
    public event SelectedDobonListItem evSelectedDobonListItem;


    public MoneySceneData CurrentData { get { return _currentData; } }


    /// <summary>
    /// インスタンス化
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="sceneData"></param>
    /// <returns></returns>
    public static csStoryMapMoneyDobonListItem GetItem(GameObject parent, MoneySceneData sceneData)
    {
        string projectNath = C.STR_PATH_PREFABS_PROJECT + "/StoryMap/StoryMapMoneyDobonListItem";
        GameObject obj = csAssistFunc.LoadResObj(parent, projectNath);
        csStoryMapMoneyDobonListItem item = obj.GetComponent<csStoryMapMoneyDobonListItem>();
        // If the loaded prefab has no csStoryMapMoneyDobonListItem component, null is returned
        // without Init, so callers must check for it.
        if (item != null)
        {
            item.Init(sceneData);
        }

        return item;
    }

    void Start()
    {
        // Only ClearStatus.Clear counts as opened. Any other status shows the SM000006 and
        // SM000007 strings instead of the title and subtitle, and switches both sprites to the
        // gray name.
        bool isDobonOpened = _currentData.Status == ClearStatus.Clear;

        string title = isDobonOpened ? _currentData.Title : csGameManager.GetString("SM000006");
        string subTitle = isDobonOpened ? _currentData.SubTitle : csGameManager.GetString("SM000007");

        _labelTitle.text = title + "\n" + subTitle;

        _buttonDobon.enabled = isDobonOpened;
        // The button's normal sprite and the separate sprite get the same name, so both always
        // show the same state.
        _buttonDobon.normalSprite = isDobonOpened ? kSPRITENAME_DOBON_ENABLE : kSPRITENAME_DOBON_DISABLE;
        _spriteDobon.spriteName = isDobonOpened ? kSPRITENAME_DOBON_ENABLE : kSPRITENAME_DOBON_DISABLE;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="sceneData"></param>
    public void Init(MoneySceneData sceneData)
    {
        _currentData = sceneData;
    }

    /// <summary>
    /// どん情報を押したときのイベント
    /// </summary>
    public void OnDobon()
    {
        // With no subscribers the event is null, hence the check.
        if (evSelectedDobonListItem != null)
        {
            evSelectedDobonListItem(_currentData);
        }
    }
}
