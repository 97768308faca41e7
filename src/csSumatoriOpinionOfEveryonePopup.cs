/*
 * Shows everyone's opinions for a stage, with each choice's share as a percentage and ring gauge,
 * and offers voting and SNS sharing. Show sets the stage id, read flag and callbacks, and Start
 * looks up the stage title and requests the opinion data. receiveData fills up to five labels and
 * thumbnails, hides empty choices, writes the rates and sets the vote button's sprite and state.
 * Confirm runs OnComplete and opens the send-opinion popup with the loaded OpinionData. Awake
 * registers the cancel handler with the Android back button and OnDestroy removes it.
 */
using P31RestKit;
using System;
using UI.Popup;
using UnityEngine;

public class csSumatoriOpinionOfEveryonePopup : csPopupComponentBase
{
    public Action OnComplete;

    #region Serialize
    [Header("Prefab")]
    [SerializeField]
    private UILabel opinionLabelPrefab;

    [Header("Vote Button")]
    [SerializeField]
    private UIButton voteButton;
    [SerializeField]
    private UISprite voteButtonSprite;

    [Header("Other Objects")]

    [SerializeField]
    private GameObject[] opinions; // 意見グループ

    [SerializeField]
    private UITexture[] faces; // 意見のサムネイル画像

    [SerializeField]
    private UILabel[] opinionLabels;
    #endregion

    private OpinionData opinionData;
    private OpinionUserData[] opinionUserDatas;

    private String stageId;
    private string stageTitle;
    private bool isRead;

    private readonly string VOTE_BUTTON_ENABLE = "koe_btn_kaitou";
    private readonly string VOTE_BUTTON_DISABLE = "koe_btn_mada";
    private readonly string VOTE_BUTTON_COMPLETED = "koe_btn_zumi";

    [Serializable]
    public class OpinionData
    {
        public string sce_stage_id; // シーンステージID

        public string opinion1; // 意見1
        public string opinion2; // 意見2
        public string opinion3; // 意見3
        public string opinion4; // 意見4
        public string opinion5; // 意見5

        public string opinion1_img; // 意見1画像
        public string opinion2_img; // 意見2画像
        public string opinion3_img; // 意見3画像
        public string opinion4_img; // 意見4画像
        public string opinion5_img; // 意見5画像

        public string reward_item_id; // 報酬商品ID
        public string reward_item_cnt; // 報酬商品数
        public string reward_img; // 報酬画像
    }

    [Serializable]
    public class OpinionUserDataList
    {
        public OpinionUserData[] opinion_User_List; // 意見と割合のリスト

    }

    [Serializable]
    public class OpinionUserData
    {
        /// <summary>
        /// Both values arrive as strings: opinion_select_number is 1-based and rate_list is a
        /// decimal parsed with invariant culture.
        /// </summary>
        public string opinion_select_number;      // 選択肢
        public string rate_list;      // 割合
    }

    protected override void Awake()
    {
        base.Awake();
        (AndroidBackButtonEvent.Instance as AndroidBackButtonEvent).AddCheckBackButtonEvent(this.OnPressedCancelButton);
    }

    protected override void Start()
    {
        // Start relies on Show having set stageId and isRead before it runs.
        SumatoriStageData sssData = GM.StrMgr.SceStage.getSumatoriStageData(stageId);
        if (sssData != null)
        {
            stageTitle = sssData.SubTitle;
        }
        else
        {
            stageTitle = string.Empty;
        }
        
        // An unread story disables the vote button right away, before any reply arrives.
        if (!isRead)
        {
            voteButton.isEnabled = false;
        }

        this.SendGetOpinion(stageId);
    }

    void OnDestroy()
    {
        // Removal is skipped when the back-button instance no longer exists.
        if(AndroidBackButtonEvent.Instance != null)
        {
            (AndroidBackButtonEvent.Instance as AndroidBackButtonEvent).RemoveCheckBackButtonEvent(this.OnPressedCancelButton);
        }
    }

    public void OnPressedCancelButton()
    {
        if (this.te != null)
        { this.te(); }

        this.OnBack();
    }

    /// <summary>
    /// OnComplete runs before the next popup opens; the callback handed to that popup closes this
    /// one with OnBack.
    /// </summary>
    public void OnPressedConfirmButton()
    {
        // 次の全員の意見を更新するために必要
        if (OnComplete != null)
        {
            OnComplete();
        }

        //それぞれのため設定
        csSumatoriSendMyOpinionPopup.Show(opinionData, (() => { OnBack(); }), null);
    }

