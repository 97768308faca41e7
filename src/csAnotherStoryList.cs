/// <summary>
/// csAnotherStoryList.cs
/// Description:別の話一覧でのボタン動作
/// </summary>
using UnityEngine;

public class csAnotherStoryList : csSceneBase {



	// Use this for initialization
	protected override void Start () {
		// Adds no behaviour beyond csSceneBase.
		base.Start();
	}
	
}
