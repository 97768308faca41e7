/*
 * Adds nothing to the base lifecycle. initData takes csMissionKaitouSwapData and has an empty
 * body.
 */
using UnityEngine;

public class csMissionKaitouType2 : csFullSCComponentBase
{
	[SerializeField]
	private UILabel _labelTEST;

	public csMissionKaitouType2() : base()
	{

	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	public void initData(csMissionKaitouSwapData data)
	{
		
	}
}
