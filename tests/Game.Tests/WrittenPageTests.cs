using System.Linq;
using UnityEngine;
using Xunit;

// Jobs that written pages and popups carry to their end: a refused gacha draw and SUMATORI's characters.
public class WrittenPageTests
{
	static GameServer.User Me(GameHost host)
	{
		return host.Server.Users[C.GM().GameInfo.UserInfo.UserID];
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

	// SUMATORI's character introduction lists the edition's characters.
	[Fact]
	public void SumatoriCharacterPageListsTheCharacters()
	{
		string screen = Play.Host("SUMATORI", Play.EditionStart
			+ "tap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\ntap SumatoriInfoRoomPage(Clone) OnPressedIntroduceCharacter\nwait\nscreen");

		Assert.Contains("Ren Kisaragi (The Detective): A detective who never misses a lie.", screen);
		Assert.Contains("Mio Hayase (The Assistant): Met in the first chapter.", screen);
	}
}
