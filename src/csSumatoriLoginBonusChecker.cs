/*
 * Decides once per daily reset time whether to fetch the login bonus, and shows it. DoChecking
 * replaces any earlier checker with a new persistent object that holds the completion action. Its
 * Start asks IsNeedLoginBonus whether the stored last-check time has passed the next reset, then
 * either sends the bonus request or runs the action and destroys itself. On success receiveData
 * hands the action to the bonus popup; on a result error it runs the action directly. It then
 * stores the current time and destroys the object once that save finishes.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class csSumatoriLoginBonusChecker : MonoBehaviour
{
    /// <summary>
    /// The most recent checker; DoChecking uses it to drop an older one.
    /// </summary>
    static csSumatoriLoginBonusChecker Instance;

    System.Action onCompletedCallback;

    [Serializable]
    public class LoginBonusData
    {
        public string coin;
        public string free_coin;
        public string as_point;
        public string free_as_point;
        public string add_free_coin;
        public string add_free_as_point;
        public string item_id;
        public string next_add_free_coin;
        public string next_add_free_as_point;
    }

    /// <summary>
    /// ログインボーナスが必要か確認しのち対応
    /// </summary>
    private void Start()
    {
        if (IsNeedLoginBonus() == true)
        {
            SendGetFreeCoinAndPoint();
        }
        else
        {
            if (onCompletedCallback != null)
                onCompletedCallback();
            Destroy(gameObject);
        }
    }

    private void OnDestory()
    {
        Instance = null;
    }

    #region Http受信処理

    bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // An empty response returns false before anything is saved or destroyed.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject json = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(json))
        {
            switch (type)
            {
                case csNetManager.Url_Type.UserGetFreeCoinAndAsPoint:
                    {
                        csGameManager.parsingCoin(json);

                        // res_data is read as a JSON string and mapped onto the string fields of
                        // LoginBonusData.
                        var res_data = jsoUtil.jsoStringRead(json, "res_data");
                        LoginBonusData data = JsonUtility.FromJson<LoginBonusData>(res_data);
                        // The completion action is passed on rather than called here, so it runs
                        // when the popup is confirmed.
                        csSumatoriLoginBonusPopup.Show(data, onCompletedCallback);
                        Six.csGachaMissionChecker.Instance.checkLoginBonus();
                        break;
                    }
            }
        }
        else
        {
            switch (type)
            {
                case csNetManager.Url_Type.UserGetFreeCoinAndAsPoint:
                    {
                        if (onCompletedCallback != null)
                            onCompletedCallback();
                    }
                    break;
            }
        }

        // ログインボーナスチェック日時の保存
        var currentTimeByServer = csTimeChecker.getInstance.getDeviceDate();
        var lastCheckTimeSaveKey = csAssistFunc.EncriptString("kuserkeysumatoriloginbonus");
        // Written as yyyy/MM/dd HH:mm:ss under the same key string, which is the pattern and key
        // IsNeedLoginBonus reads back.
        var lastCheckTimeString = currentTimeByServer.Year.ToString("0000") + "/"
                                + currentTimeByServer.Month.ToString("00") + "/"
                                + currentTimeByServer.Day.ToString("00") + " "
                                + currentTimeByServer.Hour.ToString("00") + ":"
                                + currentTimeByServer.Minute.ToString("00") + ":"
                                + currentTimeByServer.Second.ToString("00");
        Six.UserValuesManager.Instance.setValueSync(lastCheckTimeSaveKey, lastCheckTimeString, () =>
        {
            // The object is destroyed only after the save completes.
            Destroy(gameObject);
        });

        return true;
    }
    #endregion

    public static void DoChecking(System.Action onCompletedCallback = null)
    {
        // 既にチェック中の場合
        if (Instance != null)
        {
            // Destroy is deferred, but Instance is replaced right after, so only the newest
            // checker's action is kept.
            Destroy(Instance.gameObject);
        }

        GameObject obj = new GameObject();
        obj.name = "LoginBonusChecker";
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.one;
        // Survives scene loads so the request and the save can finish.
        DontDestroyOnLoad(obj);
        Instance = obj.AddComponent<csSumatoriLoginBonusChecker>();
        Instance.onCompletedCallback = onCompletedCallback;
    }

    private bool IsNeedLoginBonus()
    {
        DateTime currentTime = csTimeChecker.getInstance.getDeviceDate();
        DateTime lastCheckTime;

        var lastCheckSaveKey = csAssistFunc.EncriptString("kuserkeysumatoriloginbonus");     // エンコードしたキー
        // With nothing stored, lastCheckTime becomes a fixed early time. A stored value that fails
        // to parse leaves it at DateTime.MinValue, since the parse result is ignored. Either way
        // the next reset is long past and a bonus is due.
        var lastCheckTimeString = Six.UserValuesManager.Instance.getValue(lastCheckSaveKey);  // 最後にログインボーナスをチェックした日時の文字列

        // まだ取得していない場合はログインボーナス必要
        if (string.IsNullOrEmpty(lastCheckTimeString))
            lastCheckTime = new DateTime(1970, 1, 1, 4, 0, 0, currentTime.Kind);
        else
            DateTime.TryParseExact(lastCheckTimeString, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lastCheckTime);

        // Only the part before the first ';' is used, read as an hour:minute:second time of day.
        string accessTime = C.GM().StrMgr.KeyItems.getString("login_bonus_datetime");
        DateTime nextLoginBonusTime = GetNokoriTime(lastCheckTime, accessTime);
        // 現在時刻が次のチェック時刻を超えていればログインボーナス必要
        return currentTime.CompareTo(nextLoginBonusTime) > 0;
    }

    /// <summary>
    /// Returns the first occurrence of the given time of day strictly after now. With 08:00:00, a
    /// now of 07:00 gives 08:00 that same day, while 09:30 or exactly 08:00 gives 08:00 the next
    /// day. An empty string returns DateTime.Now instead.
    /// </summary>
    public static DateTime GetNokoriTime(DateTime now, string strTime)
    {
        if (string.IsNullOrEmpty(strTime))
        {
            return DateTime.Now;
        }

        string[] buf = strTime.Split(';');
        DateTime retTime = new DateTime(now.Ticks);

        string[] firstStrTime = buf[0].Split(':');
        DateTime firstTime = new DateTime(now.Year, now.Month, now.Day, csAssistFunc.ToInt(firstStrTime[0]),
                            csAssistFunc.ToInt(firstStrTime[1]), csAssistFunc.ToInt(firstStrTime[2]), now.Kind);
        if (now.CompareTo(firstTime) >= 0)
        {
            now = now.AddDays(1);
            firstTime = new DateTime(now.Year, now.Month, now.Day, csAssistFunc.ToInt(firstStrTime[0]),
                        csAssistFunc.ToInt(firstStrTime[1]), csAssistFunc.ToInt(firstStrTime[2]), now.Kind);
        }
        retTime = firstTime;

        return retTime;
    }

    void SendGetFreeCoinAndPoint()
    {
        string[] paramsAry = new string[0];
        // Sends no parameters; the reply is delivered to receiveData.
        C.GM().NetMgr.SendPacket(paramsAry, csNetManager.Url_Type.UserGetFreeCoinAndAsPoint, gameObject, receiveData);
    }
}
