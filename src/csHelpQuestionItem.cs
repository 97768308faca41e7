/*
 * Represents one question row on the help screen, created from a prefab by GetItem. The row keeps
 * its list index and reports that index through evSelectedItem when OnSelectItem is called. Init
 * fills the label right after loading, and Start sets it again from the stored title.
 */
using UnityEngine;

public class csHelpQuestionItem : csThiefListItemBase
{
    [SerializeField]
    private UILabel	 _titleLabel;

    public delegate void SelectedItem(int index);
    public event SelectedItem evSelectedItem;

    /// <summary>
    /// Stays -1 until Init runs, so a row that was never initialized reports -1.
    /// </summary>
    private int _index = -1;
    private string _title = string.Empty;

    public static csHelpQuestionItem GetItem(GameObject parent, int index, string title)
    {
		string path = C.STR_PATH_PREFABS_PROJECT+"/Help/HelpQuestionItem";
        // The row is loaded under parent and initialized before it is returned, so the caller can
        // subscribe to it right away.
        GameObject obj = csAssistFunc.LoadResObj(parent, path);

        csHelpQuestionItem item = obj.GetComponent<csHelpQuestionItem>();

        item.Init(index, title);

        return item;
    }

    void Start()
    {
        _titleLabel.text = _title;        
    }

    void OnDestroy()
    {
        // Dropping all handlers here keeps the destroyed row from holding references to its
        // subscribers.
        evSelectedItem = null;
    }

    void Init(int index, string title)
    {
        _index = index;
        _title = title;
        _titleLabel.text = title;        
    }

    public void OnSelectItem()
    {
        if (evSelectedItem != null) evSelectedItem(_index);
    }
}
