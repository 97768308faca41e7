/*
 * Keeps one persistent GameObject alive until the coin list request succeeds. StartRefresh creates
 * the object if none exists, and Start wires BuyCoin's success and failure callbacks and sends
 * requestItemList. A failure waits for the network and resends; success removes the callbacks and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

public class csTCoinRefresher : MonoBehaviour {

    private static csTCoinRefresher _instance;

    public static void StartRefresh()
    {
        // A destroyed instance compares equal to null under Unity's overloaded operator, so a new
        // refresher can start after the previous one has finished.
        if(_instance != null)
        {
            return;
        }

        GameObject newObj = new GameObject("t_coins_refresh");

        _instance = newObj.AddComponent<csTCoinRefresher>();
    }

	void Awake () {
        DontDestroyOnLoad(this.gameObject);
	}
	
	void Start () {
        C.GM().BuyCoin.evFinishedRefreshCoinList = () =>
        {
            //リクエストの完了イベント時のイベントを削除
            C.GM().BuyCoin.RemoveEvents();
            Destroy(this.gameObject);
        };
        C.GM().BuyCoin.evFailRefreshCoinList = () =>
        {
            StartCoroutine(delayRequest());
            return;
        };

        //ネット環境が整っていればHTTP通信で最新の追加リストを取得する
        C.GM().BuyCoin.requestItemList();
	}

    private IEnumerator delayRequest()
    {
        // Checks once per frame until NetMgr reports the network is on. The failure callback stays
        // assigned, so each failed retry schedules another wait.
        while (!C.GM().NetMgr.IsNetWorkOn)
        {
            yield return null;
        }
        //ネット環境が整っていればHTTP通信で最新の追加リストを取得する
        C.GM().BuyCoin.requestItemList();
    }
}
