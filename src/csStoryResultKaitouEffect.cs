/*
 * Declares two serialized labels on a story result view and adds no behavior.
 */
using UnityEngine;

public class csStoryResultKaitouEffect : csStoryResultBase
{
	[SerializeField]
	private UILabel _labelResult;

	[SerializeField]
	private UILabel _labelChangePoint;
}
