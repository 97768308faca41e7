/*
 * Title scene: forwards Awake, Start and Update to csSceneBase, adding nothing.
 */
using UnityEngine;

using P31RestKit;

public class csTitle : csSceneBase
{
	protected override void Awake(){
		base.Awake();
	}
	protected override void Start(){
		base.Start();
	}
	protected override void Update(){
		base.Update();
	}
}
