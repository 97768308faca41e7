using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A quest (investigation spot) on the quest map: where it is, what can be found there, the work
/// levels it can be done at, and whether the character is out on it (Run, until finishdate).
/// </summary>
public class csQuestInfo
{
	public enum StatusType
	{
		Wait,
		Run,
	}

	/// <summary>
	/// A way to do the quest: its level, the points it costs and how long it takes.
	/// </summary>
	public class Work
	{
		public string name = string.Empty;
		public int workLevel;
		public int consumedAsPoint;
		public int requiredSeconds;

		public int hours()
		{
			return requiredSeconds / 3600;
		}

		public int minutes()
		{
			return (requiredSeconds / 60) % 60;
		}

		public int seconds()
		{
			return requiredSeconds % 60;
		}
	}

	public string questId = string.Empty;
	public string questTitle = string.Empty;
	public string questBg = string.Empty;
	public float x;
	public float y;
	public DateTime finishdate;
	public StatusType status = StatusType.Wait;
	public List<csQuestItemInfo> itemList = new List<csQuestItemInfo>();
	public List<Work> works = new List<Work>();
}
