using UnityEngine;

/// <summary>
/// A buy button for one recommended coin on the money map. The set's coin id is set on the prefab;
/// a finished purchase raises evFinishedBuyCoin. An owned coin hides the button.
/// </summary>
public class csRecommandCoinMoneyOnlyButton : MonoBehaviour
{
	public delegate void FinishedBuyCoin();
	public event FinishedBuyCoin evFinishedBuyCoin;

	[SerializeField] private string _coinId = string.Empty;

	void Start()
	{
		if (csRecommandCoinMoneyPopup.IsHaveRecommandCoin(C.GM(), _coinId))
		{
			gameObject.SetActive(false);
		}
	}

	public void OnClick()
	{
		csGameManager gm = C.GM();
		csCoinInfo coin = gm.StrMgr.Coin.getCoinInfoWithCoinId(_coinId);
		if (coin == null)
		{
			return;
		}
		gm.BuyCoin.buyCoin(coin.Price, coin.CoinId);
		gm.BuyCoin.evCompleteBuyPop += () =>
		{
			gm.BuyCoin.RemoveEvents();
			if (evFinishedBuyCoin != null)
			{
				evFinishedBuyCoin();
			}
		};
		gm.BuyCoin.evInvalidBuyPop += () =>
		{
			gm.BuyCoin.RemoveEvents();
		};
	}
}
