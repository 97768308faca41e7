using UnityEngine;

using P31RestKit;

/// <summary>
/// This scene only runs the startup shared through csSceneBase.
/// </summary>
public class csTop : csSceneBase {
		protected override void Start(){
				base.Start();
		}
}
