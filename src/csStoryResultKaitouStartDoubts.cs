/*
 * Shows the doubt-part opening. Init sets the title and clears the pending choice. While the OP
 * animation plays, every button is ignored. Each choice records a NextSceneType and plays the OP
 * backwards, and evStartAnimation then performs the move for the recorded choice. OnNext asks
 * through a popup: yes leads to reminisce, no skips to the liars view. evEndAnimation hides the
 * bullet sprite only while no choice is pending.
 */
using UnityEngine;

public class csStoryResultKaitouStartDoubts : csStoryResultBase
{
	private enum NextSceneType
	{
		None,
		Prev,
		Reminisce,
		Liars
	}

	private const string kANIKEY_OP = "StartDoubtsOP";

	[SerializeField]
	private UILabel _labelTitle;

	[SerializeField]
	private UISprite _spriteBullet;

	[SerializeField]
	private Animation _animOP;

	private csStoryResultKaitouStartDoubts.NextSceneType _nextScene;

	private bool _isNext;

	public override void Init(csStoryResultSwapData data)
	{
		if (this._labelTitle != null)
		{
			this._labelTitle.text = "ダウトパート 嘘つきを探せ!";
		}
		this._nextScene = csStoryResultKaitouStartDoubts.NextSceneType.None;
	}

	private void PlayAnimation(bool isReverse)
	{
		// Reverse play starts at the clip end at speed -1.8, so it takes the clip length divided
		// by 1.8: a 0.9-second clip reverses in 0.5 seconds.
		this._animOP.GetComponent<Animation>()["StartDoubtsOP"].speed = ((!isReverse) ? 1f : -1.8f);
		this._animOP.GetComponent<Animation>()["StartDoubtsOP"].time = ((!isReverse) ? 0f : this._animOP.GetComponent<Animation>()["StartDoubtsOP"].length);
		this._animOP.Play();
	}

	private bool IsPlaying()
	{
		return this._animOP.isPlaying;
	}

	public void OnPrev()
	{
		if (this.IsPlaying())
		{
			return;
		}
		this._nextScene = csStoryResultKaitouStartDoubts.NextSceneType.Prev;
		this.PlayAnimation(true);
	}

	public void OnNext()
	{
		if (this.IsPlaying())
		{
			return;
		}
		csPopup.showPopupYESNO(string.Empty, string.Empty, GM.StrMgr.GetStringFromXML("ST000009"), delegate(string key)
		{
			this.OnReminisce();
		}, delegate(string key)
		{
			this.OnSkip();
		}, null, null);
	}

	public void OnSkip()
	{
		if (this.IsPlaying())
		{
			return;
		}
		this._nextScene = csStoryResultKaitouStartDoubts.NextSceneType.Liars;
		this.PlayAnimation(true);
	}

	public void OnReminisce()
	{
		if (this.IsPlaying())
		{
			return;
		}
		this._nextScene = csStoryResultKaitouStartDoubts.NextSceneType.Reminisce;
		this.PlayAnimation(true);
	}

	public void evStartAnimation()
	{
		// Acts on the choice stored by the button handlers. With None it does nothing.
		switch (this._nextScene)
		{
		case csStoryResultKaitouStartDoubts.NextSceneType.Prev:
			GM.MovePrevScene();
			break;
		case csStoryResultKaitouStartDoubts.NextSceneType.Reminisce:
			StoryResult.LoadReminisce();
			break;
		case csStoryResultKaitouStartDoubts.NextSceneType.Liars:
			this.LoadViewNoStack(csStoryResult.StoryResultType.KaitouLiars);
			break;
		}
	}

	public void evEndAnimation()
	{
		switch (this._nextScene)
		{
		case csStoryResultKaitouStartDoubts.NextSceneType.None:
			// With no choice pending, which is the case until a button records one, the bullet
			// sprite is hidden.
			this._spriteBullet.alpha = 0f;
			break;
		}
	}
}
