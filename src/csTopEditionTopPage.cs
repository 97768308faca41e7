using UnityEngine;

/// <summary>
/// Title page for the editions other than thief (detect, detect2, sumatori, money): after
/// TAP TO START (detect: after the notice round) it moves on to the edition's story map.
/// </summary>
public class csTopEditionTopPage : csTopProjectTopPage
{
	/// <summary>
	/// The story map is home: the title is not kept on the scene stack.
	/// </summary>
	protected override void MoveToStory()
	{
		GM.MoveSceneHome();
	}
}
