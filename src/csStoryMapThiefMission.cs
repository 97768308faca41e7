/*
 * Shows one thief mission card: the item the mission needs, a character thumbnail, and a message
 * typed out by the effect. A mission counts as cleared once the player owns at least one of the
 * needed item. Until then the buy button is shown; after that, the clear button and stamp appear.
 * Buying the item and clearing the mission are server calls chained through receiveData: a
 * successful purchase updates items, coins and HP, then requests mission clear. A successful clear
 * plays the clear animation and moves into the mission's story stage.
 */
using UnityEngine;
using System;

public class csStoryMapThiefMission : MonoBehaviour
{
    [SerializeField]
    private UITexture _texMissionItem;

    [SerializeField]
    private GameObject _objBuyMissionItem;

    [SerializeField]
    private GameObject _objBtnClearMission;

    [SerializeField]
    private UITexture _texMissionThumbnail;

    [SerializeField]
    private TypeEffect _typeEffect;

    [SerializeField]
    private UISprite _spriteMissionStamp;

    /// <summary>
    /// Index of the start message currently shown; -1 until one is picked. It is used to avoid
    /// showing the same message twice in a row.
    /// </summary>
    private int _showMessageIndex = -1;

    private ThiefMissionData _data;

    /// <summary>
    /// Data set before Start is only stored; Start draws it once, and later setMissionData calls
    /// redraw at once.
    /// </summary>
    private bool _isStarted = false;
    private bool _isCleared = false;

    void Start()
    {
        _isStarted = true;

        refreshView();
    }

    public void setMissionData(ThiefMissionData data)
    {
        _data = data;
        if(_isStarted) {
            refreshView();
        }
    }

    public void OnBuyMissionItem()
    {
        // The confirmation text fills "@s" with the item name and "@d" with its coin price.
        // Choosing no does nothing.
        csItemInfo missionItemInfo = C.GM().StrMgr.Items.getThiefMissionItemInfoAtItemId(_data.NeedItemId);
        string msg = csGameManager.GetString("ST000043");
        msg = msg.Replace("@s", missionItemInfo.Name);
        msg = msg.Replace("@d", missionItemInfo.Coin.ToString());

        csPopup.showPopupYESNO(string.Empty, string.Empty, msg, key =>
        {
            sendBuyGeneralItem(missionItemInfo);
        }, key =>
        {
        });
    }

    public void OnClearMission()
    {
        sendClearMission();
    }

    public void OnChangeMessage()
    {
        // Tapping the message picks another random start message, but only while the mission is
        // not cleared.
        if(_isCleared == false) {
            changeMessage(_data.StartContent);
        }
    }

    private void refreshView()
    {
        if (_data != null)
        {
            // Cleared state comes from the local player item inventory, not from the mission data
            // itself.
            ItemInfoThief playerItem = C.GM().GameInfo.getItemInfo<ItemInfoThief>();

            csItemInfo missionItemInfo = C.GM().StrMgr.Items.getThiefMissionItemInfoAtItemId(_data.NeedItemId);
            if(missionItemInfo != null) {
                string path = "THUMB/" + missionItemInfo.Thumbnail;
                _texMissionItem.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
                if(_texMissionItem.mainTexture == null) {
                    MyDebug.Log("FAIL LOAD MISSION ITEM THUMBNAIL = " + path);
                }
            }

            string thumbFile = null;
            // Owning any positive count of NeedItemId marks the mission cleared and switches to
            // the end image and end message.
            _isCleared = (playerItem.getItemCount(_data.NeedItemId) > 0);
            if(_isCleared) {
                thumbFile = "THUMB/" + _data.EndImg;
                changeMessage(_data.EndContent);
            } else {
                thumbFile = "THUMB/" + _data.StartImg;
                changeMessage(_data.StartContent);
            }
            _objBuyMissionItem.SetActive(!_isCleared);
            _objBtnClearMission.SetActive(_isCleared);
            _spriteMissionStamp.gameObject.SetActive(_isCleared);

            // Both thumbnails are loaded from local files under "THUMB/"; a failed load is logged
            // and the texture is left null.
            _texMissionThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(thumbFile);
            if(_texMissionThumbnail.mainTexture == null) {
                MyDebug.Log("FAIL LOAD MISSION CHARA THUMBNAIL = " + thumbFile);
            } else {
                // The widget is resized to the texture's native size only after a successful load.
                _texMissionThumbnail.MakePixelPerfect();
            }
        }
    }

