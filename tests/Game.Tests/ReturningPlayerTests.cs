// The server's state kept between starts (a returning player, a transfer to another device) and the reply fields
// that follow the user's state: what a play costs, the quiz's score, the store's receipts, the web pages.
using System.Linq;
using UnityEngine;
using Xunit;

public class ReturningPlayerTests
{
	const string Notices = "tap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\n";

	// Settings for starts that share a device (its documents) and the server's state file.
	static string[] Device(string id, string state)
	{
		return new[] { "GAME_DEVICE_ID=" + id, "GAME_DATA_PATH=" + state + "-" + id, "GAME_SERVER_STATE=" + state };
	}

	// Job 1: a second start of the host on the same device is the same user: the notices read and the first scene read
	// stay so, the map comes with the day's login gacha.
	[Fact]
	public void ASecondStartIsTheSameUser()
	{
		string[] device = Device("one", Play.NewDocuments() + ".json");
		string first = Play.Host("THIEF", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\n" + Notices
			+ "frames 300\ntap SelectThiefNormal(Clone) OnSelect01\nwait\nframes 600\nwait\nscreen", device);
		string second = Play.Host("THIEF", "wait\nscreen", device);

		Assert.StartsWith("STORY", Play.Screens(first)[0]);
		string map = Play.Screens(second)[0];
		Assert.StartsWith("STORY_MAP", map);
		Assert.Contains("[popup csThiefStarLoginPopop]", map);
		Assert.DoesNotContain("Welcome", map);
	}

	// Job 4: the code and password issued on device A move that user to device B (a wrong code is refused first); device A,
	// started again, is a new user who is shown the notices.
	[Fact]
	public void ATransferMovesTheUserToTheSecondDevice()
	{
		string state = Play.NewDocuments() + ".json";
		string[] a = Device("a", state), b = Device("b", state);
		const string ToHelp = Play.EditionStart + "tap DetectStoryMapPage(Clone) OnHelp\nwait\n";
		Play.Host("DETECT", ToHelp + "tap HelpPage(Clone) OnMoveDevice\nwait\nset inputAuthPass 12ab\ntap MoveDevicePage(Clone) OnOk\nwait", a);
		string[] enter = { "tap HelpPage(Clone) OnMoveDeviceTop\ntap MoveDeviceTop(Clone) OnMoveDevicePopup\nset MoveDevicePopup(Clone)/inputAuthCode ",
			"\nset MoveDevicePopup(Clone)/inputAuthPass 12ab\ntap MoveDevicePopup(Clone) OnOk\nwait\nscreen\n" };
		string moved = Play.Host("DETECT", ToHelp + enter[0] + "666667668" + enter[1] + enter[0] + "666667667" + enter[1] + "tap Popup(Clone) OnOk\nwait\nscreen", b);
		string again = Play.Host("DETECT", "wait\ntap TopPage(Clone) OnTapToStart\nwait\nscreen", a);

		string[] screens = Play.Screens(moved);
		Assert.Contains("lbAlert: \"The transfer code or the password is wrong.\"", screens[0]);
		Assert.DoesNotContain("lbAlert: \"The transfer code or the password is wrong.\"", screens[1]);
		Assert.StartsWith("LOGIN", screens[2]);
		Assert.Contains("Welcome", Play.Screens(again)[0]);
	}

	// Job 19: the quiz is scored by the answers given: both right gives the top rank, both wrong the lowest.
	[Fact]
	public void RightAndWrongQuizAnswersGetDifferentRanks()
	{
		string toQuiz = Play.SumatoriToQuiz + "tap StoryResultSumatoriQuiz(Clone) OnPlay\nwait\nframes 200\n";
		const string Answer = "tap _cards{0} OnButtonSelected\nwait\ntap StoryResultSumatoriQuizGame(Clone) OnNextQuestion\nwait\nframes 200\n";

		string right = Play.Host("SUMATORI", toQuiz + string.Format(Answer, 1) + string.Format(Answer, 2) + "screen");
		string wrong = Play.Host("SUMATORI", toQuiz + string.Format(Answer, 0) + string.Format(Answer, 0) + "screen");

		Assert.Contains("_spriteRank: sprite quiz_img_a", right);
		Assert.Contains("_spriteRank: sprite quiz_img_b", wrong);
	}

	// Job 7: a THIEF season paid with coins stays bought, and the coins stay spent, at the next start.
	[Fact]
	public void ASeasonBoughtWithCoinsStaysBought()
	{
		GameHost host = Play.ReturningPlayer(u => u.FreeCoin = 300);
		string documents = Application.persistentDataPath;
		host.Tap(Card("04_01_01").name + " OnPlayCurrent");
		host.Run("wait");

		Play.Boot(documents).Run("wait");

		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Equal(100, C.GM().GameInfo.StatusInfo.FreeCoin);
		Assert.Equal(0, Card("04_01_02").StageData.NeedCoin);
	}

