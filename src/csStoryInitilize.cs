/*
 * On Awake, goes to the game manager creation scene if no object is tagged GameManager; otherwise
 * adds the story contents prefab under the main root.
 */
using UnityEngine;

public class csStoryInitilize : MonoBehaviour {

    public csStoryInitilize() { }

    private void Awake()
    {
        GameObject obj = GameObject.FindGameObjectWithTag("GameManager");
        if (obj == null)
        {
            csGameManager.MoveToGameManagerCreateScene();
        }
        else
        {
            GameObject obj_ui_contents = Resources.Load(C.STR_PATH_PREFABS_STORY_CONTENTS) as GameObject;

            NGUITools.AddChild(C.MAINROOT(), obj_ui_contents);
        }

    }

}
