/*
 * Hides the texture in Awake, then waits until the story type leaves NONE. Only for a side story
 * does it fade the alpha to 1 at 2 per second, which takes about half a second.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// サイドストーリーの場合にフレームをフェードインする.
/// </summary>
public class csStoryThiefSideStoryFrameEnable : MonoBehaviour {

	/// <summary>
	/// シーン情報.
	/// </summary>
	[SerializeField] private csStory _story;

	private UITexture _tex ;

	void Awake() 
	{
		this._tex = GetComponent<UITexture>();
		if( null != this._tex )
			this._tex.alpha = 0f ;
	}

	// Use this for initialization
	IEnumerator Start() 
	{
		while(StoryType.NONE == _story.StorySceneType)
			yield return null;
			
		if(StoryType.SIDESTORY == _story.StorySceneType) 
		{
			float alpha = this._tex.alpha ;
			while( 1.0f > alpha )
			{
				alpha += 2f*Time.deltaTime;
				this._tex.alpha = alpha ;
				yield return null;
			}

			this._tex.alpha = 1.0f ;
		}
	}
}