	static csStoryMapThiefViaCoverFlowItem Card(string stageId)
	{
		return Object.FindObjectsOfType<csStoryMapThiefViaCoverFlowItem>().Single(c => c.StageData.StageId == stageId);
	}

	// Job 23: an order the store never sold (a made-up receipt left for the next login) adds no coins.
	[Fact]
	public void AMadeUpReceiptIsRefused()
	{
		string documents = Play.NewDocuments();
		GameHost first = Play.ToMap(documents);
		GameServer.User user = first.Server.Users[C.GM().GameInfo.UserInfo.UserID];
		user.Age = "30";
		PaymentChacker.SetPaymentInfo("coin_50", "GPA.1111-2222-3333-44444", "signature", "{\"orderId\":\"GPA.1111-2222-3333-44444\"}", true);
		PlayerPrefs.Save();

		GameHost host = Play.Boot(documents);
		host.Run("wait");

		Assert.Equal(0, user.Coin);
		Assert.DoesNotContain("GPA.1111-2222-3333-44444", user.ChargedOrders);
	}

	// Job 3: the terms page opened from the terms popup is loaded from the server and its words are shown.
	[Fact]
	public void TheTermsPageShowsItsWords()
	{
		string output = Play.Host("THIEF", "wait\ntap CheckTermPopup(Clone) OnShowTerm\nwait\nscreen");

		Assert.Contains("Page: \"Terms of use", output);
	}

	// Job 13 (MONEY): each play spends its scenes' HP at the server; the third play runs out after its first scene, so the
	// next scene's ready page opens the HP charge popup, which repairs HP with coins before the scene plays.
	[Fact]
	public void PlaysSpendTheHpUntilTheChargePopupOpens()
	{
		const string Select = "tap StoryMapMoneySeasonItem(Clone) OnItemSelect\nwait\ntap StoryMapMoneyStageItem(Clone) OnItemSelect\nwait\n"
			+ "tap MoneyStoryMapSelectStartPointPopup(Clone) OnMoveStartPoint\nframes 5\nwait\n";
		string play = "tap ReadyStoryPage(Clone) OnMoveStory\nwait\n" + string.Concat(Enumerable.Repeat(Play.Read, 6));
		string again = Select + "tap Popup(Clone) OnYes\nwait\n" + play;
		string state = Play.NewDocuments() + ".json";
		string output = Play.Host("MONEY", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\n"
			+ Select + play + "screen\n" + again + again + "screen\ntap ReadyStoryPage(Clone) OnMoveStory\nscreen\nwait", Device("one", state));
		string[] screens = Play.Screens(output);

		Assert.StartsWith("STORY_MAP", screens[0]);
		Assert.StartsWith("READY_STORY", screens[1]);
		Assert.Contains("[popup csHpChargePopupBase]", screens[2]);
		string kept = System.IO.File.ReadAllText(state);
		Assert.Contains("\"Hp\":4", kept);
		Assert.Contains("\"FreeCoin\":90", kept);
	}

	// Job 13: HP comes back one every half hour (t_keyitems) from when it fell: 65 minutes after it fell to 1 the next start
	// finds 3, and the next one is due 90 minutes after the fall.
	[Fact]
	public void HpComesBackWithTime()
	{
		System.DateTime fell = System.DateTime.Now.AddMinutes(-65);
		const string Format = "yyyy/MM/dd HH:mm:ss";
		Play.ReturningPlayer(u => { u.Hp = 1; u.HpFrom = fell.ToString(Format, System.Globalization.CultureInfo.InvariantCulture); });

		Assert.Equal(3, C.GM().GameInfo.StatusInfo.HP);
		Assert.Equal(fell.AddMinutes(90).ToString(Format, System.Globalization.CultureInfo.InvariantCulture), C.GM().GameInfo.StatusInfo.NextHPRecoveryDateTime);
	}

