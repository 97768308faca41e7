/*
 * Shows a help screen of questions and answers fetched from the server. Start sends the request,
 * and receiveData passes a good reply to CreateQuestionList. That method builds one item per entry
 * and stores each entry's title and content in two parallel lists at the item's index. When an
 * item raises its selection event with that index, OnQuestionDetail reads both lists and opens a
 * popup. OnPrev hides the panel and OnClose destroys it, both behind a fade-out and fade-in.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class csHelpQuestion : csFullSCComponentBase
{
    [SerializeField]
    private csStoryHPLabelCount _labelHPCount = null;
    [SerializeField]
    private UIScrollView _questionScrollView = null;
    [SerializeField]
    private UIGrid _questionGrid = null;
    [SerializeField]
    private UIPanel _questionPanel = null;

    /// <summary>
    /// Filled alongside contentList in CreateQuestionList, so position j in both lists belongs to
    /// the item created with index j.
    /// </summary>
    private ArrayList titleList = new ArrayList();
    private ArrayList contentList = new ArrayList();

    protected override void Awake()
    {
        base.Awake();

        // 「ウルトラ大怪盗、燃ゆ」 ではポップアップ等が多いので depth を+2しておく
        if (C.kPROJECT == C.PROJECT.THIEF)
        {
            // The panel is placed just above the current foreground popup depth d, and the scroll
            // view one step above that, e.g. d=10 gives depths 11 and 12.
            int d = csPopup.getForegroundDepth();
            gameObject.GetComponent<UIPanel>().depth = ++d;
            _questionScrollView.GetComponent<UIPanel>().depth = ++d;
        }
    }

    protected override void Start()
    {
        base.Start();
        // The list is built only after the server replies through receiveData, not during Start
        // itself.
        sendGetQuestionAndAnswerList();
    }

    public void OnQuestionDetail(int index)
    {
        // Selection is ignored while the close button is still animating.
        if (csThiefCloseButton.IsAnimating) return;

        string title = titleList[index] as string;
        string content = contentList[index] as string;

        // A content value of "@CoinDetail" is a marker that opens the coin detail popup instead of
        // a text popup.
        if (content.Equals("@CoinDetail"))
        {
            csGameManager.showPopupCoinDetail();
            return;
        }

        // Outside the THIEF project the title is dropped and a leading space is added to the
        // content. The THIEF project shows the title as the popup heading.
        if (C.kPROJECT != C.PROJECT.THIEF)
        {
            //空行挿入
            content = " " + contentList[index];
            csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, content);
        }
        else
        {
            csPopup.showPopup(ePOPUP_TYPE.OK, title, content);
        }
    }

    public void OnPrev()
    {
        // The callback runs once the fade-out finishes. It sets alpha to 0 so the panel is hidden
        // but kept, then starts the fade-in and removes the animation object if one was passed.
        csMoveSceneAnimation.FadeOutAlpha(
            (anim) =>
            {
                // 透明化してフェードアウトを終える
                _questionPanel.alpha = 0f;

                // フェードイン処理
                csMoveSceneAnimation.FadeInAlpha( null );

                if ( anim != null )
                {
                    anim.Remove();
                }
            }
        );
    }

    public void PlayMoveIn()
    {
        UpdateView();
        int delayindex = 0;
        //項目をつくる
        csHelpQuestionItem[] comps = _questionGrid.gameObject.GetComponentsInChildren<csHelpQuestionItem>();
        foreach (csHelpQuestionItem comp in comps)
        {
            // The delay grows by 0.1 per item and is clamped to 1, e.g. item 3 waits 0.3 and item
            // 12 waits 1.0.
            comp.MoveInDelay = Mathf.Clamp01(delayindex * 0.1f);
            comp.PlayMoveIn();
            delayindex++;
        }
    }

    public void OnHeaderRepairHp()
    {
        // The first callback restarts the HP countdown label from the new recovery time. The other
        // callback moves to the shop scene with swap data that names the story map as the source
        // scene.
        GameHandlerMoney.repairHp(true, 
            delegate() {
                if (_labelHPCount != null)
                {
                    _labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
                    _labelHPCount.resetLabelStats();
                }
            },
            delegate() {
                {
                    var swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 5);
                    GM.MoveScene(csGameManager.SceneState.SHOP, swapData);
                }
            }
        );
    }

    public void OnClose()
    {
        csMoveSceneAnimation.FadeOutAlpha(
            (anim) =>
            {
                // Unlike OnPrev, the screen object is destroyed here before the fade-in starts.
                Destroy(gameObject);

                // フェードイン処理
                csMoveSceneAnimation.FadeInAlpha(null);

                if (anim != null)
                {
                    anim.Remove();
                }
            }
        );
    }
    
    private void sendGetQuestionAndAnswerList()
    {
        // The request carries no parameters. The reply comes back through receiveData.
        string[] param =
        {
        };
        GM.NetMgr.SendPacket(param, csNetManager.Url_Type.HelpGetQuestionAndAnswerList, gameObject, receiveData);
    }

    private void CreateQuestionList(JSONObject jso)
    {
        int question_and_answer_list_cnt = jsoUtil.jsoIntRead(jso, "res_data", "question_and_answer_list_cnt");
        for (int j = 0; j < question_and_answer_list_cnt; j++)
        {
            // 質問
            string title = jsoUtil.jsoStringRead(jso, "res_data", "question_and_answer_list", j, "title");
            string content = jsoUtil.jsoStringRead(jso, "res_data", "question_and_answer_list", j, "content");

            csHelpQuestionItem item = csHelpQuestionItem.GetItem(gameObject, j, title);
            // The zero-padded name, e.g. "HelpQuestionItem0007", makes name order match index
            // order.
            item.name = "HelpQuestionItem" + j.ToString("0000");
            item.evSelectedItem += OnQuestionDetail;
            titleList.Add(title);
            contentList.Add(content);
            _questionGrid.AddChild(item.gameObject.transform);
            {
                // Each item gets the same clamped 0.1-step delay as in PlayMoveIn, so entries
                // after the tenth all wait 1.0.
                item.MoveInDelay = Mathf.Clamp01(j * 0.1f);
                item.PlayMoveIn();
            }
        }
        // The grid is laid out once after all items are added, and then the scroll position is
        // reset.
        _questionGrid.Reposition();
        UpdateView();
    }

    void UpdateView()
    {
        _questionScrollView.ResetPosition();
    }

    bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // Returns false only for a missing or empty reply. Any other reply returns true, even when
        // the result check fails and no list is built.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject jso = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.HelpGetQuestionAndAnswerList:
                    CreateQuestionList(jso);
                    break;
                default:
                    break;
            }
        }
        return true;
    }
}
