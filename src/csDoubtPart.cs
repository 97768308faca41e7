/*
 * Scene component whose Start only runs the base scene startup.
 */
using UnityEngine;

/// <summary>
/// 容疑者メイン
/// </summary>
public class csDoubtPart : csSceneBase {


	
	protected override void Start () {
		base.Start();
		
		
	}
}