	// Job 13 (DETECT): the case 01_01_04 (a free side story) read up to its selection is not solved yet: the map's play menu
	// offers to go on with it, going on opens the liar selection, and the liar's lie challenged reads the clear scene.
	[Fact]
	public void TheMapLeadsToTheLiarPageAfterTheCasesStory()
	{
		const string Case = "tap DetectStoryMapPage(Clone) OnSubStory\nwait\ntap StoryMapDetectItem004 OnItemSelect\nwait\n";
		string[] screens = Play.Screens(Play.Host("DETECT", Play.EditionStart + Case + "tap _playMenu OnPlayStart\nwait\n"
			+ string.Concat(Enumerable.Repeat(Play.Read, 4)) + Case + "screen\ntap _playMenu OnPlayContinue\nwait\nscreen\n"
			+ "tap StoryResultDetectLiars(Clone) OnSelect02\nwait\ntap _speechItems0 OnSelectSpeech\nwait\ntap _speechItems0 OnSelectSpeech\nwait\nframes 60\nscreen"));

		Assert.Contains("_labelButtonContinue: \"Continue reading\"", screens[0]);
		Assert.Contains("[page csStoryResultDetectLiars]", screens[1]);
		Assert.Contains("ResultType=DetectLiars LiarId=01_01_04", screens[1]);
		// The cook's lie challenged: the case's clear scene is read.
		Assert.StartsWith("STORY\n", screens[2]);
		Assert.Contains("\"Case closed.\"", screens[2]);
	}

	// Job 23: the monthly cap of the user's age stays in force: coins bought this month up to near the cap leave too few
	// to buy the next pack, which the game refuses.
	[Fact]
	public void TheMonthlyCapOfTheAgeRefusesMoreCoins()
	{
		GameHost host = Play.ReturningPlayer(u =>
		{
			u.Age = "15";
			u.PayPossible = 5000;
			u.BoughtMonth = System.DateTime.Now.ToString("yyyyMM");
			u.BoughtInMonth = 4995;
		});
		host.Tap("_viaCoverFlowController OnMoveShop");
		host.Run("wait");
		host.Tap(GameHost.Find("ShopThiefMainPage(Clone)").name + " OnCoins");
		host.Run("wait");
		host.Tap("CoinListPopup(Clone) OnPressedTicketTab");
		try
		{
			Prime31.GoogleIAB.StandInPaidForTests = true;
			host.Tap("_items0 OnTouchItem");
			host.Run("wait");
		}
		finally { Prime31.GoogleIAB.StandInPaidForTests = false; }

		Assert.Equal(5, C.GM().GameInfo.StatusInfo.canBillingCoin);
		Assert.Equal(0, host.Server.Users[C.GM().GameInfo.UserInfo.UserID].Coin);
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == "This is over the amount you can still buy this month.");
	}

	// Job 31: the coin history lists the free coins a new user starts with, and a spend takes from them instead of being
	// listed as coins kept until today.
	[Fact]
	public void TheCoinHistoryListsTheCoinsStillKept()
	{
		GameHost host = Play.ReturningPlayer(u => { u.FreeCoin = 300; u.CoinRecord[0]["coin"] = 300; });
		host.Tap(Card("04_01_01").name + " OnPlayCurrent");
		host.Run("wait");
		host = Play.Boot(Application.persistentDataPath);
		host.Run("wait");
		host.Tap("_viaCoverFlowController OnHelp");
		host.Run("wait");
		host.Tap("HelpPage(Clone) OnGemHistroy");
		host.Run("wait");

		string history = string.Join("\n", Object.FindObjectsOfType<UILabel>().Select(l => l.text).Where(t => t.Contains("kept until")));
		Assert.Equal("100 coins, kept until " + System.DateTime.Now.AddDays(GameServer.Server.FreeCoinDays).ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture), history.Trim());
	}

	// Job 36: once the stage the server's prompt table names is read, the map opens the share prompt, once.
	[Fact]
	public void TheSharePromptOpensOnceAfterItsStage()
	{
		GameHost host = Play.ReturningPlayer(u => u.StageStates["01_01_01"] = "read");
		Assert.NotNull(Object.FindObjectOfType<csShareSnsPopup>());

		Play.Boot(Application.persistentDataPath).Run("wait");
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Null(Object.FindObjectOfType<csShareSnsPopup>());
	}

	// Job 9 (DETECT2): on a second start the free coins kept in the state (and their record) pay for a file as on the first.
	[Fact]
	public void ASecondStartPaysWithTheCoinsKept()
	{
		string[] device = Device("one", Play.NewDocuments() + ".json");
		Play.Host("DETECT2", Play.EditionStart, device);
		string output = Play.Host("DETECT2", "wait\ntap TopPage(Clone) OnTapToStart\nwait\ntap Detect2StoryMapPage(Clone) OnPressedPageNext\nwait\n"
			+ "tap StoryMapDetectItem011 OnItemSelect\nwait\ntap DetectStoryMapDetailPage(Clone) OnPressedBuyFileButton\nwait\nscreen\n"
			+ "tap BuyFilePopup(Clone) OnPressedConfirmButton\nwait\nscreen", device);
		string[] screens = Play.Screens(output);

		Assert.Contains("TicketCountLabel: \"100\"", screens[0]);
		Assert.StartsWith("STORY_MAP", screens[1]);
		Assert.DoesNotContain("[popup", screens[1]);
	}
}
