/*
 * Lists scene data entries in a grid and relays which one the player picks. showPopup creates the
 * popup under the object tagged MainRoot and stores the list through Init. The base Start runs
 * afterwards, builds the entries and subscribes OnDobon to each entry's event, so a pick travels
 * from the entry through OnDobon to evSelectedDobonSceneData. OnDestroy drops all subscribers.
 */
using UnityEngine;
using System.Collections.Generic;

public class csStoryMapMoneyDobonListPopup : csPopupComponentBase
{
    /// <summary>
    /// Caps how many entries are built: a list of 8 yields items for indexes 0 to 5 only.
    /// </summary>
    public static int kDOBON_MAX = 6;

    [SerializeField]
    private UIGrid _grid = null;

    /// <summary>生成したどん情報</summary>
    private List<MoneySceneData> _listDobonSceneList = null;

    /// <summary>どん情報のコールバック</summary>
    public delegate void SelectedDobonSceneData(MoneySceneData sceneData);
    public event SelectedDobonSceneData evSelectedDobonSceneData;


    public static csStoryMapMoneyDobonListPopup showPopup(List<MoneySceneData> listDobonSceneList)
    {
        GameObject obj = getPopup();
        if (obj != null)
        {
            csStoryMapMoneyDobonListPopup popup = obj.GetComponent<csStoryMapMoneyDobonListPopup>();
            // Init only stores the list; the entries are built later in Start.
            popup.Init(listDobonSceneList);
        }

        return obj.GetComponent<csStoryMapMoneyDobonListPopup>();
    }

    private static GameObject getPopup()
    {
        var Root = GameObject.FindWithTag("MainRoot");
        var Prefab = C.STR_PATH_PREFABS_PROJECT + "/StoryMap/StoryMapMoneyDobonListPopup";
        return createInstance(Root, Prefab, -300f);
    }

    private void OnDestroy()
    {
        evSelectedDobonSceneData = null;
    }

    protected override void Start()
    {
        base.Start();

        // Relies on Init having stored a list before Start runs.
        for (var i = 0; i < _listDobonSceneList.Count && i < kDOBON_MAX; i++)
        {
            MoneySceneData data = _listDobonSceneList[i];
            csStoryMapMoneyDobonListItem item = csStoryMapMoneyDobonListItem.GetItem(_grid.gameObject, data);
            if (item != null)
            {
                // Index 3 gives the name StoryMapMoneyDobonListItem0003; the zero padding keeps
                // the names in index order.
                item.name = "StoryMapMoneyDobonListItem" + i.ToString("0000");
                item.evSelectedDobonListItem += OnDobon;
            }
        }

        // Called once after all entries are added, so the grid lays out the full set.
        _grid.Reposition();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="listDobonSceneList"></param>
    private void Init(List<MoneySceneData> listDobonSceneList)
    {
        _listDobonSceneList = listDobonSceneList;
    }

    /// <summary>
    /// どん情報を選択したときのコールバック
    /// </summary>
    /// <param name="sceneData"></param>
    public void OnDobon(MoneySceneData sceneData)
    {
        if (evSelectedDobonSceneData != null)
        {
            evSelectedDobonSceneData(sceneData);
        }
    }
}
