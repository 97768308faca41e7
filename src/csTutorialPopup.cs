/*
 * Shows the "Tutorial" popup prefab under the main root with a scale-in animation, one layer above
 * the current foreground; closing runs OnClose before OnBack.
 */
using System;
using UnityEngine;

public class csTutorialPopup : csPopupComponentBase
{
    public Action OnClose;

    public static csTutorialPopup Show(string content)
    {
        csTutorialPopup prefab = csAssistFunc.LoadTargetProjectPrefab<csTutorialPopup>(C.MAINROOT(), "Tutorial", content);
        prefab.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        csAssistFunc.ScaleAnimationShow(prefab.gameObject);
        // UIパネルのdepth変更
        int depth = csAssistFunc.getForegroundDepth();
        // The pre-increment puts the panel one above the foreground depth; for example, 5 becomes
        // 6.
        prefab.GetComponent<UIPanel>().depth = ++depth;
        return prefab;
    }

    public void OnButtonClose()
    {
        if (OnClose != null)
        {
            OnClose();
        }
        OnBack();
    }
}
