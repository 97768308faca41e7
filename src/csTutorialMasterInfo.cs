/*
 * Holds one tutorial master row: index, id, scene, the trigger type with its detail text, and what
 * the flow does afterward. The row can be built from typed values or from a string dictionary. The
 * dictionary constructor fills defaults for any missing key, converts the text into the two enums,
 * and passes everything to Init, as the typed constructor does.
 */
using System;
using System.Collections.Generic;

public class csTutorialMasterInfo
{
    /// <summary>
    /// Count is a sentinel. It bounds the name-matching loop in the dictionary constructor and
    /// marks a start_type text that matched no name.
    /// </summary>
    public enum StartType
    {
        Prefab = 0,
        Scene,
        Button,
        Select,
        Popup,

        Doubt,
        FinishTutorial,
        TutorialId,
        Item,
        Option,
        ScenarioActionId,
        ScenarioPage,
        ScenarioEnd,
        Network,
        HPZero,
        MapFirstTime,
        SelectDoubts,
        ReinvestigationZero,
        ThiefFirstClear,
        ThiefFirstSSList,
        SelectTrueDoubts,
        Detect2SelectLiar,
        Detect2SelectSpeech,
        Detect2LiarsFromBadEnding,
        Detect2ShowMap,
        Detect2MapClearFile00,
        Detect2MapDetailPageClearFile00,
        Detect2EnterBoughtFreeStageEnding,
        Detect2MapSaleFile,
        SumatoriSelectLiar,
        SumatoriSelectSpeech,
        SumatoriLiarsFromBadEnding,
        SumatoriShowMap,
        SumatoriMapClearFile00,
        SumatoriMapDetailPageClearFile00,
        SumatoriEnterBoughtFreeStageEnding,
        SumatoriMindLiar,
        Story,
        UseCoin,

        Count,
    }

    public enum FlowType
    {
        Pause = 0,
        Continue,
        Stop,
    }

	private int _idx;
	private string _tutorialMasterId;
	private string _scene;
    private StartType _startType;
	private string _typeDetail;
    private FlowType _flow;

	public csTutorialMasterInfo(int idx, string tutorialMasterId, string scene, StartType startType, string typeDetail, FlowType flow)
	{
		Init(idx, tutorialMasterId, scene, startType, typeDetail, flow);
	}

	/// <summary>
	/// A null or empty dictionary returns before Init, leaving the enum fields at their zero values
	/// (Prefab and Pause) and the strings null. A non-empty dictionary without a flow key gets Stop
	/// instead.
	/// </summary>
	public csTutorialMasterInfo(Dictionary<string, string> dic)
	{
		if (dic == null || dic.Count == 0)
		{
			return;
		}

        int idx = 0;
        string tutorialMasterId = string.Empty;
        string scene = string.Empty;
        StartType startType = StartType.Prefab;
        string typeDetail = string.Empty;
        FlowType flow = FlowType.Stop;

		if (dic.ContainsKey("idx"))
		{
			idx = csAssistFunc.ToInt(dic["idx"]);
		}

		if (dic.ContainsKey("tutorial_master_id"))
		{
			tutorialMasterId = dic["tutorial_master_id"];
		}

		if (dic.ContainsKey("scene"))
		{
			scene = dic["scene"];
		}

		if (dic.ContainsKey("start_type"))
		{
			// Matching is exact and case-sensitive against each name before Count, so "scene"
			// stays Count while "Scene" gives Scene.
			startType = StartType.Count;

			string startTypeStr = dic["start_type"];
			for (int i = 0 ; i < (int)StartType.Count ; i++)
			{
				StartType sType = (StartType)i;
				if (startTypeStr.Equals(sType.ToString()))
				{
					startType = sType;
					break;
				}
			}
		}

		if (dic.ContainsKey("type_detail"))
		{
			typeDetail = dic["type_detail"];
		}

		if (dic.ContainsKey("flow"))
		{
			// Unlike start_type, the flow text goes through Enum.Parse, so an unknown name throws
			// instead of falling back.
			flow = (FlowType)System.Enum.Parse(typeof(FlowType), dic["flow"]);
		}

		Init(idx, tutorialMasterId, scene, startType, typeDetail, flow);
	}

	public int Idx
	{
		get { return _idx; }
	}

	public string TutorialMasterId
	{
		get { return _tutorialMasterId; }
	}

	public string Scene
	{
		get { return _scene; }
	}

	public StartType StartTutorialType
	{
		get { return _startType; }
	}

	public string TypeDetail
	{
		get { return _typeDetail; }
	}

	public FlowType Flow
	{
		get { return _flow; }
	}

	public void Init(int idx, string tutorialMasterId, string scene, StartType startType, string typeDetail, FlowType flow)
	{
		_idx = idx;
		_tutorialMasterId = tutorialMasterId;
		_scene = scene;
		_startType = startType;
		_typeDetail = typeDetail;
		_flow = flow;
	}
}
