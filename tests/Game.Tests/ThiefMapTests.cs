using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The THIEF cover-flow map: seasons and side stories picked from it, as a returning player sees them
// (a player who has read no scene yet goes straight into the first story; the map is drawn once one is read).
public class ThiefMapTests
{
	// A player on their second start, on the drawn map; `before` changes the user's state on the server first.
	static GameHost ToDrawnMap(Action<GameServer.User> before = null)
	{
		return Play.ReturningPlayer(before);
	}

	static csStoryMapThiefViaCoverFlowItem Card(string stageId)
	{
		return UnityEngine.Object.FindObjectsOfType<csStoryMapThiefViaCoverFlowItem>().Single(c => c.StageData.StageId == stageId);
	}

	// Runs frames until the scene is reached (or a bound), and gives the swap data it was entered with.
	static csLoadStorySwapData RunTo(GameHost host, string scene)
	{
		for (int i = 0; i < 600 && Play.Scene != scene; i++) host.Run("frames 1");
		return Play.Scene == scene ? C.GM().SwapData as csLoadStorySwapData : null;
	}

	[Fact]
	public void SeasonPickedOnTheMapReachesLoadStory()
	{
		string day;
		GameHost host;
		string[] maps = new string[3];
		// A day begun during the run brings the day's star-login popup again: the run is played again, all on the new day.
		do
		{
			day = DateTime.Now.ToString("yyyyMMdd");
			host = ToDrawnMap();
			maps[0] = host.Screen();
			EconomyTests.ToShop(host);
			host.Tap("ShopThiefMainPage(Clone) OnBack");
			host.Run("wait");
			maps[1] = host.Screen();
			host.Tap("_tutorialSide OnNext");
			EconomyTests.ToShop(host);
			host.Tap("ShopThiefMainPage(Clone) OnBack");
			host.Run("wait");
			maps[2] = host.Screen();
		}
		while (day != DateTime.Now.ToString("yyyyMMdd"));
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Contains("/apiMy/getMapUserState", host.Server.Log);
		// The unread side stories are listed as picks; their tutorial waits while the day's star-login popup is open.
		Assert.Contains("_labelTitle: \"Side story 1\"", maps[0]);
		Assert.DoesNotContain("_tutorial", maps[0]);
		// Back on the map with no popup open, the side tutorial shows (the gacha's never); tapped through, it stays away.
		Assert.Contains("_labelMessage: \"Tap here to read the side stories.\"", maps[1]);
		Assert.DoesNotContain("_tutorialGacha", maps[1]);
		Assert.DoesNotContain("_tutorial", maps[2]);

		host.Tap(Card("01_01_01").name + " OnPlayCurrent");

		csLoadStorySwapData swap = RunTo(host, "LOAD_STORY");
		Assert.NotNull(swap);
		Assert.Equal("01_01_01", swap.SceMasterId);
		Assert.Equal(1, swap.SceneInitType);
	}

	[Fact]
	public void SideStoryPickedFromTheMapReachesLoadStory()
	{
		GameHost host = ToDrawnMap();

		host.Tap("_viaCoverFlowController OnMoveSideStoryList");
		host.Run("frames 120");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<csAnotherStoryPage>());
		host.Tap("AnotherStoryListPage(Clone) OnPlay");

