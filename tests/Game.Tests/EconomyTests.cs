using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

// Coins, purchases and the shop, played through the game's own handlers.
public class EconomyTests
{
	// A returning player on the drawn map (second start); `age`: the age the server holds from the player's age check.
	static GameHost ToDrawnMap(string age = "30")
	{
		return Play.ReturningPlayer(u => u.Age = age);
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
	internal static void ToShop(GameHost host)
	{
		host.Tap("_viaCoverFlowController OnMoveShop");
		host.Run("wait");
	}

	// The coin list popup (its three product slots, _items0.._items2), filled by its tab button.
	static void OpenCoinList(GameHost host)
	{
		host.Tap(GameHost.Find("ShopThiefMainPage(Clone)").name + " OnCoins");
		host.Run("wait");
		host.Tap("CoinListPopup(Clone) OnPressedTicketTab");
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
		OpenCoinList(host);
		// A coin pack without a bonus hides the bonus line, its label with it.
		string list = host.Screen();
		Assert.Contains("_labelCoinName: \"10 coins\"", list);
		Assert.DoesNotContain("bonus!", list);

		int charges = host.Server.Log.Count(p => p == "/apiPayment/chargeCoin");
		GoogleIAB.StandInPaidForTests = false;
		host.Tap("_items0 OnTouchItem");
		host.Run("wait");
		Assert.Equal(0, user.Coin);
		Assert.Equal(charges, host.Server.Log.Count(p => p == "/apiPayment/chargeCoin"));

		try
		{
			GoogleIAB.StandInPaidForTests = true;
			host.Tap("_items0 OnTouchItem");
			host.Run("wait");
		}
		finally { GoogleIAB.StandInPaidForTests = false; }
		Assert.Equal(10, user.Coin);
		Assert.Equal(10, C.GM().GameInfo.StatusInfo.ChargeCoin);
		Assert.False(PaymentChacker.ProductInfoCheck());
	}

	// The rule of paying: an order the store paid for but the server never heard of is sent at the next login.

	[Fact]
	public void APaidOrderLeftUnsentIsSentAtTheNextLogin()
	{
		string documents = Play.NewDocuments();
		NewDevice();
		GameHost first = Play.ToMap(documents);
		GameServer.User user = Me(first);
		user.Age = "30";
		// What csBuyCoin2 keeps when the store has paid and the app stops before the server answers.
		GooglePurchase order = null;
		System.Action<GooglePurchase> paid = p => order = p;
		GoogleIABManager.purchaseSucceededEvent += paid;
		try
		{
			GoogleIAB.StandInPaidForTests = true;
			GoogleIAB.purchaseProduct("coin_50");
			first.Run("frames 1");
		}
		finally { GoogleIAB.StandInPaidForTests = false; GoogleIABManager.purchaseSucceededEvent -= paid; }
		PaymentChacker.SetPaymentInfo(order.productId, order.orderId, order.signature, order.originalJson, true);
		PlayerPrefs.Save();

		GameHost host = Play.Boot(documents);
		host.Run("wait");
		Assert.True(PaymentChacker.ProductInfoCheck());
		host.Tap("Popup(Clone) OnOk");
		host.Run("wait");
		Assert.Equal(50, user.Coin);
		Assert.False(PaymentChacker.ProductInfoCheck());
	}

	// A scenario set bought earlier (the shop's "perfect" items) is restored from the help page: the store's owned
	// purchase is sent again as a restore, not a new order, and the game lists the set as owned again.
	[Fact]
	public void RestoreSendsTheOwnedSetAgain()
	{
		GameHost host = ToDrawnMap();
		GameServer.User user = Me(host);
		ToShop(host);
		host.Tap("ShopThiefMainPage(Clone) OnPerfect");
		host.Run("wait");
		host.Tap("_items0 OnTouchItem");
		host.Run("wait");
		try
		{
			GoogleIAB.StandInPaidForTests = true;
			host.Tap("PerfectItemInfoPopup(Clone) OnBuy");
			host.Run("wait");
		}
		finally { GoogleIAB.StandInPaidForTests = false; }
		Assert.Equal(new[] { "300001" }, user.OwnedSets);
		int sends = host.Server.Log.Count(p => p == "/apiPayment/notConsumableItemBuy"), orders = user.ChargedOrders.Count;

		C.GM().GameInfo.ItemInfo.clearNonConsumableItems();
		host.Tap("ShopThiefMainPage(Clone) OnBack");
		host.Run("wait");
		host.Tap("_viaCoverFlowController OnHelp");
		host.Run("wait");
		host.Tap("HelpPage(Clone) OnRestore");
		host.Run("wait");
		Assert.Equal(sends + 1, host.Server.Log.Count(p => p == "/apiPayment/notConsumableItemBuy"));
		Assert.Equal(orders, user.ChargedOrders.Count);
		Assert.Equal(new[] { "300001" }, user.OwnedSets);
		Assert.Contains("300001", C.GM().GameInfo.ItemInfo.NonConsumableItems);
	}

	// The DETECT shop (csShopPage): left without its item tab, the shop goes back to the map; the HP drink at full HP is
	// refused by the server and takes nothing; an item bought costs its price in coins; one dearer than the coins left is
	// refused by the game before anything is sent.
	[Fact]
	public void AShopBuyCostsItsPriceAndTooFewCoinsAreRefused()
	{
		string log;
		string screen = Play.Host("DETECT", string.Join("\n",
			"wait", "tap CheckTermPopup(Clone) OnAgree", "wait", "tap TopPage(Clone) OnTapToStart", "wait",
			"tap Popup(Clone) OnOk", "wait", "tap Popup(Clone) OnOk", "wait", "tap Popup(Clone) OnOk", "wait",
			"tap DetectStoryMapPage(Clone) OnShop", "wait", "tap ShopPage(Clone) OnPrev", "wait",
			"tap DetectStoryMapPage(Clone) OnShop", "wait", "screen", "tap ShopPage(Clone) OnTabItem", "wait",
			"tap ItemItem0000", "wait", "screen", "tap Popup(Clone) OnYes", "wait", "screen", "tap Popup(Clone) OnOk", "wait",
			"tap ItemItem0001", "wait", "tap Popup(Clone) OnYes", "wait", "screen",
			"tap Popup(Clone) OnOk", "wait", "tap ItemItem0001", "wait", "screen", "tap Popup(Clone) OnNo", "wait",
			"tap ItemItem0002", "wait", "screen"), out log);
		// Left, the shop goes back to the map, whose shop button opens it again.
		Assert.DoesNotContain("no active object or GUI button named DetectStoryMapPage(Clone)", screen);
		Assert.DoesNotContain("Exception:", log);
		// Each tab shows its own rows only.
		string[] screens = Play.Screens(screen);
		Assert.Contains("GemItem0001: [button OnSelectedGem]", screens[0]);
		Assert.DoesNotContain("ItemItem", screens[0]);
		Assert.Contains("ItemItem0000: [button OnSelectedItem]", screens[1]);
		Assert.DoesNotContain("GemItem", screens[1]);
		Assert.Contains("Buy HP drink? Coins: 100 -> 90", screen);
		Assert.Contains("Your HP is already full.", screen);
		Assert.Contains("Thank you for your purchase.", screen);
		Assert.Contains("Buy Hint? Coins: 95 -> 90", screen);
		Assert.Contains("You have 95 coins, not enough. Buy coins?", screen);
	}

	// MONEY's shop: its item tab lists its coin sets; a set's Buy goes to the store, which answers unpaid.
	[Fact]
	public void MoneysItemTabBuysASetAtTheStore()
	{
		string[] screens = Play.Screens(Play.Host("MONEY", string.Join("\n",
			"wait", "tap CheckTermPopup(Clone) OnAgree", "wait", "tap TopPage(Clone) OnTapToStart", "wait",
			"tap MoneyStoryMapPageOneScreen(Clone) OnHeaderShop", "wait", "tap ShopPage(Clone) OnTabItem", "wait",
			"tap ItemItem0001", "wait", "screen", "tap ShopItemDetailPopup(Clone) OnBuyCoin", "wait", "screen")));
		Assert.Contains("_labelTitle: \"Season 2 set\"", screens[0]);
		Assert.Contains("lbMessageOnly: \"The purchase was cancelled.\"", screens[1]);
	}

	// With too few coins for a chapter, the rewarded video is offered; the ad stand-in reports it watched and the
	// server's reward (a stardust ticket) is shown on the refreshed gacha page.
	[Fact]
	public void ARewardedVideoGivesAStardustTicket()
	{
		GameHost host = ToDrawnMap();
		GameServer.User user = Me(host);
		int tickets = user.Ticket;
		host.Tap("ViaCoverFlowItem0002 OnPlayCurrent");
		host.Run("wait");
		host.Tap("NoCoinWithAddFreePopup(Clone) OnPlayMovie");
		host.Run("wait");
		Assert.Contains("You received 1 stardust ticket(s).", Texts());
		host.Tap("Popup(Clone) OnYes");
		host.Run("wait");
		Assert.Equal("GACHA", Play.Scene);
		Assert.Equal(tickets + 1, user.Ticket);
		Assert.Equal(tickets + 1, C.GM().GameInfo.getItemInfo<ItemInfoThief>().StardustTicket);
		Assert.Equal(GameServer.Server.MovieViewLimit - 1, C.GM().GameInfo.MovieRewardLimitCount);
	}

	// The gacha page from the map, a stardust draw confirmed and its result tapped away.
	internal static void DrawStardust(GameHost host, string button)
	{
		if (Play.Scene != "GACHA")
		{
			host.Tap("_viaCoverFlowController OnMoveGacha");
			host.Run("wait");
		}
		host.Tap("GachaThiefMainPage(Clone) " + button);
		host.Run("wait");
		host.Tap("Popup(Clone) OnYes");
		host.Run("wait");
		host.Tap("ThiefGachaStardustPopup(Clone) OnTouchResult");
		host.Run("wait");
	}

	// The day's login draw on the map gives stardust tickets, a stardust draw spends one for its prize (coins), and the
	// mission page's "receive all" gives the tickets of the missions cleared.
	[Fact]
	public void GachaDrawsAndMissionRewardsMoveTickets()
	{
		GameHost host = ToDrawnMap();
		GameServer.User user = Me(host);
		Assert.Equal(1, user.LoginDraws);
		Assert.Equal(6, user.Ticket);

		int free = user.FreeCoin;
		DrawStardust(host, "OnPlayStardustSingle");
		Assert.Equal(5, user.Ticket);
		Assert.Equal(free + 3, user.FreeCoin);
		Assert.Equal(free + 3, C.GM().GameInfo.StatusInfo.FreeCoin);

		host.Tap("GachaThiefMainPage(Clone) OnAddTicket");
		host.Run("wait");
		host.Tap("ThiefMissionPage(Clone) OnReceiveAll");
		host.Run("wait");
		Assert.Equal(new[] { "2" }, user.ReceivedMissions);
		Assert.Equal(6, user.Ticket);
		Assert.Equal(6, C.GM().GameInfo.getItemInfo<ItemInfoThief>().StardustTicket);
	}

	// The gacha's rule: ten draws need ten tickets; with fewer the game disables the button, and a tap on it draws nothing.
	[Fact]
	public void TenDrawsNeedTenTickets()
	{
		GameHost host = ToDrawnMap();
		GameServer.User user = Me(host);
		DrawStardust(host, "OnPlayStardustMulti");
		Assert.Contains("_buttonMulti: [button disabled OnPlayStardustMulti]", host.Screen());
		Assert.Equal(6, user.Ticket);
		Assert.Equal(0, user.StardustDraws);
	}

	// The help page's coin history lists the coins added (the free coins a new user starts with) with the day the
	// server set them to lapse, and the ticket expiry page lists the free coins with the days left.
	[Fact]
	public void CoinHistoryAndTicketExpiryListTheFreeCoins()
	{
		GameHost host = ToDrawnMap();
		string until = ((string)Me(host).CoinRecord.Single()["deletedate"]).Substring(0, 10).Replace('-', '/');
		host.Tap("_viaCoverFlowController OnHelp");
		host.Run("wait");
		host.Tap("HelpPage(Clone) OnGemHistroy");
		host.Run("wait");
		Assert.Contains("100 coins, kept until " + until, Texts());
		host.Tap("HelpPage(Clone) OnTicketExpire");
		host.Run("wait");
		Assert.Contains("100 coins", Texts());
		// Whole days left by the device clock: the full term, or a day less when the device clock is ahead of the server.
		Assert.Matches("\\n(" + (GameServer.Server.FreeCoinDays - 1) + "|" + GameServer.Server.FreeCoinDays + ") days", Texts());
	}

	// A quest from the quest map: picked, its work confirmed, then shortened with points, and its end shown.
	const string RunQuest = "tap QuestPageItem {0} OnSelectedItem\nwait\ntap QuestDetail(Clone) OnWorkLevel1\nwait\ntap Popup(Clone) OnYes\nwait\n"
		+ "tap Popup(Clone) OnOk\nwait\ntap QuestingPage(Clone) OnShorten\nwait\ntap Popup(Clone) OnYes\nwait\n"
		// The quest's end animation (its clip runs on the clock) comes before the item found.
		+ "frames 200\nwait\n";

	// Quests (the debug build enters them by SUMATORI's map's QUEST button): a quest started, shortened for 10 points
	// an hour left and ended finds its item; the item that completes a series tells so, and the series, opened from the
	// collection, gives its reward (a story) once: its button then takes no tap. The player, registered at a first start,
	// holds 30 points at the next (set at the server between them): the second shortening takes the last 20.
	[Fact]
	public void QuestsFindTheirItemsAndACompleteSeriesGivesItsReward()
	{
		string state = Play.NewDocuments() + ".json";
		string[] device = { "GAME_DEBUG=1", "GAME_DATA_PATH=" + state + "-device", "GAME_SERVER_STATE=" + state };
		Play.Host("SUMATORI", Play.EditionStart, device);
		System.IO.File.WriteAllText(state, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(state), "\"AsPoint\":\\d+", "\"AsPoint\":30"));
		string[] screens = Play.Screens(Play.Host("SUMATORI", "wait\ntap TopPage(Clone) OnTapToStart\nwait\ntap Popup(Clone) OnOk\nwait\ntap QUEST\nwait\n"
			+ string.Format(RunQuest, 1) + "screen\ntap QuestItemGetPopup(Clone) OnButtonClose\nwait\n" + string.Format(RunQuest, 2)
			+ "tap QuestItemGetPopup(Clone) OnButtonClose\nwait\ntap QuestSeriesCompletePopup(Clone) OnButtonClose\nwait\n"
			+ "tap MainRoot OnCollection\nwait\ntap CollectionSeries 1\nwait\ntap QuestSeries(Clone) OnReceive\nwait\n"
			+ "tap QuestSeries(Clone) OnReceive\nwait\nscreen", device));
		string kept = System.IO.File.ReadAllText(state);

		Assert.Contains("[popup csQuestItemGetPopup]", screens[0]);
		Assert.Contains("_labelName: \"A wet letter\"", screens[0]);
		Assert.StartsWith("QUEST", screens[1]);
		Assert.Contains("[page csQuestSeries]", screens[1]);
		Assert.DoesNotContain("code 400", screens[1]);
		Assert.Contains("\"QuestItems\":{\"1\":1,\"2\":1}", kept);
		Assert.Contains("\"ReceivedSeries\":[\"1\"]", kept);
		Assert.Contains("\"UnlockedAnother\":[\"15_01_01\"]", kept);
		Assert.Contains("\"AsPoint\":0", kept);
	}
}
