/*
 * Shows a sequence of server notices one popup at a time, then raises evFinishedNotice.
 * StartNotice requests the list, and receiveData parses it into csNoticeInfo objects and hands
 * them to Reset. It then starts the chain with Next, either at once or after the login bonus popup
 * completes. Show opens the popup for _currentIdx and advances the index. Each popup's close or OK
 * callback calls Next again, until Show finds no notice left and Finish raises the event.
 * Cancelling an OK popup ends the sequence early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csNoticeController : MonoBehaviour
{
    #region EVENT
	public delegate void FinishedNotice();
	public event FinishedNotice evFinishedNotice;
    #endregion

    /// <summary>
    /// Position of the next notice Show will display; it is reset to 0 by Start and Reset.
    /// </summary>
    private int _currentIdx;
    
    private List<csNoticeInfo> _noticeList = new List<csNoticeInfo>();

    /// <summary>
    /// Stores the given list itself, not a copy, and rewinds so the next Show starts from the first
    /// entry.
    /// </summary>
    public void Reset(List<csNoticeInfo> noticeList)
    {
        _currentIdx = 0;
        _noticeList = noticeList;
    }

    void Start()
    {
        _currentIdx = 0;
    }

    void OnDestory()
    {
        evFinishedNotice =null;
    }

    public void StartNotice()
    {
        sendGetNotice();
    }

    /// <summary>
    /// Called by every popup's close or OK callback. Example with two notices: Show opens index 0
    /// and sets the index to 1, then index 1 and sets it to 2, then returns false, so Finish runs.
    /// </summary>
    private void Next()
    {
        if (!Show()) Finish();
    }

    /// <summary>
    /// Returns true if a popup was opened for the current index, false once the index reaches the
    /// list count. The index is advanced right after the popup opens, so callbacks that call Next
    /// move on to the following entry. Type W opens a web page with a header image. Type R opens an
    /// image viewer. Any other type opens an OK popup with the notice title and content.
    /// </summary>
    public bool Show()
    {
        if (_currentIdx < _noticeList.Count)
        {
            if (_noticeList[_currentIdx].NoticeType == csNoticeInfo.NoticeTypes.W)
            {
                var popupWebview = csWebviewPopup.ShowPageWithHeader(_noticeList[_currentIdx].Content, "Image/Help/web_notice_hed");
                popupWebview.evClosedPopup += () => StartCoroutine(delayNext());
            }
            else if (_noticeList[_currentIdx].NoticeType == csNoticeInfo.NoticeTypes.R)
            {
                var popupWebview = csImageViewPopup.Show(_noticeList[_currentIdx].Content,null);
                popupWebview.evClosedPopup += () => StartCoroutine(delayNext());
            }
            else
            {
                // OK continues with the next notice, while cancel goes to Finish and skips the
                // rest.
                csPopup.showFitPopupOK(string.Empty, _noticeList[_currentIdx].Title, _noticeList[_currentIdx].Content, OnNext, OnCancel);
            }

            _currentIdx++;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Defers Next by one frame, so the next popup opens after the close event handler has
    /// returned.
    /// </summary>
    IEnumerator delayNext()
    {
        yield return null;
        Next();
    }

	private void Finish()
	{	
		if(evFinishedNotice != null)
            evFinishedNotice();
	}

    void OnNext(string key)
    {
        Next();
    }

    /// <summary>
    /// Cancelling raises evFinishedNotice even though notices may remain unshown.
    /// </summary>
    void OnCancel(string key)
    {
        Finish();
    }

    #region NETWORK

    private void sendGetNotice()
    {
        string[] args = new string[0];
        C.GM().NetMgr.SendPacket(args, csNetManager.Url_Type.NoticeGetNotice, gameObject, receiveData);
    }
    /// <summary>
    /// Returns false only for a null or empty response. If the result check fails, nothing is
    /// shown, no Next is started and evFinishedNotice is not raised.
    /// </summary>
    bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject t_jso = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(t_jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.NoticeGetNotice:
                    {
                        List<csNoticeInfo> noticeList = new List<csNoticeInfo>();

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
                            noticeList.Add(noticeInfo);
                        }
                        Reset(noticeList);

                        #region LOGINBONUS CHECK
                        // DETECT2 and SUMATORI skip the login bonus check and show notices at
                        // once.
                        if(C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            Next();
                        }
                        else if(C.kPROJECT == C.PROJECT.SUMATORI)
                        {
                            Next();
                        }
                        else
                        {
                            if(C.GM().GameInfo.LoginbonusInfo.IsLoginBonus)
                            {
                                csLoginBonusPopup popup = csLoginBonusPopup.showPopup(string.Empty);
                                // Notices wait until the login bonus popup reports completion.
                                popup.evLoginBonusComplete += Next;
                                // Marks the bonus as completed as soon as the popup is opened, not
                                // when it is closed.
                                C.GM().GameInfo.LoginbonusInfo.completeLoginBonus();
                            }
                            else
                            {
                                Next();
                            }
                        }
                        #endregion
                    }
                    break;
            }
        }
        return true;
    }
    #endregion
}