    public void OnPressedLINEButton()
    {
        //外部通信・・・LINE経由ネタバレ投稿
        csAdjustManager adjustInstance = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustInstance != null)
        {
            //補足：「LINE経由ネタバレ投稿」ボタンタップ
            adjustInstance.addEventAtButtonTap(
                this.GetType().ToString(),
                csAdjustManager.EventTapName.yes,
                "SP_LINE");
        }

        //通知
        bool installed = csShareSNSManager.isShareAppInstall(csShareSNSManager.SNSType.Line);
        // Only LINE is checked for installation; when it is missing a message popup is shown and
        // nothing is sent.
        if (installed)
        {
            csShareSNSManager manager = csShareSNSManager.createManager(this.OnCompletedSNS);
            string text = C.GM().StrMgr.KeyItems.getString("share_line_text");
            manager.sendLine(text);
        }
        else
        {
            //アプリケーションが入っていない。
            csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM000169"));
        }
    }

    public void OnPressedTwitterButton()
    {
        //外部通信・・・Twitter経由ネタバレ投稿
        csAdjustManager adjustInstance = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustInstance != null)
        {
            //補足：「Twitter経由ネタバレ投稿」ボタンタップ
            adjustInstance.addEventAtButtonTap(
                this.GetType().ToString(),
                csAdjustManager.EventTapName.yes,
                "SP_TWIT");
        }

        //通知
        csShareSNSManager manager = csShareSNSManager.createManager(this.OnCompletedSNS);
        // Twitter sharing goes ahead without an install check; OnCompletedSNS only logs the
        // result.
        string text = C.GM().StrMgr.KeyItems.getString("share_twitter_text");
        manager.sendTwitter(text);
    }

    public void OnPressedFacebookButton()
    {
        //外部通信・・・フェイスブック経由ネタバレ投稿
        csAdjustManager adjustInstance = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustInstance != null)
        {
            //補足：「Facebook経由ネタバレ投稿」ボタンタップ
            adjustInstance.addEventAtButtonTap(
                this.GetType().ToString(),
                csAdjustManager.EventTapName.yes,
                "SP_FACE");
        }

        //通知
        csShareSNSManager manager = csShareSNSManager.createManager(this.OnCompletedSNS);
        string text = C.GM().StrMgr.KeyItems.getString("share_facebook_text");
        // Facebook sharing sends a text and a URL, both read from key item strings.
        string url = C.GM().StrMgr.KeyItems.getString("share_facebook_url");
        manager.sendFacebook(text, url);
    }

    private void OnCompletedSNS(bool isSuccess)
    {
        if (isSuccess)
        {
            MyDebug.Log("SNS Sucess!");
        }
        else
        {
            MyDebug.Log("SNS Failed!");
        }
    }

    /// <summary>
    /// Null or empty replies return false; anything else returns true, including replies that fail
    /// the result check.
    /// </summary>
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(String.Empty))
        {
            return false;
        }

        JSONObject jsonObj = new JSONObject(jsonStr);

        // データ取得成功
        if (jsoUtil.jsoResultCheck(jsonObj))
        {
            switch (type)
            {
                case csNetManager.Url_Type.GetOpinion:
                    {
                        // それぞれの意見の見出しデータを取得
                        string opinionInfo = jsoUtil.jsoStringRead(jsonObj, "res_data", "opinion_info");
                        // An empty opinion_info counts as bad data and sends the game to the title
                        // with error ER000027.
                        if (!String.IsNullOrEmpty(opinionInfo))
                        {
                            // JSONからデータの挿入
                            opinionData = JsonUtility.FromJson<OpinionData>(opinionInfo);

                            // 見出しテキストの更新
                            opinionLabels[0].text = opinionData.opinion1;
                            opinionLabels[1].text = opinionData.opinion2;
                            opinionLabels[2].text = opinionData.opinion3;
                            opinionLabels[3].text = opinionData.opinion4;
                            opinionLabels[4].text = opinionData.opinion5;

                            // サムネイルテクスチャの変更
                            SetThumbnailTexture(faces[0], opinionData.opinion1_img);
                            // opinionLabels and faces are written at indexes 0 to 4, so each needs
                            // at least five entries.
                            SetThumbnailTexture(faces[1], opinionData.opinion2_img);
                            SetThumbnailTexture(faces[2], opinionData.opinion3_img);
                            SetThumbnailTexture(faces[3], opinionData.opinion4_img);
                            SetThumbnailTexture(faces[4], opinionData.opinion5_img);

                            // データが無いところを非表示に
                            for (int i = 0; i < opinionLabels.Length; ++i)
                            {
                                // A choice group is hidden when its label is empty; the loop pairs
                                // opinions[i] with opinionLabels[i], so opinions must be at least
                                // as long.
                                opinions[i].SetActive(!String.IsNullOrEmpty(opinionLabels[i].text));
                            }

                            // それぞれの意見の割合を取得挿入
                            string opinionList = jsoUtil.jsoStringRead(jsonObj, "res_data");
                            // res_data is read again as a whole string for the rate list; a
                            // missing list leaves the percentage labels and rings unchanged.
                            if (!String.IsNullOrEmpty(opinionList))
                            {
                                OpinionUserDataList opinionUserDataList = JsonUtility.FromJson<OpinionUserDataList>(opinionList);
                                opinionUserDatas = opinionUserDataList.opinion_User_List;

                                if (opinionUserDatas != null)
                                {
                                    for (int i = 0; i < opinionUserDatas.Length; ++i)
                                    {
                                        // Select number "3" with rate "42.7" targets opinions[2];
                                        // the cast truncates to 42, so the label reads "42%" and
                                        // the ring fills to 0.42.
                                        int opinionNumber = int.Parse(opinionUserDatas[i].opinion_select_number) - 1;
                                        int opinionRate = (int)float.Parse(opinionUserDatas[i].rate_list, System.Globalization.CultureInfo.InvariantCulture);

                                        // 割合のラベルの更新
                                        // パーセントレート
                                        UILabel percentLabel = opinions[opinionNumber].transform.FindChild("PercentageLabel").GetComponent<UILabel>();
                                        percentLabel.text = opinionRate.ToString() + "%";

                                        // 割合の円型ゲージの更新
                                        // パーセントゲージリング
                                        UISprite ring = opinions[opinionNumber].transform.FindChild("Ring").GetComponent<UISprite>();
                                        ring.fillAmount = opinionRate / 100.0f;
                                    }
                                }
                            }

                            // 投稿済みかどうかチェック
                            string sstr = jsoUtil.jsoStringRead(jsonObj, "res_data", "opinion_whether_voted");
                            // The read check runs after the voted check, so an unread story shows
                            // the disabled sprite even when a vote exists; both paths turn the
                            // button off.
                            string voteButtonSpriteName = VOTE_BUTTON_ENABLE;
                            if (sstr.Equals("Y"))
                            {
                                voteButtonSpriteName = VOTE_BUTTON_COMPLETED;
                                voteButton.enabled = false;
                            }

                            // 読了チェック
                            if (!isRead)
                            {
                                voteButtonSpriteName = VOTE_BUTTON_DISABLE;
                                voteButton.enabled = false;
                            }

                            // The sprite name goes to both the button's normal sprite and the
                            // sprite widget so the two match.
                            voteButton.normalSprite = voteButtonSpriteName;
                            voteButtonSprite.spriteName = voteButtonSpriteName;
                        }
                        else
                        {
                            // 不正なデータ
                            GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000027") , (int)eERROR_CODE.GET_TITLE_STRING_FROM_DATA);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// Both callbacks are optional, and OnComplete is assigned, not appended.
    /// </summary>
    public static csSumatoriOpinionOfEveryonePopup Show(string stageId, bool isRead, Action confirmCallback = null, Action CancelCallback = null)
    {
        const string resPath = "Popup";
        const string resName = "SumatoriOpinionOfEveryonePopup";

        var comp = csAssistFunc.LoadTargetProjectPrefab<csSumatoriOpinionOfEveryonePopup>(C.MAINROOT(), resPath, resName);
        // The prefab is set to 1% scale on x and y just before ScaleAnimationShow is called on it.
        comp.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

        csAssistFunc.ScaleAnimationShow(comp.gameObject);

        comp.stageId = stageId;
        comp.isRead = isRead;

        comp.OnComplete = confirmCallback;
        comp.te = CancelCallback;
        int depth = csAssistFunc.getForegroundDepth();
        comp.GetComponent<UIPanel>().depth = ++depth;
        return comp;
    }

    // 全員の意見のデータを取得
    private void SendGetOpinion(string stageId)
    {
        string[] aPack = { "sce_stage_id", stageId };

        // Replies go to receiveData, with no error callback given.
        C.GM().NetMgr.SendPacket(aPack, csNetManager.Url_Type.GetOpinion, gameObject, this.receiveData);
    }

    // 意見のサムネイルのデータを取得
    // サムネイルテクスチャを更新
    private void SetThumbnailTexture(UITexture texture, string path )
    {
        // The path is "THUMB/" plus the image name, and the loaded texture is assigned without a
        // null check.
        string url = "THUMB/" + path;
        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(url);
        texture.mainTexture = tex;
    }
}
