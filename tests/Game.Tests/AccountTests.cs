/*
 * Drives a returning player through the options popup and the help scene by tapping the game's own
 * handlers, then checks what the test server logged or stored and what a fresh boot on the same
 * documents folder reads back.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Options and help, through the game's own handlers.
public class AccountTests
{
	static csGameManager GM { get { return C.GM(); } }

	static GameServer.User Me(GameHost host)
	{
		return host.Server.Users[GM.GameInfo.UserInfo.UserID];
	}

	// The help scene, by the map's help button.
	static GameHost ToHelp()
	{
		GameHost host = Play.ReturningPlayer();
		host.Tap("_viaCoverFlowController OnHelp");
		host.Run("wait");
		return host;
	}

	[Fact]
	public void OptionsSurviveARestart()
	{
		string documents = Play.NewDocuments();
		GameHost host = Play.ToMap(documents);
		csThiefOptionPopup.GetPopupWithTitle("Options");
		host.Run("set MutableOption01BGMSlider/_slider 0.2");
		host.Tap("MutableOption06PushSwitch OnSwitch");
		host.Run("wait");
		host.Tap("MutableOptionPopup(Clone) OnClose");
		// One tap on the push switch turned push off, which the server's user record holds as "0".
		Assert.Equal("0", Me(host).PushStatus);

		// A new boot on the same documents folder must read the slider and switch back from what
		// was saved.
		Play.Boot(documents).Run("wait");
		Assert.Equal(0.2f, GM.GameInfo.Bgm, 3);
		Assert.False(GM.GameInfo.Push);
	}

	[Fact]
	public void HelpShowsTheServersQuestionsAndLegalPages()
	{
		GameHost host = ToHelp();
		Assert.Contains("/apiHelp/getQuestionAndAnswerList", host.Server.Log);
		Assert.Contains(GameHost.Find("HelpPage(Clone)").GetComponentsInChildren<UILabel>(), l => l.text == "What are stardust tickets?");
		host.Tap("HelpPage(Clone) OnPrivacyPolicy");
		host.Run("wait");
		Assert.EndsWith("/webview/privacy", csWebView.LoadedUrls.Last());
	}
}
