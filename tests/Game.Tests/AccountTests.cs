using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Account, notices, options and help, through the game's own handlers.
public class AccountTests
{
	static csGameManager GM { get { return C.GM(); } }

	static GameServer.User Me(GameHost host)
	{
		return host.Server.Users[GM.GameInfo.UserInfo.UserID];
	}

	// The help scene, as the map's help button moves to it.
	static GameHost ToHelp(string documents = null)
	{
		GameHost host = Play.ToMap(documents);
		GM.MoveScene(csGameManager.SceneState.HELP, new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 17));
		host.Run("wait");
		return host;
	}

	// A tap on the list row of that notice (its name holds spaces, so it is found by its notice).
	static void TapNotice(GameHost host, string nIdx)
	{
		csNoticeListItem row = UnityEngine.Object.FindObjectsOfType<csNoticeListItem>().Single(i => i.NoticeInfoData.NIdx == nIdx);
		row.SendMessage("OnClick");
		host.Run("frames 1");
	}

	static void Ok(GameHost host)
	{
		host.Tap("Popup(Clone) OnOk");
		host.Run("wait");
	}

	[Fact]
	public void TermsAreRefusedShownThenAgreed()
	{
		GameHost host = Play.Boot();
		host.Tap("CheckTermPopup(Clone) OnNO");
		Assert.True(csCheckTermPopup.IsNeedTerms());
		Assert.NotNull(GameHost.Find("CheckTermPopup(Clone)"));

		host.Tap("CheckTermPopup(Clone) OnShowTerm");
		Assert.EndsWith("/webview/terms", csWebView.LoadedUrls.Last());

		host.Tap("CheckTermPopup(Clone) OnAgree");
		host.Run("wait");
		Assert.False(csCheckTermPopup.IsNeedTerms());
		Assert.Single(host.Server.Users);
	}

	[Fact]
	public void NoticesPopUpOnceThenTheListReadsAndGivesTheItem()
	{
		GameHost host = Play.Boot();
		host.Tap("CheckTermPopup(Clone) OnAgree");
		host.Run("wait");
		Assert.Equal("Welcome", GameHost.Find("lbTitle").GetComponent<UILabel>().text);
		Ok(host);
		Ok(host);
		Ok(host);
		Assert.Equal(3, Me(host).ShownNotices.Count);

		csOptionMainPage.createFromFrefab();
		host.Run("wait");
		host.Tap("OptionMainPage(Clone) OnNoticeList");
		host.Run("wait");
		TapNotice(host, "3");
		host.Tap("NoticeGetItemPopup(Clone) OnPressedYesButton");
		host.Run("wait");
		Assert.Equal(1, Me(host).Items["1001"]);
		Ok(host);
		TapNotice(host, "2");
		Ok(host);
		Assert.Contains("2", Me(host).ReadNotices);
		Assert.Equal(0, GM.GameInfo.StatusInfo.UnreadNoticeCount);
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
		Assert.Equal("0", Me(host).PushStatus);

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

	[Fact]
	public void AnInquiryNeedsItsMessage()
	{
		GameHost host = Play.ToMap();
		csOptionMainPage.createFromFrefab();
		host.Run("wait");
		host.Tap("OptionMainPage(Clone) OnInquiry");
		host.Run("wait");
		host.Run("set _labelEmail me@example.com");
		host.Tap("WebInquiry(Clone) OnSend");
		Assert.DoesNotContain("/apiWebView/inquiry", host.Server.Log);

		host.Run("set _labelContent The map does not open.");
		host.Tap("WebInquiry(Clone) OnSend");
		host.Run("wait");
		Assert.Equal("The map does not open.", Me(host).Inquiries.Single()["content"]);
	}
}
