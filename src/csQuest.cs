/*
 * On Awake, looks for the object tagged GameManager. If none exists it calls
 * csGameManager.MoveToGameManagerCreateScene; otherwise it loads the current project's QuestGroup
 * prefab from Resources and adds it as a child of the main root.
 */
using UnityEngine;

public class csQuest : MonoBehaviour
{
    public static string STR_PATH_PREFABS_QUESTGROUP
    {
        get
        {
            // Each of the five projects has its own path under
            // Project/<name>/Prefabs/Quest/QuestGroup; any other project value gives an empty
            // string.
            return (C.kPROJECT == C.PROJECT.THIEF) ? ("Project/Thief/Prefabs/Quest/QuestGroup") :
                   (C.kPROJECT == C.PROJECT.MONEY) ? ("Project/Money/Prefabs/Quest/QuestGroup") :
                   (C.kPROJECT == C.PROJECT.DETECT) ? ("Project/Detect/Prefabs/Quest/QuestGroup") :
                   (C.kPROJECT == C.PROJECT.DETECT2) ? ("Project/Detect2/Prefabs/Quest/QuestGroup") :
                   (C.kPROJECT == C.PROJECT.SUMATORI) ?("Project/Sumatori/Prefabs/Quest/QuestGroup"):string.Empty;
        }
    }

    private void Awake()
    {
        GameObject _game_manager = GameObject.FindGameObjectWithTag("GameManager");

        if (_game_manager == null)
        {
            // GameManagerが見つかりません.
            csGameManager.MoveToGameManagerCreateScene();
        }
        else
        {
            var _questGroup = Resources.Load(STR_PATH_PREFABS_QUESTGROUP) as GameObject;
            NGUITools.AddChild(C.MAINROOT(), _questGroup);
        }
    }
}
