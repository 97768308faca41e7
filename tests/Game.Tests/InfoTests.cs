using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Age check, character info, the back key and tutorials, through the game's own handlers.
public class InfoTests
{
	static csGameManager GM { get { return C.GM(); } }

	static GameServer.User Me(GameHost host)
	{
		return host.Server.Users[GM.GameInfo.UserInfo.UserID];
	}

	// The map's shop button, the coin list, and a tap on its first product.
	static void TapFirstCoin(GameHost host)
	{
		EconomyTests.ToShop(host);
		host.Tap(GameHost.Find("ShopThiefMainPage(Clone)").name + " OnCoins");
		host.Run("wait");
		host.Tap("CoinListPopup(Clone) OnPressedTicketTab");
		host.Tap("_items0 OnTouchItem");
		host.Run("wait");
	}

	// The map's first stage played: its story header's menu (csStoryMenuMoney.OnCharInfo) opens the character room.
	static void OpenCharacterInfo(GameHost host)
	{
		host.Tap("ViaCoverFlowItem0000 OnPlayCurrent");
		host.Run("wait");
		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Run("frames 60");
		host.Tap("_optionMoneyMenu OnCharInfo");
		host.Run("frames 60");
	}

	// The text of a label, found by name or as "object/child".
	static string Text(string path)
	{
		string[] names = path.Split('/');
		Transform t = GameHost.Find(names[0]).transform;
		for (int i = 1; i < names.Length; i++) t = t.Find(names[i]);
		return t.GetComponent<UILabel>().text;
	}

	// The first purchase asks for the date of birth, and buys nothing though the store would pay; the server keeps
	// the age and the next tap goes on to the store.
	[Fact]
	public void TheAgeIsAskedBeforeTheFirstPurchaseAndKept()
	{
		GameHost host = Play.ReturningPlayer();
		try
		{
			Prime31.GoogleIAB.StandInPaidForTests = true;
			TapFirstCoin(host);
		}
		finally { Prime31.GoogleIAB.StandInPaidForTests = false; }
		Assert.Equal(0, Me(host).Coin);
		host.Tap("AgeVerificationPopup(Clone) OnSelectYear");
		host.Run("wait");
		host.Tap("SelectAgePopup(Clone) OnSelected");
		Assert.Equal("Born 1985/01", Text("_selectedAge"));
		int year = DateTime.Today.Year;
		host.Tap("AgeVerificationPopup(Clone) OnOK");
		host.Run("wait");

		// The age of the year the server counted in (a new year may begin while it is sent).
		Assert.Contains(Me(host).Age, new[] { (year - 1985).ToString(), (DateTime.Today.Year - 1985).ToString() });
		Assert.Equal(Me(host).Age, GM.GameInfo.UserInfo.Age);
		Assert.Equal(-1, GM.GameInfo.UserInfo.PayPossibleLimit);
		Assert.Null(GameHost.Find("AgeVerificationPopup(Clone)"));
		host.Tap("Popup(Clone) OnOk");
		host.Tap("_items0 OnTouchItem");
		host.Run("wait");
		Assert.Null(GameHost.Find("AgeVerificationPopup(Clone)"));
		Assert.Equal(0, Me(host).Coin);
	}

	// The age check's rule: without a chosen date nothing is sent and the popup stays.
	[Fact]
	public void AnAgeNeedsADate()
	{
		GameHost host = Play.ReturningPlayer();
		TapFirstCoin(host);
		int sent = host.Server.Log.Count(p => p == "/apiPayment/setAge");
		host.Tap("AgeVerificationPopup(Clone) OnOK");
		host.Run("wait");
		Assert.Equal(sent, host.Server.Log.Count(p => p == "/apiPayment/setAge"));
		Assert.Equal("", Me(host).Age);
		Assert.NotNull(GameHost.Find("AgeVerificationPopup(Clone)"));
	}

	// The character room shows who the user has met; a character's page marks the favourite on the server, and a
	// second tap clears it.
	[Fact]
	public void TheCharacterRoomShowsMetCharactersAndKeepsTheFavourite()
	{
		GameHost host = Play.ReturningPlayer();
		OpenCharacterInfo(host);
		Assert.Equal("Ren", Text("_personItems0/_labelName"));
		Assert.Equal("Unknown", Text("_personItems1/_labelName"));

		host.Tap("_personItems0 OnTouched");
		host.Run("wait");
		Assert.Equal("Kisaragi", Text("_labelNameLast"));
		Assert.Equal("Side story 1", Text("InformationPersonListItem0000/_titleLabel"));
		host.Tap("InformationPersonList(Clone) OnFavorite");
		host.Run("wait");
		Assert.Equal(1, Me(host).FavoCharNo);
		Assert.Equal(1, GM.GameInfo.StatusInfo.FavoCharNo);
		host.Tap("InformationPersonList(Clone) OnFavorite");
		host.Run("wait");
		Assert.Equal(0, Me(host).FavoCharNo);
		Assert.Equal(0, GM.GameInfo.StatusInfo.FavoCharNo);
	}

	// Its rule: a character opens once the stage that introduces them is read.
	[Fact]
	public void ACharacterOpensWithTheirStage()
	{
		GameHost host = Play.ReturningPlayer();
		Me(host).StageStates["01_01_01"] = "read";
		OpenCharacterInfo(host);
		Assert.Equal("Mio", Text("_personItems1/_labelName"));
		// Paged from the first character, the list holds only the next one's stages: none.
		host.Tap("_personItems0 OnTouched");
		host.Run("wait");
		host.Tap("InformationPersonList(Clone) OnArrowRight");
		host.Run("wait");
		Assert.Equal("Hayase", Text("_labelNameLast"));
		Assert.Null(GameHost.Find("InformationPersonListItem0000"));
	}

	// The back key closes the options popup.
	[Fact]
	public void TheBackKeyClosesTheOptions()
	{
		GameHost host = Play.ToMap();
		csThiefOptionPopup.GetPopupWithTitle("Options");
		host.Run("wait");
		host.Run("key escape");
		host.Run("wait");
		Assert.Null(GameHost.Find("MutableOptionPopup(Clone)"));
	}

	// Tutorials finished on the device (tt.ztx) are reported at the next start, which does not offer them again; the
	// file then holds those the server reports ended.
	[Fact]
	public void FinishedTutorialsAreReportedAtTheNextStart()
	{
		string documents = Play.NewDocuments();
		GameHost host = Play.ToMap(documents);
		csFileManager.writeFile("tt.ztx", "TU00001");
		PlayerPrefs.Save();
		host = Play.Boot(documents);
		host.Run("wait");
		Assert.Equal(new[] { "TU00001" }, Me(host).EndedTutorials);
		Assert.Equal("TU00001", csFileManager.readFile("tt.ztx"));
		Assert.False(csTutorialManager.HaveTutorialWithType(csTutorialMasterInfo.StartType.ScenarioEnd));
	}
}
