/*
 * Holds the stage list for the DETECT projects and finds stages and scenarios by ID. A scenario ID
 * is split after its first eight characters, the length of "01_01_01": the front part names the
 * stage and the rest is a suffix. The stage is then found in FileDataList by an exact SceStageId
 * match. FileDataList must be set before any lookup, because the loops read it directly. Sale
 * state comes from StrSaleEndTime and the device clock, and seen-stage flags are kept in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryInfoDetect : StoryInfo
{
	private List<DetectFileData> fileDataList;
	private string _boughtFreeStageId;
	private string _saleEndTime;
	private string _nowSaleStageId;
	public List<DetectFileData> FileDataList
	{
		get
		{
			return this.fileDataList;
		}
		set
		{
			this.fileDataList = value;
		}
	}
	private List<StoryInfoDetect.SceneGroupInfo> _list = new List<StoryInfoDetect.SceneGroupInfo>();
	public List<StoryInfoDetect.SceneGroupInfo> ListGroup
	{
		get
		{
			return this._list;
		}
	}
	public string BoughtFreeStageId
	{
		get
		{
			return this._boughtFreeStageId;
		}
		set
		{
			this._boughtFreeStageId = value;
		}
	}
	public string StrSaleEndTime
	{
		get
		{
			return this._saleEndTime;
		}
		set
		{
			this._saleEndTime = value;
		}
	}
	public DateTime SaleEndTime
	{
		get
		{
			if (!string.IsNullOrEmpty(this.StrSaleEndTime))
			{
				return csTimeChecker.getInstance.getDateTimeFromStr(this.StrSaleEndTime);
			}
			// With no end time the Unix epoch is returned, which lies in the past, so
			// IsNowSaleTime is false.
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		}
	}
	public bool IsNowSaleTime
	{
		get
		{
			// A sale counts as running only while its end is after the device date and the
			// player's FreeCoin is zero.
			return this.SaleEndTime > csTimeChecker.getInstance.getDeviceDate() && C.GM().GameInfo.StatusInfo.FreeCoin == 0;
		}
	}
	public string NowSaleStageId
	{
		get
		{
			return this._nowSaleStageId;
		}
		set
		{
			this._nowSaleStageId = value;
		}
	}
	public void addSceneGroupData(StoryInfoDetect.SceneGroupInfo data)
	{
		if (data != null)
		{
			this._list.Add(data);
		}
	}
	public override void clearData()
	{
		// Base data is cleared first, then the group list; FileDataList and the sale fields are
		// kept.
		base.clearData();
		this._list.Clear();
	}
	public bool getCheckStageItem(string stageId)
	{
		if (string.IsNullOrEmpty(stageId))
		{
			return false;
		}
		// The key is a fixed prefix plus the stage ID passed through csAssistFunc.EncriptString,
		// so getCheckStageItem and setCheckStageItem must build it the same way. A missing key
		// reads as not checked.
		string key = csAssistFunc.EncriptString("kuserkeydetectnewstage" + stageId);
		return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 1;
	}
	public void setCheckStageItem(string stageId)
	{
		if (string.IsNullOrEmpty(stageId))
		{
			return;
		}
		string key = csAssistFunc.EncriptString("kuserkeydetectnewstage" + stageId);
		PlayerPrefs.SetInt(key, 1);
	}
	public DetectScenarioType GetScenarioType(string typeString)
	{
		// Null, empty and unknown labels all fall back to Request.
		if (string.IsNullOrEmpty(typeString))
		{
			return DetectScenarioType.Request;
		}
		switch (typeString)
		{
		case "予告":
			return DetectScenarioType.Preview;
		case "依頼":
			return DetectScenarioType.Request;
		case "調査":
			return DetectScenarioType.Investigate;
		case "第２の事件":
			return DetectScenarioType.SecondInvestigate;
		case "再調査":
			return DetectScenarioType.Reinvestigate;
		case "GG":
			return DetectScenarioType.Ending;
		case "BB":
			return DetectScenarioType.AnotherEnding;
		case "AS":
			return DetectScenarioType.AnotherStory;
		}
		return DetectScenarioType.Request;
	}
	public string ConvertSceMasterIdToStageId(string sceMasterId)
	{
		if (string.IsNullOrEmpty(sceMasterId))
		{
			return null;
		}
		// IDs shorter than the 14-character pattern give null. For example, "12_99_03_02_01" keeps
		// its first eight characters, "12_99_03", then _99_ becomes _01_, giving "12_01_03".
		if (sceMasterId.Length < "01_01_01_01_01".Length)
		{
			return null;
		}
		string text = sceMasterId.Remove("01_01_01".Length);
		return text.Replace("_99_", "_01_");
	}
	public DetectFileData GetFileData(string stageId)
	{
		// Returns the first stage whose SceStageId equals stageId, or null if none does. Every
		// entry's SceStageId must be non-null.
		for (int i = 0; i < this.fileDataList.Count; i++)
		{
			if (this.fileDataList[i].SceStageId.Equals(stageId))
			{
				return this.fileDataList[i];
			}
		}
		return null;
	}
	public DetectFileData GetFileDataWithSceMasterId(string sceMasterId)
	{
		// Scans every scenario of every stage and returns the stage holding the first exact
		// SceMasterId match.
		for (int i = 0; i < this.fileDataList.Count; i++)
		{
			for (int j = 0; j < this.fileDataList[i].ScenarioList.Length; j++)
			{
				if (this.fileDataList[i].ScenarioList[j].SceMasterId.Equals(sceMasterId))
				{
					return this.fileDataList[i];
				}
			}
		}
		return null;
	}
	public DetectFileData GetNextFileData(DetectFileData fileData)
	{
		// Collects the stages that have a real CoinId and finds the index of fileData. If fileData
		// is at index 2 and index 3 has a coin, index 3 is returned. If index 3 has none, or
		// fileData is last, the first coin stage is returned. If fileData is not in the list, num
		// stays -1, so index 0 is checked. With no coin stages at all the result is null.
		int num = -1;
		List<DetectFileData> list = new List<DetectFileData>();
		for (int i = 0; i < this.fileDataList.Count; i++)
		{
			if (!string.IsNullOrEmpty(this.fileDataList[i].CoinId) && !this.fileDataList[i].CoinId.Equals("-1"))
			{
				list.Add(this.fileDataList[i]);
			}
			if (this.fileDataList[i].Equals(fileData))
			{
				num = i;
			}
		}
		if (list.Count > 0)
		{
			if (num + 1 <= this.fileDataList.Count - 1)
			{
				if (string.IsNullOrEmpty(this.fileDataList[num + 1].CoinId) || this.fileDataList[num + 1].CoinId.Equals("-1"))
				{
					return list[0];
				}
				return this.fileDataList[num + 1];
			}
			return list[0];
		}
		return null;
	}
	public DetectScenarioData GetScenarioData(string sceMasterId)
	{
		// This uses the same stage-ID rule as ConvertSceMasterIdToStageId but skips its checks, so
		// sceMasterId must be non-null and at least eight characters long.
		string text = sceMasterId.Remove("01_01_01".Length);
		text = text.Replace("_99_", "_01_");
		DetectFileData fileData = this.GetFileData(text);
		if (fileData == null)
		{
			return null;
		}
		int num;
		for (num = 0; num < fileData.ScenarioList.Length; num++)
		{
			if (fileData.ScenarioList[num].SceMasterId.Equals(sceMasterId))
			{
				return fileData.ScenarioList[num];
			}
		}
		// With no exact match, the scenario master supplies the part type. The result is a copy of
		// the stage's scenario of that type, carrying the requested SceMasterId, so the stored
		// entry is left unchanged.
		DetectSceneData2 detect2Scenario = C.GM().StrMgr.SceMaster.getDetect2Scenario(sceMasterId);
		if (detect2Scenario == null)
		{
			return null;
		}
		DetectScenarioData scenarioDataWithType = this.GetScenarioDataWithType(text, detect2Scenario.PartType);
		if (scenarioDataWithType == null)
		{
			return null;
		}
		return new DetectScenarioData
		{
			IsLock = scenarioDataWithType.IsLock,
			Type = scenarioDataWithType.Type,
			SceMasterId = detect2Scenario.SceMasterId,
			SceStageTitle = scenarioDataWithType.SceStageTitle,
			SceStatus = scenarioDataWithType.SceStatus,
			SceThumbnail = scenarioDataWithType.SceThumbnail,
			Sort = scenarioDataWithType.Sort,
			AnotherStory = scenarioDataWithType.AnotherStory
		};
	}
	public DetectScenarioData GetScenarioDataWithType(string stageId, DetectScenarioType type)
	{
		DetectFileData fileData = this.GetFileData(stageId);
		if (fileData == null)
		{
			return null;
		}
		for (int i = 0; i < fileData.ScenarioList.Length; i++)
		{
			if (fileData.ScenarioList[i].Type == type)
			{
				return fileData.ScenarioList[i];
			}
		}
		return null;
	}
	public DetectScenarioData GetAnotherStoryData(string sceMasterId)
	{
		if (string.IsNullOrEmpty(sceMasterId))
		{
			return null;
		}
		// Here the stage ID is the first eight characters without the _99_ swap, and str is the
		// rest. An AnotherStory entry matches when its own suffix equals str.
		string text = sceMasterId.Remove("01_01_01".Length);
		string str = sceMasterId.Substring("01_01_01".Length);
		DetectFileData fileData = this.GetFileData(text);
		if (fileData == null)
		{
			return null;
		}
		for (int i = 0; i < fileData.ScenarioList.Length; i++)
		{
			if (fileData.ScenarioList[i].Type == DetectScenarioType.AnotherStory && fileData.ScenarioList[i].SceMasterId.Substring("01_01_01".Length).Equals(str))
			{
				return fileData.ScenarioList[i];
			}
		}
		return null;
	}
	public DetectScenarioData GetScenarioDataWithAnotherStory(string sceMasterId)
	{
		if (string.IsNullOrEmpty(sceMasterId))
		{
			return null;
		}
		// This works the other way round: it finds the stage that contains sceMasterId, then
		// returns the first non-AnotherStory scenario with the same suffix after the first eight
		// characters. sceMasterId must be at least eight characters long.
		string str = sceMasterId.Substring("01_01_01".Length);
		DetectFileData fileDataWithSceMasterId = this.GetFileDataWithSceMasterId(sceMasterId);
		if (fileDataWithSceMasterId == null)
		{
			return null;
		}
		for (int i = 0; i < fileDataWithSceMasterId.ScenarioList.Length; i++)
		{
			if (fileDataWithSceMasterId.ScenarioList[i].Type != DetectScenarioType.AnotherStory && !string.IsNullOrEmpty(fileDataWithSceMasterId.ScenarioList[i].SceMasterId) && fileDataWithSceMasterId.ScenarioList[i].SceMasterId.Substring("01_01_01".Length).Equals(str))
			{
				return fileDataWithSceMasterId.ScenarioList[i];
			}
		}
		return null;
	}
	public StoryInfoDetect()
	{
	}
	public class SceneGroupInfo
	{
		private string _groupId = string.Empty;
		private string _title = string.Empty;
		private string _thumbnail = string.Empty;
		private string _contents = string.Empty;
		private int _clearPt;
		private bool _isOpenFlag;
		public string GroupId
		{
			get
			{
				return this._groupId;
			}
		}
		public string Title
		{
			get
			{
				return this._title;
			}
		}
		public string Thumbnail
		{
			get
			{
				return this._thumbnail;
			}
		}
		public string Contents
		{
			get
			{
				return this._contents;
			}
		}
		public int clearPt
		{
			get
			{
				return this._clearPt;
			}
		}
		public bool IsOpen
		{
			get
			{
				return this._isOpenFlag;
			}
		}
		public SceneGroupInfo(string groupId, string title, string thumbnail, string contents, string clearPt, string strOpenFlag)
		{
			this._groupId = groupId;
			this._title = title;
			this._thumbnail = thumbnail;
			this._contents = contents;
			// Only an exact "Y" opens the group; strOpenFlag must be non-null.
			this._isOpenFlag = strOpenFlag.Equals("Y");
		}
	}
}
