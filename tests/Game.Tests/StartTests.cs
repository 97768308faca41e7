using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	// The terms refused stay asked, their page is shown, and once agreed the game downloads, registers the
	// user and goes on to the map.
	[Fact]
	public void FirstStartRegistersAndReachesTheMap()
	{
		GameHost host = Play.Boot();
		Assert.Equal("LOGIN", Play.Scene);
		host.Tap("CheckTermPopup(Clone) OnNO");
		Assert.True(csCheckTermPopup.IsNeedTerms());
		Assert.NotNull(GameHost.Find("CheckTermPopup(Clone)"));
		host.Tap("CheckTermPopup(Clone) OnShowTerm");
		Assert.EndsWith("/webview/terms", csWebView.LoadedUrls.Last());

		host.Tap("CheckTermPopup(Clone) OnAgree");
		host.Run("wait");

		Assert.False(csCheckTermPopup.IsNeedTerms());
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Single(host.Server.Users);
		Assert.True(System.IO.File.Exists(ResourcesLoadFromLocal.pathForDocumentsFile("XML/t_string.zxt")));
	}
}
