/*
 * One scenario entry of a stage, which can link to a nested entry of the same shape.
 */
using System;
using UnityEngine;

public class DetectScenarioData
{
	public int Sort;
	public string IsLock;
	public DetectScenarioType Type;
	public string SceMasterId;
	public string SceStageTitle;
	public string SceThumbnail;
	public string SceStatus;
	public DetectScenarioData AnotherStory;
}
