// The server's state kept between starts (a returning player, a transfer to another device) and the reply fields
// that follow the user's state: what a play costs, the quiz's score, the month's cap of the store.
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

	// A second start of the host on the same device is the same user: the terms agreed, the notices read and the first
	// scene read stay so, the map comes with the day's login gacha.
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
		Assert.DoesNotContain("CheckTermPopup", map);
		Assert.DoesNotContain("Welcome", map);
	}

	// The code and password issued on device A move that user to device B (a code of other characters and a wrong code
	// are refused first); device A, started again, is a new user who is shown the notices. On device C, the pair is refused
	// 25 hours after its issue (the time set back in the server's state, put back after).
	[Fact]
	public void ATransferMovesTheUserToTheSecondDevice()
	{
		string state = Play.NewDocuments() + ".json";
		string[] a = Device("a", state), b = Device("b", state), c = Device("c", state);
		const string ToHelp = Play.EditionStart + "tap DetectStoryMapPage(Clone) OnHelp\nwait\n";
		Play.Host("DETECT", ToHelp + "tap HelpPage(Clone) OnMoveDevice\nwait\nset inputAuthPass 12ab\ntap MoveDevicePage(Clone) OnOk\nwait", a);
		string[] enter = { "tap HelpPage(Clone) OnMoveDeviceTop\ntap MoveDeviceTop(Clone) OnMoveDevicePopup\nset MoveDevicePopup(Clone)/inputAuthCode ",
			"\nset MoveDevicePopup(Clone)/inputAuthPass 12ab\ntap MoveDevicePopup(Clone) OnOk\nwait\nscreen\n" };
		string issued = System.IO.File.ReadAllText(state);
		System.IO.File.WriteAllText(state, System.Text.RegularExpressions.Regex.Replace(issued, "\"MovePassTime\":\"[^\"]*\"", "\"MovePassTime\":\"" + System.DateTime.Now.AddHours(-25).ToString("s") + "\""));
		string late = Play.Host("DETECT", ToHelp + enter[0] + "666667667" + enter[1], c);
		System.IO.File.WriteAllText(state, issued);
		string moved = Play.Host("DETECT", ToHelp + enter[0] + "666-667" + enter[1] + enter[0] + "666667668" + enter[1] + enter[0] + "666667667" + enter[1] + "tap Popup(Clone) OnOk\nwait\nscreen", b);
		string again = Play.Host("DETECT", "wait\ntap TopPage(Clone) OnTapToStart\nwait\nscreen", a);

		string[] screens = Play.Screens(moved);
		Assert.Contains("lbAlert: \"The code is letters and digits only.\"", screens[0]);
		Assert.Contains("lbAlert: \"The transfer code or the password is wrong.\"", screens[1]);
		Assert.DoesNotContain("lbAlert: \"The transfer code or the password is wrong.\"", screens[2]);
		Assert.StartsWith("LOGIN", screens[3]);
		Assert.Contains("Welcome", Play.Screens(again)[0]);
		Assert.Contains("lbAlert: \"The transfer code or the password is wrong.\"", Play.Screens(late)[0]);
	}

	// The quiz is scored by the answers given: a right answer says the question's own message; both right gives the
	// top rank, whose ticket is one more coin, both wrong the lowest.
	[Fact]
	public void RightAndWrongQuizAnswersGetDifferentRanks()
	{
		string toQuiz = Play.SumatoriToQuiz + Play.SumatoriQuizPlay;
		const string Answer = "tap _cards{0} OnButtonSelected\nwait\nscreen\n" + Play.SumatoriQuizNext;

		string[] right = Play.Screens(Play.Host("SUMATORI", toQuiz + string.Format(Answer, 1) + string.Format(Answer, 2) + "wait\nscreen"));
		string wrong = Play.Host("SUMATORI", toQuiz + string.Format(Answer, 0) + string.Format(Answer, 0) + "wait\nscreen");

		Assert.Contains("_typeEffectContent: \"Right: the landlord lied.\"", right[0]);
		Assert.Contains("_spriteRank: sprite quiz_img_a", right[2]);
		Assert.Contains("_labelBeforeCoin: \"100\"", right[2]);
		Assert.Contains("_labelAfterCoin: \"101\"", right[2]);
		Assert.Contains("_spriteRank: sprite quiz_img_b", wrong);
	}

	// A THIEF season paid with coins (used without asking, the game's default) is played; it stays bought, and the
	// coins stay spent, at the next start.
	[Fact]
	public void ASeasonBoughtWithCoinsStaysBought()
	{
		GameHost host = Play.ReturningPlayer(u => u.FreeCoin = 300);
		string documents = Application.persistentDataPath;
		host.Tap(Card("04_01_01").name + " OnPlayCurrent");
		for (int i = 0; i < 600 && Play.Scene != "LOAD_STORY"; i++) host.Run("frames 1");
		Assert.Equal("04_01_01", ((csLoadStorySwapData)C.GM().SwapData).SceMasterId);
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

	// MONEY: each play spends its scenes' HP at the server; the third play runs out after its first scene, so the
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

	// The monthly cap of the user's age stays in force: coins bought this month up to near the cap leave too few
	// to buy the next pack, which the game refuses.
	[Fact]
	public void TheMonthlyCapOfTheAgeRefusesMoreCoins()
	{
		string month;
		GameHost host;
		// A month begun during the run starts the count again (the cap is then no longer near): the run is played again,
		// its purchases set in the new month.
		do
		{
			month = System.DateTime.Now.ToString("yyyyMM");
			host = Play.ReturningPlayer(u =>
			{
				u.Age = "15";
				u.PayPossible = 5000;
				u.BoughtMonth = month;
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
		}
		while (month != System.DateTime.Now.ToString("yyyyMM"));
		Assert.Equal(5, C.GM().GameInfo.StatusInfo.canBillingCoin);
		Assert.Equal(0, host.Server.Users[C.GM().GameInfo.UserInfo.UserID].Coin);
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == "This is over the amount you can still buy this month.");
	}

	// Once the stage the server's prompt table names is read, the map opens the share prompt, once.
	[Fact]
	public void TheSharePromptOpensOnceAfterItsStage()
	{
		GameHost host = Play.ReturningPlayer(u => u.StageStates["01_01_01"] = "read");
		Assert.NotNull(Object.FindObjectOfType<csShareSnsPopup>());

		Play.Boot(Application.persistentDataPath).Run("wait");
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Null(Object.FindObjectOfType<csShareSnsPopup>());
	}
}
