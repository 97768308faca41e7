/*
 * Shows the ticket and point balances and, in prefab variants that have sprites, either the login
 * bonus coins or a countdown to the next bonus. The three Show factories differ only in which
 * prefab they load; each parents it and sets its position and a unit scale. Start and every Update
 * call UpdateInfo and UpdateFreeTicket, so the labels follow the status each frame.
 * UpdateFreeTicket does nothing more while the cached bonus count is unchanged. When the count
 * hits zero it starts a csNokoriTimer that writes the remaining time to a label and, on finishing,
 * clears itself and raises evNeedRefreshLoginBonus.
 */
using UnityEngine;
using System;

// 티켓 , 포인트 유저정보 표시 컴포넌트
public class csSumatoriUserInfo : MonoBehaviour
{
	// 다시 로그인 보너스를 받으라는 이벤트
	public delegate void NeedRefreshLoginBonus();
	/// <summary>
	/// Raised from evUpdateRefresh when the countdown ends; if it is left null, nothing happens at
	/// that moment.
	/// </summary>
	public NeedRefreshLoginBonus evNeedRefreshLoginBonus = null;

	[SerializeField] private UILabel ticketCountLabel;
	[SerializeField] private UILabel pointCountLabel;
	/// <summary>
	/// There is one sprite per bonus coin. A null or empty array turns off all bonus and countdown
	/// handling in UpdateFreeTicket.
	/// </summary>
	[SerializeField] private UISprite[] _sprites;
	[SerializeField] private UILabel _labelNokori;
	[SerializeField] private GameObject _objNokori;

	private csNokoriTimer _nokoriTimer = null;
	/// <summary>
	/// The value -1 can never equal the clamped count, which is 0 or more, so the first
	/// UpdateFreeTicket call always runs through.
	/// </summary>
	private int _loginCoin = -1;

	private void Start()
	{
		UpdateInfo();
		UpdateFreeTicket();
	}

	// ticket , point 표시 UI 생성
	public static csSumatoriUserInfo Show(Transform parent, Vector3 localPos)
	{
		csSumatoriUserInfo instance = csAssistFunc.LoadTargetProjectPrefab<csSumatoriUserInfo>(C.MAINROOT(), "Common", "SumatoriUserInfo");
		// Position and scale are set after parenting, so the given local position and unit scale
		// hold under the new parent.
		instance.transform.SetParent(parent);
		instance.transform.localPosition = localPos;
		instance.transform.localScale = Vector3.one;
		return instance;
	}

	// 보너스코인 표시/ticket , point 표시 UI 생성
	public static csSumatoriUserInfo ShowWithFreeTicket(Transform parent, Vector3 localPos)
	{
		csSumatoriUserInfo instance = csAssistFunc.LoadTargetProjectPrefab<csSumatoriUserInfo>(C.MAINROOT(), "Common", "SumatoriUserInfoWithFreeTicket");
		instance.transform.SetParent(parent);
		instance.transform.localPosition = localPos;
		instance.transform.localScale = Vector3.one;
		return instance;
	}

	// 라벨만 UI 생성
	public static csSumatoriUserInfo ShowOnlyLabel(Transform parent, Vector3 localPos)
	{
		csSumatoriUserInfo instance = csAssistFunc.LoadTargetProjectPrefab<csSumatoriUserInfo>(C.MAINROOT(), "Common", "SumatoriUserInfoOnlyLabel");
		instance.transform.SetParent(parent);
		instance.transform.localPosition = localPos;
		instance.transform.localScale = Vector3.one;
		return instance;
	}

	// 상태 정보 갱신
	public void UpdateInfo()
	{
		// Tickets are charged plus free coins; for example, 3 + 2 shows 5. Login bonus coins are
		// not counted here.
		int ticketCount = C.GM().GameInfo.StatusInfo.ChargeCoin + C.GM().GameInfo.StatusInfo.FreeCoin;
		int pointCount = C.GM().GameInfo.StatusInfo.AsPoint;

		// A prefab may leave either label unassigned, and a missing label is simply skipped.
		if (ticketCountLabel != null)
			ticketCountLabel.text = ticketCount.ToString();
		if (pointCountLabel != null)
			pointCountLabel.text = pointCount.ToString();
	}

	// 보너스 코인 표시
	public void UpdateFreeTicket()
	{
		if(_sprites != null && _sprites.Length > 0)
		{
			// 코인 수치 기록
			int loginCoin = C.GM().GameInfo.StatusInfo.LoginCoin;
			// A negative bonus count is treated as 0, which selects the countdown display.
			if(loginCoin < 0) loginCoin = 0;

			// 바뀌지 않았다면 갱신 중단
			if(_loginCoin == loginCoin)
				return;
			_loginCoin = loginCoin;

			if(_loginCoin == 0)
			{
				_objNokori.SetActive(true);
				// Only one timer runs at a time. Because _loginCoin stays 0 after it ends, a new
				// timer starts only once the bonus count changes and then drops back to zero.
				if(_nokoriTimer == null)
				{
					// 남은 시간을 계산
					DateTime now = csTimeChecker.getInstance.getDeviceDate();
					string nowDate = C.GM().StrMgr.KeyItems.getString("login_bonus_datetime");
					DateTime nokori = csSumatoriLoginBonusChecker.GetNokoriTime(now, nowDate);
					// The cast drops fractions of a second; a remain of 59.9 seconds starts the
					// timer at 59.
					TimeSpan remain = nokori - now;
					_nokoriTimer = new csNokoriTimer((int)remain.TotalSeconds);
					_nokoriTimer.evUpdateTime = evUpdateNokoriTime;
					_nokoriTimer.evFinished = evUpdateRefresh;
					_nokoriTimer.Start();
				}
			}
			else
			{
				_objNokori.SetActive(false);
				for(int ix = 0; ix < _sprites.Length; ++ix)
				{
					// With a bonus count of 2 and three sprites, sprites 0 and 1 are shown and
					// sprite 2 is hidden.
					_sprites[ix].gameObject.SetActive(_loginCoin > ix);
				}
			}
		}
	}

	private void Update()
	{
		UpdateInfo();
		UpdateFreeTicket();
	}

	/// <summary>
	/// For s = 3725 this gives 3725/3600 = 1, (3725 % 3600)/60 = 2 and 3725 % 60 = 5, shown in bold
	/// as "01:02:05".
	/// </summary>
	private void evUpdateNokoriTime(int s)
	{
		string buf = "[b]";
		buf += (s / 3600).ToString("00");
		buf += ":";
		buf += ((s % 3600) / 60).ToString("00");
		buf += ":";
		buf += (s % 60).ToString("00");
		_labelNokori.text = buf;
	}

	private void evUpdateRefresh()
	{
		// The timer reference is cleared before raising the event, so a later zero bonus count can
		// create a fresh timer.
		_nokoriTimer = null;
		// 보너스 코인이 갱신되는 순간
		if(evNeedRefreshLoginBonus != null)
			evNeedRefreshLoginBonus();
	}

	/// <summary>
	/// 티켓 상점 창 노출
	/// </summary>
	public void OnTicketShop()
	{
		csCoinListPopup.createInstanceFromPrefab(csCoinListPopup.ShopType.TICKET, null);
	}

	/// <summary>
	/// 포인트 상점 창 노출
	/// </summary>
	public void OnPointShop()
	{
		csCoinListPopup.createInstanceFromPrefab(csCoinListPopup.ShopType.POINT, null);
	}
}
