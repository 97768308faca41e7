/*
 * Confirmation popup with two buttons. Show loads it at 1% scale, stores the confirm action in
 * OnComplete and the cancel action in the base class field te, and puts its panel one above the
 * foreground depth. Either button runs its action, if one is set, and then closes the popup with
 * OnBack.
 */
using UnityEngine;

//  「解決編でストーリーモード開始後の確認ポップアップ」
public class csSumatoriHowToStartStoryPopup : csPopupComponentBase
{
    [SerializeField, Header("Label")]
    public UILabel MessageLabel;

    public System.Action OnComplete;


    //  NO を押した
    public void OnPressedCancelButton()
    {
        // te is the base class's cancel callback, assigned in Show.
        if (te != null)
        {
            te();
        }
        // The action runs before OnBack, so it executes while the popup still exists.
        OnBack();
    }


    //  OK を押した
    public void OnPressedConfirmButton()
    {
        if (OnComplete != null)
        {
            OnComplete();
        }
        OnBack();
    }

    #region static Show
    public static csSumatoriHowToStartStoryPopup Show(System.Action confirmCallback = null, System.Action CancelCallback = null)
    {
        csSumatoriHowToStartStoryPopup page = csAssistFunc.LoadTargetProjectPrefab<csSumatoriHowToStartStoryPopup>(C.MAINROOT(), "StoryMap", "HowToStartStoryPopup");
        page.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        page.OnComplete = confirmCallback;
        page.te = CancelCallback;
        int depth = csAssistFunc.getForegroundDepth();
        page.GetComponent<UIPanel>().depth = ++depth;

        return page;
    }
    #endregion
}
