using System.Linq;
using UnityEngine;
using Xunit;

// Jobs that written pages and popups carry to their end: a locked side story bought, a refused gacha draw, the HP repair,
// SUMATORI's characters, and a finished tutorial kept out at later starts.
public class WrittenPageTests
{
	static GameServer.User Me(GameHost host)
	{
		return host.Server.Users[C.GM().GameInfo.UserInfo.UserID];
	}

	// The THIEF another-story list: the locked side story (its key costs 100 coins; coins are used without asking by
	// default) is bought once, its coins are gone, and it plays.
	[Fact]
	public void ALockedSideStoryIsBoughtThenPlays()
	{
		GameHost host = Play.ReturningPlayer();
		GameServer.User user = Me(host);
		host.Tap("_viaCoverFlowController OnMoveSideStoryList");
		host.Run("frames 120");
		host.Tap("AnotherStoryListPage(Clone) OnNext");
		host.Tap("AnotherStoryListPage(Clone) OnPlay");
		for (int i = 0; i < 600 && Play.Scene != "LOAD_STORY"; i++) host.Run("frames 1");

		Assert.Equal("01_01_04", ((csLoadStorySwapData)C.GM().SwapData).SceMasterId);
		Assert.Equal(1, host.Server.Log.Count(p => p == "/apiShop/buyDirectItem"));
		Assert.False(host.Server.SideLocked(user, "01_01_04"));
		Assert.Equal(0, user.FreeCoin + user.Coin);
		Assert.Equal(0, C.GM().GameInfo.StatusInfo.Coin);
	}

	// A stardust draw the server refuses (the tickets were spent elsewhere) shows the server's message and ends the draw.
	[Fact]
	public void ARefusedGachaDrawShowsTheServersMessage()
	{
		GameHost host = Play.ReturningPlayer();
		host.Tap("_viaCoverFlowController OnMoveGacha");
		host.Run("wait");
		Me(host).Ticket = 0;
		host.Tap("GachaThiefMainPage(Clone) OnPlayStardustSingle");
		host.Run("wait");
		host.Tap("Popup(Clone) OnYes");
		host.Run("wait");

		Assert.Contains("\"Not enough stardust tickets.\"", host.Screen());
		Assert.Null(GameHost.Find("ThiefGachaStardustPopup(Clone)"));
	}

	// The HP repair with coins buys the HP item: HP is full again and its coins are taken, on the server and on screen.
	[Fact]
	public void HpRepairRefillsHpAndTakesItsCoins()
	{
		GameHost host = Play.ReturningPlayer(u => u.Hp = 1);
		GameServer.User user = Me(host);
		bool done = false;
		GameHandlerMoney.repairHp(false, () => done = true);
		host.Run("wait");
		host.Tap("CoinToHpFromShopPopup(Clone) OnAdd");
		host.Run("wait");

		Assert.True(done);
		Assert.Equal(5, user.Hp);
		Assert.Equal(5, C.GM().GameInfo.StatusInfo.HP);
		Assert.Equal(90, user.FreeCoin);
		Assert.Equal(90, C.GM().GameInfo.StatusInfo.Coin);
	}

	// SUMATORI's character introduction lists the edition's characters.
	[Fact]
	public void SumatoriCharacterPageListsTheCharacters()
	{
		string screen = Play.Host("SUMATORI", Play.EditionStart
			+ "tap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\ntap SumatoriInfoRoomPage(Clone) OnPressedIntroduceCharacter\nwait\nscreen");

		Assert.Contains("Ren Kisaragi (The Detective): A detective who never misses a lie.", screen);
		Assert.Contains("Mio Hayase (The Assistant): Met in the first chapter.", screen);
	}

	// A tutorial finished on the device is reported at the next start, which empties the device's list; the server's reply
	// keeps it out at the start after that too.
	[Fact]
	public void AFinishedTutorialIsNotOfferedAtTheThirdStart()
	{
		GameHost.StartServer(System.IO.Path.Combine(Play.Root, "data")).Users.Clear();
		string documents = Play.NewDocuments();
		Play.ToMap(documents);
		csFileManager.writeFile("tt.ztx", "TU00001");
		PlayerPrefs.Save();
		Play.Boot(documents).Run("wait");
		GameHost host = Play.Boot(documents);
		host.Run("wait");

		Assert.False(csTutorialManager.HaveTutorialWithType(csTutorialMasterInfo.StartType.ScenarioEnd));
	}
}
