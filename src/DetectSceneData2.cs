/// <summary>
/// Extends the scene record with a part type and a part-start flag, both fixed at construction: the
/// part type is converted from its string form by csStoryDatasDetect, and the flag is true only
/// when the string is exactly "1".
/// </summary>
public class DetectSceneData2 : DetectSceneData {

    // コンストラクタ
    public DetectSceneData2(string sceMasterId, string sceneTitle, string sceneSubTitle, string sceType, 
            string edType, string routeEdFlag, string sceneEdFlag, string stageEdFlag, int consumeHp,
            string partType, string partStartFlag)
	: base(sceMasterId, sceneTitle, sceneSubTitle, sceType, edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumeHp)
	{
        PartType = csStoryDatasDetect.ConvertPartTypeFromString (partType);
        IsPartStartFlag = partStartFlag.Equals ("1");
    }

    public DetectScenarioType PartType { get; private set; }

    public bool IsPartStartFlag { get; private set; }
}
