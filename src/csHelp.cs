using UnityEngine;

public class csHelp : csSceneBase {

	// Use this for initialization
	protected override void Start () {
		// Adds no behaviour beyond csSceneBase.
		base.Start();
	
	}
}
