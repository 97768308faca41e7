/*
 * Shows a debug list of every texture and animation loaded for a story, and acts as the lookup
 * store that detail views draw from. CreateItems numbers texture entries first and animation
 * entries after them. Tapping an entry opens a csStoryResourceDetail for the scenes that use that
 * key. A jump request from that view is passed on through evSuperJumpToIdx before this list
 * closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class csStoryResourceList : csFullSCComponentBase
{
    public delegate void SuperJumpToIdx(int idx);
    [SerializeField]
    private UIGrid _grid;

    private Dictionary<string, SsAnimation> _dictAnimDatas;
    private Dictionary<string, Texture> _dictTexDatas;
    private csStory.RowData _rowData;

    public void CreateItems(Dictionary<string, SsAnimation> dictAnimDatas, Dictionary<string, Texture> dictTexDatas, csStory.RowData rowData)
    {
        // Numbering runs across both dictionaries; for example, 3 textures and 2 animations are
        // numbered 1 to 3 and then 4 to 5.
        int no = 1;

        _dictAnimDatas = dictAnimDatas;
        _dictTexDatas = dictTexDatas;

        foreach (string key in dictTexDatas.Keys)
        {
            csStoryResourceListItem.ResourceListItemData data = new csStoryResourceListItem.ResourceListItemData();
            data.Init(no++, key, dictTexDatas[key]);
            AddItem(data);
        }
        foreach (string key in dictAnimDatas.Keys)
        {
            csStoryResourceListItem.ResourceListItemData data = new csStoryResourceListItem.ResourceListItemData();
            data.Init(no++, key, dictAnimDatas[key]);
            AddItem(data);
        }

        // The row data is needed later, when a tapped key is resolved into its scenes.
        _rowData = rowData;
    }

    private void AddItem(csStoryResourceListItem.ResourceListItemData data)
    {
        string key = "Prefabs/Story/StoryResourceListItem";
        GameObject obj = csAssistFunc.LoadResObj(base.gameObject, key);

        _grid.AddChild(obj.transform, false);

        csStoryResourceListItem item = obj.GetComponent<csStoryResourceListItem>();
        item.evTouchItem += evTouchResourceItem;
        item.Init(data);
    }

    private void evTouchResourceItem(csStoryResourceListItem.ResourceListItemData data)
    {
        // Scenes are fetched by the tapped key, then handed to a newly created detail view
        // together with this list as its texture and animation source.
        List<SceneData> sceneList = _rowData.GetPrivySceneDatas(data.Key);
        csStoryResourceDetail sc = getComponentFromPrefab("Prefabs/Story/StoryResourceDetail", GameObject.FindGameObjectWithTag("MainRoot"), 600) as csStoryResourceDetail;
        sc.CreateItems(data.Key, sceneList, this);
    }

    public void OnClose()
    {
        OnBack();
    }

    public Texture getTexDatas(string key)
    {
        string searchKey = key;
        Texture tex;
        // Returns null when nothing has been loaded yet or the key is absent, so callers must
        // handle a missing texture.
        if (null != _dictTexDatas && _dictTexDatas.TryGetValue(searchKey, out tex))
        {
            return tex;
        }
        return null;
    }

    public SsAnimation getAnimDatas(string key)
    {
        string searchKey = key;

        SsAnimation ani;
        // Uses the same null behaviour as getTexDatas: no dictionary or an unknown key gives null,
        // which the detail view checks before playing.
        if (null != _dictAnimDatas && _dictAnimDatas.TryGetValue(searchKey, out ani))
        {
            return ani;
        }
        return null;
    }

    public void JumpToIdx(int idx)
    {
        // The jump is announced before this list closes itself.
        if (evSuperJumpToIdx != null)
        {
            evSuperJumpToIdx(idx);
        }
        OnClose();
    }
    public event SuperJumpToIdx evSuperJumpToIdx;
}
