/*
 * Play/pause button. It polls the global AutoPlay setting like csStoryAutoPlayBtn, swaps its play
 * and pause sprites and passes the new value to csStory when the setting changes. It has no
 * tweens.
 */
using UnityEngine;

public class csStoryAutoPlayBtn02 : MonoBehaviour
{
	private const string kSpriteNameOn = "btn_story_auto_on";
	private const string kSpriteNameOff = "btn_story_auto_off";
	private const string kSpriteNamePauseOn = "btn_story_stop_off";
	private const string kSpriteNamePauseOff = "btn_story_stop_on";

	[SerializeField]
	private UISprite _spritePlay;

	[SerializeField]
	private UISprite _spritePause;

	[SerializeField]
	private csColorUpdater _colorUpdate;

	private csGameManager GM;
	private bool isAutoPlay;
	private csStory _story;

	void Awake()
	{
		GM = C.GM();
		// The cached value starts as the inverse so the first Update sets both sprites.
		isAutoPlay = !GM.GameInfo.AutoPlay;

		_story = FindObjectOfType<csStory>();
	}

	void Update()
	{
		if(isAutoPlay == GM.GameInfo.AutoPlay) {
			return;
		}
		
		isAutoPlay = GM.GameInfo.AutoPlay;

		if(isAutoPlay) {
			_spritePlay.spriteName = kSpriteNameOn;
			_spritePause.spriteName = kSpriteNamePauseOn;
			_story.setSettingAutoPlay(isAutoPlay);
		}
		else {
			_spritePlay.spriteName = kSpriteNameOff;
			_spritePause.spriteName = kSpriteNamePauseOff;
			_story.setSettingAutoPlay(isAutoPlay);
		}
	}

	public void OnTouchBtn()
	{
		GM.GameInfo.AutoPlay = !GM.GameInfo.AutoPlay;
	}
}
