/*
 * Full-screen list of notices fetched from the server. Start requests the list, and receiveData
 * builds one csNoticeListItem per entry with a staggered move-in animation. It also recounts the
 * unread notices into the shared StatusInfo.UnreadNoticeCount. Tapping an item chooses a popup by
 * notice state. A popup can send a receive-item or read request, and its response marks the
 * matching item as received and lowers the unread count by one. While the screen exists, OnClose
 * is registered as the Android back-button handler.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class csNoticeList : csFullSCComponentBase
{
    [SerializeField]
    private UIGrid _grid;

    [SerializeField]
    private UIScrollView _scroll;

    [SerializeField]
    private UILabel _labelNone;

    public static csNoticeList createInstanceFromPrefab()
    {
        csNoticeList popup = csAssistFunc.LoadTargetProjectPrefab<csNoticeList>(C.MAINROOT(), "Notice", "NoticeList");
        // Places the page one depth above the current foreground.
        popup.gameObject.GetComponent<UIPanel>().depth = csAssistFunc.getForegroundDepth() + 1;
        return popup;
    }

    protected override void Awake()
    {
        base.Awake();

        // Paired with the removal in OnDestroy, so the back button only closes this screen while
        // it exists.
        SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(OnClose);
    }

    protected override void Start()
    {
        base.Start();

        // Hides the empty-list label until the response shows whether any notices exist.
        _labelNone.alpha = 0f;
        _scroll.panel.depth = csAssistFunc.getForegroundDepth() + 1;

        sendNoticeList();
    }

    void OnDestroy()
    {
        // The singleton may already be gone when this is destroyed, so its presence is checked
        // first.
        if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
        {
            SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(OnClose);
        }
    }

    public void OnClose()
    {
        // OnBack runs while the screen is faded out, then the fade-in starts and the fade
        // animation object is removed.
        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            OnBack();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }

    private csNoticeListItem addItem(csNoticeInfo data)
    {
        csNoticeListItem item = csNoticeListItem.createInstanceFromPrefab();
        item.evTouchItem      += evTouchResourceItem;
        item.Init(data);
        // Names each child by its registration date.
        item.name             = "NoticeListItem " + data.RegistDate;
        _grid.AddChild(item.transform);

        return item;
    }

    /// <summary>
    /// Ignored while csThiefCloseButton is animating. An item notice not yet received opens the
    /// get-item popup, whose confirm sends the receive request. An unreceived type X notice opens
    /// an OK popup, and both OK and cancel send the read request. Everything else, including
    /// received notices, only shows an OK popup.
    /// </summary>
    private void evTouchResourceItem(csNoticeInfo data)
    {
        if (csThiefCloseButton.IsAnimating)
            return;
        
        if (!string.IsNullOrEmpty(data.ItemId) && !data.IsReceived)
            csNoticeGetItemPopup.Show
            (
                data.Title,
                data.Content,
                () =>
                {
                    sendSetNoticeReceiveItem(data.NIdx);
                }
            );
        else if (data.NoticeType == csNoticeInfo.NoticeTypes.X && !data.IsReceived)
            csPopup.showPopupOK
            (
                string.Empty,
                data.Title,
                data.Content, (string key) =>
                {
                    sendSetNoticeRead(data.NIdx);
                },
                (string key) =>
                {
                    sendSetNoticeRead(data.NIdx);
                }
            );
        else
            csPopup.showPopupOK
            (
                string.Empty,
                data.Title,
                data.Content, (string key) =>
                {
                }
            );
    }

    #region NETWORK
    private void sendNoticeList()
    {
        string[] args = new string[0];
        GM.NetMgr.SendPacket(args, csNetManager.Url_Type.NoticeGetNoticeList, gameObject, receiveData);
    }

    private void sendSetNoticeReceiveItem(string nIdx)
    {
        string[] args = new string[]{"n_idx", nIdx};
        GM.NetMgr.SendPacket(args, csNetManager.Url_Type.NoticeSetNoticeReceiveItem, gameObject, receiveData);
    }

    private void sendSetNoticeRead(string nIdx)
    {
        string[] args = new string[]{"n_idx", nIdx};
        GM.NetMgr.SendPacket(args, csNetManager.Url_Type.NoticeSetNoticeRead, gameObject, receiveData);
    }

    bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if(jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject t_jso = new JSONObject(jsonStr);
        
        if(jsoUtil.jsoResultCheck(t_jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.NoticeGetNoticeList:
                    {
                        // Used as the empty label's alpha. It stays 1 only when the list count is
                        // 0, since any loop pass sets it to 0.
                        float delayTime = 1f;
                        int unreadNoticeCount = 0;

                        int count = jsoUtil.jsoIntRead(t_jso, "res_data", "notice_list_cnt");
                        for (int i = 0; i < count; i++)
                        {
                            string nIdx = jsoUtil.jsoStringRead(t_jso, "res_data", "notice_list", i, "n_idx");
                            string noticeType = jsoUtil.jsoStringRead(t_jso, "res_data", "notice_list", i, "notice_type");
                            string title = jsoUtil.jsoStringRead(t_jso, "res_data", "notice_list", i, "title");
                            string content = jsoUtil.jsoStringRead(t_jso, "res_data", "notice_list", i, "content");
                            string itemId = jsoUtil.jsoStringRead(t_jso, "res_data", "notice_list", i, "item_id");
                            string receive = jsoUtil.jsoStringRead(t_jso, "res_data", "notice_list", i, "is_received");
                            string registDate = jsoUtil.jsoStringRead(t_jso, "res_data", "notice_list", i, "registdate");

                            var noticeInfo = new csNoticeInfo(nIdx, noticeType, title, content, itemId, receive, registDate);
                            var item = addItem(noticeInfo);

                            // Staggers the entrance by 0.1 s per row. Example: row 3 waits 0.3 s,
                            // and rows 10 and above are clamped to 1 s.
                            item.MoveInDelay = Mathf.Clamp01(i * 0.1f);
                            item.PlayMoveIn();

                            delayTime = 0f;

                            // Notice Unread Check
                            if (!noticeInfo.IsReceived && (!string.IsNullOrEmpty(noticeInfo.ItemId) || noticeInfo.NoticeType == csNoticeInfo.NoticeTypes.X))
                            {
                                unreadNoticeCount++;
                            }
                        }

                        // Overwrites the shared count with this fresh total rather than adjusting
                        // it.
                        GM.GameInfo.StatusInfo.UnreadNoticeCount = unreadNoticeCount;

                        _labelNone.alpha = delayTime;
                        // Lays out the new children and scrolls back to the start.
                        _grid.Reposition();
                        _scroll.ResetPosition();
                    }
                    break;
                // Coins are parsed at once, but the list item is only marked received after the
                // player closes the result message.
                case csNetManager.Url_Type.NoticeSetNoticeReceiveItem:
                    {
                        csGameManager.parsingCoin(t_jso);
                        string idx = jsoUtil.jsoStringRead(t_jso, "res_data", "n_idx");
                        string chgMessage = jsoUtil.jsoStringRead(t_jso, "res_data", "res_message");
                        csPopup.showPopupOK(string.Empty,
                                            string.Empty,
                                            chgMessage, (string key) =>
                                                {
                                                    foreach (csNoticeListItem item in _grid.GetComponentsInChildren<csNoticeListItem>())
                                                    {
                                                        if (!item.NoticeInfoData.NIdx.Equals(idx))
                                                            continue;

                                                        // Skipping items already received keeps a repeated
                                                        // response from lowering the unread count twice.
                                                        if (item.NoticeInfoData.IsReceived)
                                                            continue;

                                                        item.NoticeInfoData.setReceived(true);
                                                        item.RefreshView();                                                        
                                                        GM.GameInfo.StatusInfo.UnreadNoticeCount -= 1;
                                                        // Only the first matching unreceived item is
                                                        // updated.
                                                        break;
                                                    }
                                                });
                    }
                    break;
                // Same update as the receive-item case, applied immediately without a message
                // popup.
                case csNetManager.Url_Type.NoticeSetNoticeRead:
                    {
                        string idx = jsoUtil.jsoStringRead(t_jso, "res_data", "n_idx");
                        
                        foreach (csNoticeListItem item in _grid.GetComponentsInChildren<csNoticeListItem>())
                        {
                            if (!item.NoticeInfoData.NIdx.Equals(idx))
                                continue;

                            if (item.NoticeInfoData.IsReceived)
                                continue;

                            item.NoticeInfoData.setReceived(true);
                            item.RefreshView();
                            GM.GameInfo.StatusInfo.UnreadNoticeCount -= 1;
                            break;
                        }
                    }
                    break;
            }
        }
        else
        {
            switch (type)
            {
                // When a receive-item request fails its result check, all rows are destroyed and
                // the whole list is requested again, so item states come from the server.
                case csNetManager.Url_Type.NoticeSetNoticeReceiveItem:
                    foreach (csNoticeListItem item in _grid.GetComponentsInChildren<csNoticeListItem>())
                    {
                        Destroy(item.gameObject);
                    }
                    sendNoticeList();
                    break;
            }
        }

        return true;
    }
    #endregion
}
