using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartRegistersAndReachesTheMap()
	{
		GameHost host = Play.Boot();
		Assert.Equal("LOGIN", Play.Scene);
		Assert.NotNull(GameHost.Find("CheckTermPopup(Clone)"));

		host.Tap("CheckTermPopup(Clone) OnAgree");
		host.Run("wait");

		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Single(host.Server.Users);
		Assert.True(System.IO.File.Exists(ResourcesLoadFromLocal.pathForDocumentsFile("XML/t_string.zxt")));
	}

	[Fact]
	public void SecondStartFindsTheUserWithoutTerms()
	{
		string documents = Play.NewDocuments();
		GameHost first = Play.ToMap(documents);
		string id = first.Server.Users.Keys.Single();
		// A player who has read a scene (one who has read none is sent into the first story again).
		first.Server.Users[id].EndedScenes.Add("01_01_01_01_01");

		GameHost second = Play.Boot(documents);
		Assert.Null(GameHost.Find("CheckTermPopup(Clone)"));
		second.Run("wait");

		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Equal(id, second.Server.Users.Keys.Single());
		Assert.Equal(id, C.GM().GameInfo.UserInfo.UserID);
	}
}
