using Xunit;

// The rules of the result data (csStoryResultSwapData) as the THIEF edition builds it; the tests run THIEF in-process.
public class ResultTests
{
	static csStoryResultSwapData Season()
	{
		return new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.ThiefSeason);
	}

	[Fact]
	public void ThiefResultHoldsOnlyTheThiefDataAndIgnoresLiars()
	{
		csStoryResultSwapData data = Season();
		Assert.NotNull(data.ThiefData);
		Assert.Null(data.MoneyData);
		Assert.Null(data.DetectData);
		Assert.Null(data.SumatoriData);

		data.setLiarList("01_01_04", new System.Collections.Generic.List<csStoryResultLiarInfo>(), null);
		data.setLiarSelectResult("clear", 10);
		Assert.Null(data.LiarId);
		Assert.Null(data.LiarList);
		Assert.Null(data.SelectedResult);
	}

	[Fact]
	public void DoubtResultsCountPerfectAndNeverTakeCoins()
	{
		csStoryResultSwapData.Thief thief = Season().ThiefData;
		thief.addDoubtResultData("perfect", "30");
		thief.addDoubtResultData("miss", "-5");

		Assert.True(thief.ListDoubtResult[0].IsPerfect);
		Assert.Equal(30, thief.ListDoubtResult[0].AddCoin);
		Assert.False(thief.ListDoubtResult[1].IsPerfect);
		Assert.Equal(0, thief.ListDoubtResult[1].AddCoin);
	}

	[Theory]
	[InlineData(null, false)]
	[InlineData("", false)]
	[InlineData("0", false)]
	[InlineData("3", true)]
	public void AMissionIndexOfZeroOrNothingMeansNoMission(string idx, bool shown)
	{
		csStoryResultSwapData.Thief thief = Season().ThiefData;
		thief.setMissionData(idx, idx);
		Assert.Equal(shown, thief.IsMissionReview);
		Assert.Equal(shown, thief.IsMissionSns);
	}
}
