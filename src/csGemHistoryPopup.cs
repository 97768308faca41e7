/*
 * Shows the user's coin count and a coin history list. Start sets the count label and places the
 * scroll view's panel above all active panels while keeping it invisible. It then sends a
 * PaymentCoinRecord request. receiveData, passed as the callback, builds one text line per record,
 * lays out the grid and the scroll view, and then makes the panel visible. Subscribers to
 * evGemHistoryPopupClose are cleared on destroy.
 */
using UnityEngine;
using System;

public class csGemHistoryPopup : csPopupComponentBase
{
    [SerializeField]
    private UILabel _labelGemCount;
    [SerializeField]
    private UILabel _labelHistory;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;

    public delegate void GemHistoryPopupClose();
    private GemHistoryPopupClose _onGemHistoryPopupClose;

    public event GemHistoryPopupClose evGemHistoryPopupClose
    {
        add
        {
            _onGemHistoryPopupClose += value;
        }
        remove
        {
            _onGemHistoryPopupClose -= value;
        }
    }

    public static csGemHistoryPopup showPopup()
    {
        GameObject obj = getPopup();
        if (obj != null)
        {
            csGemHistoryPopup pop = obj.GetComponent<csGemHistoryPopup>();
        }
        return obj.GetComponent<csGemHistoryPopup>();
    }

    private static GameObject getPopup()
    {
        GameObject parent = GameObject.FindWithTag("MainRoot");
        string path = C.STR_PATH_PREFABS_PROJECT + "/Common/GemHistoryPopup";
        // The MainRoot lookup result goes straight to createInstance, with Z -300.
        return createInstance(parent, path, -300);
    }

    void OnDestroy()
    {
        _onGemHistoryPopupClose = null;
    }

    protected override void Start()
    {
        base.Start();
        _labelGemCount.text = GM.GameInfo.StatusInfo.Coin.ToString();

        // The list panel sits above the foreground but starts at alpha 0, so it stays hidden until
        // receiveData has filled and laid out the history.
        _scrollView.panel.depth = getForegroundDepth() + 1;
        _scrollView.panel.alpha = 0;

        sendPaymentCoinRecord();
    }

    private void sendPaymentCoinRecord()
    {
        // The request carries no post data.
        string[] strPostData = { };
        GM.NetMgr.SendPacket(strPostData, csNetManager.Url_Type.PaymentCoinRecord, this.gameObject, new System.Func<csNetManager.Url_Type, string, bool>(this.receiveData));
    }

    /// <summary>
    /// Returns false for a null or empty reply and true otherwise, including when the result check
    /// fails. In that case nothing is filled and the list stays hidden.
    /// </summary>
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
            return false;

        var jso = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.PaymentCoinRecord:
                    {
                        string strHistory = string.Empty;
                        string currentCoin = jsoUtil.jsoStringRead(jso, "res_data", "current_user_coin");
                        string coinRecordCount = jsoUtil.jsoStringRead(jso, "res_data", "coin_record_cnt");
                        // The loop uses coin_record_cnt, the number of records in this reply;
                        // coinRecordCount and currentCoin are read but unused.
                        int size = jsoUtil.jsoIntRead(jso, "res_data", "coin_record_cnt");
                        for (int i = 0; i < size; i++)
                        {
                            string coin = jsoUtil.jsoStringRead(jso, "res_data", "coin_record", i, "coin");
                            string registDate = jsoUtil.jsoStringRead(jso, "res_data", "coin_record", i, "registdate");
                            string deleteDate = jsoUtil.jsoStringRead(jso, "res_data", "coin_record", i, "deletedate");
                            
                            // Takes the first 10 characters of deletedate and turns hyphens into
                            // slashes, so "YYYY-MM-DD hh:mm" becomes "YYYY/MM/DD". deletedate must
                            // have at least 10 characters or Substring throws.
                            string strTemp = csGameManager.GetString("CM000030").Replace("@date", deleteDate.Substring(0,10).Replace("-","/"));
                            // "@date" is replaced before "@d" because "@d" is a prefix of "@date".
                            // In the reverse order the date placeholder would be partly
                            // overwritten by the coin value.
                            strTemp = strTemp.Replace("@d", coin);
                            // Every line, the last one included, ends with a newline.
                            strHistory += strTemp + "\n";
                        }

                        _labelHistory.text = strHistory;
                        // Layout is applied before alpha is raised to 1, so the list appears
                        // already positioned.
                        _grid.Reposition();
                        _scrollView.MoveRelative(new Vector3(0f, 0f));
                        _scrollView.RestrictWithinBounds(true);
                        _scrollView.panel.alpha = 1;
                    }
                    break;
            }
        }

        return true;
    }
}
