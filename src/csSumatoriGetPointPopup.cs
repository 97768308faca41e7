/*
 * Shows the reward given for an opinion, using the reward image and count from the OpinionData
 * passed to Show; closing runs the cancel callback stored in te.
 */
using System;
using UnityEngine;

public class csSumatoriGetPointPopup : csPopupComponentBase
{
    #region Serialize
    [SerializeField]
    private UITexture rewardTexture;
    [SerializeField]
    private UILabel messageLabel;
    #endregion
    csSumatoriOpinionOfEveryonePopup.OpinionData opinionData;

    private readonly string TICKET_PRODUCT_SPRITE = "koe_img_itemdummy";
    private readonly string POINT_PRODUCT_SPRITE = "koe_img_itemdummy";

    protected override void Start()
    {
        base.Start();

        // Start reads opinionData, so Show must have set it; a missing texture leaves the prefab's
        // texture and size unchanged.
        string url = "THUMB/" + opinionData.reward_img;
        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(url);
        if (tex != null)
        {
            rewardTexture.mainTexture = tex;
            rewardTexture.MakePixelPerfect();
        }

        // The message is the reward count placed between two localized strings, ST000028 and
        // ST000029.
        messageLabel.text = csGameManager.GetString("ST000028")+ opinionData.reward_item_cnt + csGameManager.GetString("ST000029");
    }

    public void OnPressedCancelButton()
    {

        if (this.te != null)
        {
            this.te();
        }
        this.OnBack();
    }


    public static csSumatoriGetPointPopup Show(csSumatoriOpinionOfEveryonePopup.OpinionData opinionData, Action CancelCallback)
    {
        const string resPath = "Popup";
        const string resName = "SumatoriGetPointPopup";
        var comp = csAssistFunc.LoadTargetProjectPrefab<csSumatoriGetPointPopup>(C.MAINROOT(), resPath, resName);
        comp.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        comp.opinionData = opinionData;
        comp.te = CancelCallback;
        int depth = csAssistFunc.getForegroundDepth();
        comp.GetComponent<UIPanel>().depth = ++depth;
        return comp;
    }
}
