/*
 * Adds the Sumatori part type and a part-start flag to the detect scene data; all other arguments
 * go straight to the base constructor.
 */
using UnityEngine;
using System;
using cpFunc.exData;


/// <summary>
/// サマトリー用のシーンデータ
/// </summary>
public class SumatoriSceneData : DetectSceneData
{
    public SumatoriScenarioType PartType
    {
        get;
        private set;
    }

    public bool IsPartStartFlag
    {
        get;
        private set;
    }

    public SumatoriSceneData(string sceMasterId, string sceneTitle, string sceneSubTitle, string sceType, string edType, string routeEdFlag, string sceneEdFlag, string stageEdFlag, int consumeHp, string partType, string partStartFlag)
        : base(sceMasterId, sceneTitle, sceneSubTitle, sceType, edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumeHp)
    {
        // Codes follow ConvertPartTypeFromString, e.g. "MR" gives MainInvestigate; only "1" sets
        // the start flag.
        PartType =  csStoryDatasSumatori.ConvertPartTypeFromString(partType);
        IsPartStartFlag = partStartFlag.Equals("1");
    }
}
