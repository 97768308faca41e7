/// <summary>
/// Story data for the money project. SceEndType maps the two-letter end type stored by setData to
/// the EndType enum, and a setData overload forwards the shared header fields to the base with the
/// season end flag set to false.
/// </summary>
public class csStoryDatasMoney : csStoryDatas
{
    public enum EndType
    {
        None,
        Dobon,
        Another,
        Normal,
        Bad,
        GoodSub,
        GoodMain,
        GoodSpecial,
    };

	public csStoryDatasMoney()
	{
     
	}

	~csStoryDatasMoney()
	{

	}

    /// <summary>カットパート種別</summary>
    public EndType SceEndType
    {
        get {
            EndType type = EndType.None;
            // Codes other than the seven listed, including the empty string left by clearData,
            // give None; for example, "GM" gives GoodMain.
            switch (_endType)
            {
                case "DD": type = EndType.Dobon; break;          // Dobon
                case "AR": type = EndType.Another; break;        // 別ルート
                case "NN": type = EndType.Normal; break;         // ノーマル
                case "BB": type = EndType.Bad; break;            // Bad
                case "GS": type = EndType.GoodSub; break;        // 良エンドサブ
                case "GM": type = EndType.GoodMain; break;       // 良エンドメイン
                case "GE": type = EndType.GoodSpecial; break;    // 良エンド特殊
            }
            return type;
        }
    }

	public void setData(string sceneMasterId, string stageTitle, string stageSubTitle,
        string sceneSubTitle, bool stageEndFlag, bool sceneEndFlag, bool routeEndFlag,
        string stageEndType, bool firstBadEndFlag, int doubtSuccesssCount, int doubtMaxCount, bool doubtsFlag)
	{
        setData(sceneMasterId, stageTitle, stageSubTitle, sceneSubTitle, stageEndFlag, sceneEndFlag, routeEndFlag, false, stageEndType, firstBadEndFlag);
	}

	public override void clearData()
	{
        base.clearData();
	}

}
