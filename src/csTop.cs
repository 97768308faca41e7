using UnityEngine;

using P31RestKit;

/// <summary>
/// The top page scene (reached after a retry or a move to the top): after the startup shared
/// through csSceneBase it starts its top page as the login does.
/// </summary>
public class csTop : csSceneBase {
		protected override void Start(){
				base.Start();
				csTopProjectTopPage topPage = ObjectPage.GetComponent<csTopProjectTopPage>();
				topPage.ShowTapToStart();
				topPage.StartTopPageAnimation();
		}
}
