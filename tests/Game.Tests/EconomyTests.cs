using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

// Coins, purchases and the shop (jobs 23-31), played through the game's own handlers.
public class EconomyTests
{
	// A returning player on the drawn map (second start); `age`: the age the server holds from the player's age check (job 6).
	static GameHost ToDrawnMap(string age = "30")
	{
		string documents = Play.NewDocuments();
		NewDevice();
		GameHost first = Play.ToMap(documents);
		Me(first).Age = age;
		GameHost host = Play.Boot(documents);
		host.Run("wait");
		if (GameHost.Find("ThiefStarLoginPopup(Clone)") != null) host.Tap("ThiefStarLoginPopup(Clone) OnTouchResult");
		host.Run("wait");
		for (int i = 0; i < 5 && GameHost.Find("Popup(Clone)") != null; i++)
		{
			host.Tap("Popup(Clone) OnOk");
			host.Run("wait");
		}
		return host;
	}

	// A new device: the server has no user for it yet.
	static void NewDevice()
	{
		GameHost.StartServer(System.IO.Path.Combine(Play.Root, "data")).Users.Clear();
	}

	// The user this device is logged in as.
	static GameServer.User Me(GameHost host)
	{
		return host.Server.Users[C.GM().GameInfo.UserInfo.UserID];
	}

	// The map's shop button.
	static void ToShop(GameHost host)
	{
		host.Tap("_viaCoverFlowController OnMoveShop");
		host.Run("wait");
	}

	// The coin list popup's product slots, as its prefab holds them (the stand-in prefab holds none), filled by its tab button.
	static csCoinListItem[] OpenCoinList(GameHost host)
	{
		host.Tap(GameHost.Find("ShopThiefMainPage(Clone)").name + " OnCoins");
		host.Run("wait");
		csCoinListPopup popup = Object.FindObjectOfType<csCoinListPopup>();
		csCoinListItem[] slots = new csCoinListItem[3];
		for (int i = 0; i < slots.Length; i++)
		{
			GameObject slot = new GameObject("CoinSlot" + i);
			slot.transform.parent = popup.transform;
			slots[i] = (csCoinListItem)EngineHost.AddFilledComponent(slot, typeof(csCoinListItem));
		}
		typeof(csCoinListBase).GetField("_items", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popup, slots);
		host.Tap(popup.name + " OnPressedTicketTab");
		return slots;
	}

	static string Texts()
	{
		return string.Join("\n", Object.FindObjectsOfType<UILabel>().Select(l => l.text));
	}

	[Fact]
	public void BuyingCoinsAddsThemOnlyWhenTheStorePays()
	{
		GameHost host = ToDrawnMap();
		GameServer.User user = Me(host);
		ToShop(host);
		Assert.Equal("SHOP", Play.Scene);
		csCoinListItem[] slots = OpenCoinList(host);

		int charges = host.Server.Log.Count(p => p == "/apiPayment/chargeCoin");
		GoogleIAB.StandInPaidForTests = false;
		host.Tap("CoinSlot0 OnTouchItem");
		host.Run("wait");
		Assert.Equal(0, user.Coin);
		Assert.Equal(charges, host.Server.Log.Count(p => p == "/apiPayment/chargeCoin"));

		try
		{
			GoogleIAB.StandInPaidForTests = true;
			host.Tap("CoinSlot0 OnTouchItem");
			host.Run("wait");
		}
		finally { GoogleIAB.StandInPaidForTests = false; }
		Assert.Equal(10, user.Coin);
		Assert.Equal(10, C.GM().GameInfo.StatusInfo.ChargeCoin);
		Assert.False(PaymentChacker.ProductInfoCheck());
	}

	// The rules of paying: the age check first; an order the store paid for but the server never heard of is sent at the next login, once.

	[Fact]
	public void WithoutAnAgeTheAgeCheckOpensAndNothingIsBought()
	{
		GameHost host = ToDrawnMap(age: "");
		GameServer.User user = Me(host);
		ToShop(host);
		OpenCoinList(host);
		try
		{
			GoogleIAB.StandInPaidForTests = true;
			host.Tap("CoinSlot0 OnTouchItem");
			host.Run("wait");
		}
		finally { GoogleIAB.StandInPaidForTests = false; }
		Assert.NotNull(GameHost.Find("AgeVerificationPopup(Clone)"));
		Assert.Equal(0, user.Coin);
	}

	[Fact]
	public void APaidOrderLeftUnsentIsSentAtTheNextLoginOnce()
	{
		string documents = Play.NewDocuments();
		NewDevice();
		GameHost first = Play.ToMap(documents);
		GameServer.User user = Me(first);
		user.Age = "30";
		// What csBuyCoin2 keeps when the store has paid and the app stops before the server answers.
		PaymentChacker.SetPaymentInfo("coin_50", "GPA.1111-2222-3333-44444", "signature", "{\"orderId\":\"GPA.1111-2222-3333-44444\"}", true);
		PlayerPrefs.Save();

		GameHost host = Play.Boot(documents);
		host.Run("wait");
		Assert.True(PaymentChacker.ProductInfoCheck());
		host.Tap("Popup(Clone) OnOk");
		host.Run("wait");
		Assert.Equal(50, user.Coin);
		Assert.False(PaymentChacker.ProductInfoCheck());

		PaymentChacker.SetPaymentInfo("coin_50", "GPA.1111-2222-3333-44444", "signature", "{\"orderId\":\"GPA.1111-2222-3333-44444\"}", true);
		PlayerPrefs.Save();
		host = Play.Boot(documents);
		host.Run("wait");
		host.Tap("Popup(Clone) OnOk");
		host.Run("wait");
		Assert.Equal(50, user.Coin);
		Assert.False(PaymentChacker.ProductInfoCheck());
	}
}