		csLoadStorySwapData swap = RunTo(host, "LOAD_STORY");
		Assert.NotNull(swap);
		Assert.Equal("01_01_03", swap.SceMasterId);
		Assert.Equal(8, swap.SceneInitType);
	}

	// Lock and purchase states come from the server's reply: a stage opens when the one before is read,
	// a paid season's stages cost its price until bought, an unpublished season's card refuses.
	[Fact]
	public void CardsFollowTheLockAndPurchaseStatesOfTheReply()
	{
		GameHost host = ToDrawnMap(u => u.StageStates["01_01_01"] = "read");

		Assert.Equal(ThiefStageData.StageStatus.read, Card("01_01_01").StageData.Status);
		Assert.Equal(ThiefStageData.StageStatus.unlock, Card("01_01_02").StageData.Status);
		Assert.Equal(ThiefStageData.StageStatus.locked, Card("04_01_02").StageData.Status);
		Assert.False(Card("04_01_02")._playBtn._button.enabled);
		Assert.Equal(200, Card("04_01_01").StageData.NeedCoin);
		Assert.Equal(0, Card("01_01_02").StageData.NeedCoin);

		// an unpublished season's card does nothing
		host.Tap(Card("06_01_01").name + " OnPlayCurrent");
		host.Run("frames 60");
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Null(GameHost.Find("Popup(Clone)"));
	}

	// The last season is one card: it opens the selection of its stages, a choice is tapped twice (marked, then confirmed).
	[Fact]
	public void LastChapterPickedFromTheSelectionReachesLoadStory()
	{
		GameHost host = ToDrawnMap();
		host.Tap(Card("05_01_01").name + " OnPlayCurrent");
		host.Run("frames 30");

		csStoryMapThiefSelectLastItem[] items = UnityEngine.Object.FindObjectsOfType<csStoryMapThiefSelectLastItem>();
		Assert.Equal(new[] { "05_01_01", "05_01_02" }, items.Select(i => i.Data.StageId).OrderBy(i => i));
		GameObject choice = items.Single(i => i.Data.StageId == "05_01_01").gameObject;
		host.Tap(choice.name + " OnTapStage");
		Assert.Equal("STORY_MAP", Play.Scene);
		host.Tap(choice.name + " OnTapStage");

		csLoadStorySwapData swap = RunTo(host, "LOAD_STORY");
		Assert.NotNull(swap);
		Assert.Equal("05_01_01", swap.SceMasterId);
	}

	[Fact]
	public void TooFewCoinsShowTheGamesOwnPopupAndStayOnTheMap()
	{
		GameHost host = ToDrawnMap();

		host.Tap(Card("04_01_01").name + " OnPlayCurrent");
		host.Run("frames 30");

		Assert.NotNull(UnityEngine.Object.FindObjectOfType<csNoCoinWithAddFreePopup>());
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Equal(100, C.GM().GameInfo.StatusInfo.Coin);
	}

	// A side story is locked until its key item is held, at the item's coins; it is bought once, its coins are gone, and it
	// plays.
	[Fact]
	public void LockedSideStoryCostsItsKeysCoins()
	{
		GameHost host = ToDrawnMap();
		GameServer.User user = host.Server.Users[C.GM().GameInfo.UserInfo.UserID];
		host.Tap("_viaCoverFlowController OnMoveSideStoryList");
		host.Run("frames 120");

		string list = GameHost.Find("_labelList").GetComponent<UILabel>().text;
		Assert.Contains("Side story 1\n", list);
		Assert.Contains("Side story 2 (100)", list);

		// with the option "use coins automatically" off, the game asks first
		C.GM().GameInfo.AutoUseTicket = false;
		host.Tap("AnotherStoryListPage(Clone) OnNext");
		host.Tap("AnotherStoryListPage(Clone) OnPlay");
		Assert.Contains(GameHost.Find("Popup(Clone)").GetComponentsInChildren<UILabel>(), l => l.text == "Use 1 coin(s) to read this story?");
		host.Tap("Popup(Clone) OnYes");

		csLoadStorySwapData swap = RunTo(host, "LOAD_STORY");
		Assert.Equal("01_01_04", swap.SceMasterId);
		Assert.Equal(100, swap.UsedHp);
		Assert.Equal(1, host.Server.Log.Count(p => p == "/apiShop/buyDirectItem"));
		Assert.Equal(0, user.FreeCoin + user.Coin);
		Assert.Equal(0, C.GM().GameInfo.StatusInfo.Coin);
		host.Run("wait");
		Assert.Equal("STORY", Play.Scene);
	}
}