    private void changeMessage(string str)
    {
        if(str == null) {
            Debug.Log("NO MISSION MESSAGE");
        } else {
            _typeEffect.SetText(str);
        }
    }

    private void changeMessage(string[] strs)
    {
        if(strs == null || strs.Length == 0) {
            Debug.Log("NO MISSION MESSAGE");
        } else {
            if(strs.Length == 1) {
                _showMessageIndex = 0;
            } else {
                // With two or more messages, this rerolls until the index differs from the last
                // one shown. Random.Range excludes its upper bound, so with 3 messages after index
                // 1 the result is 0 or 2.
                int newIndex = UnityEngine.Random.Range(0, strs.Length);
                while(newIndex == _showMessageIndex) { // 같은 인덱스 아니 될때까지 돌릴래요.
                    newIndex = UnityEngine.Random.Range(0, strs.Length);
                }
                _showMessageIndex = newIndex;
            }
        }

        // This guard covers null or empty arrays, where the index is left unchanged, so nothing is
        // shown in that case.
        if(strs != null && _showMessageIndex >= 0 && _showMessageIndex < strs.Length) {
            changeMessage(strs[_showMessageIndex]);
        }
    }

    private void moveToStory()
    {
        // NeedDoorKey is passed where the map page passes a ticket cost, as the cost of entering
        // the stage.
        GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, _data.StageId, _data.NeedDoorKey);
    }

    private void sendBuyGeneralItem(csItemInfo info)
    {
        // Buys exactly one unit of the mission item; errors go to receiveErrorData.
        string[] op =
        {
            "sale_id", info.SaleId,
            "item_id", info.ItemId,
            "cnt", "1"
        };

        C.GM().NetMgr.SendPacket(op, csNetManager.Url_Type.ShopBuyGeneralItem, this.gameObject, receiveData, receiveErrorData);
    }

    private void sendClearMission()
    {
        string[] op =
        {
        };

        // Sends no parameters; success plays the clear animation and then enters the story.
        C.GM().NetMgr.SendPacket(op, csNetManager.Url_Type.MissionEndMission, this.gameObject, receiveData);
    }

    public bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject jso = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
                // 미션 종료
                case csNetManager.Url_Type.MissionEndMission:
                    // The move into the story waits until the clear animation reports that it has
                    // finished.
                    csStoryMapThiefMissionClearPopup.ShowClearAnimation(()=>
                    {
                        moveToStory();
                    });
                    break;
                
                // 구매
                case csNetManager.Url_Type.ShopBuyGeneralItem:
                    // 별도로 스토리 맵에서 썼던 패킷이 저장되어있을 수 있으니 처리해주자.
                    csGameManager.jsoParsingUserItem(jso);
                    string paidMsg = jsoUtil.jsoStringRead(jso, "res_data", "paid_message");

                    csGameManager.parsingCoin(jso);
                    csGameManager.SendEvent("kobcoinrefresh");

                    // 체력 업데이트
                    string hp = jsoUtil.jsoStringRead(jso, "res_data", "hp");
                    string ticketUpdateTimer = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_time");
                    string ticketUpdateMaxTimer = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_max_time");

                    // HP and both recovery times are copied from the same response, because the
                    // purchase response also carries the stamina state.
                    C.GM().GameInfo.StatusInfo.HP = csAssistFunc.ToInt(hp);
                    C.GM().GameInfo.StatusInfo.NextHPRecoveryDateTime = ticketUpdateTimer;
                    C.GM().GameInfo.StatusInfo.FullHPRecoveryDateTime = ticketUpdateMaxTimer;

                    // The purchase goes straight on to mission clear, so buying the item is enough
                    // to finish the mission.
                    sendClearMission();
                    break;
            }
        }
        return true;
    }

    bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
    {
        if (string.IsNullOrEmpty(jsonStr))
            return false;

        JSONObject jso = new JSONObject(jsonStr);

        // Shows the server's res_message in an OK popup; an empty response returns false without a
        // popup.
        string m_message = jsoUtil.jsoStringRead(jso, "res_message");

        csPopup.showPopupOK(string.Empty, string.Empty, m_message, null, string.Empty);

        return true;
    }
}
