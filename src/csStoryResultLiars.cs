/*
 * Base for liar-selection views. Start calls sendGetLiarSelection, which is empty here and left
 * for subclasses. A subclass calls FinishLoad with the loaded lists, which stores them in the
 * global swap data, fills the portraits and plays the OP. The six hint and six select buttons map
 * to zero-based indexes 0 to 5 and call virtual hooks. OnPrev and OnReminisce record a
 * NextSceneType and reverse the OP, while evStartAnimation and evEndAnimation are empty hooks that
 * subclasses fill in.
 */
using System.Collections.Generic;
using UnityEngine;

public class csStoryResultLiars : csStoryResultBase
{
	protected enum NextSceneType
	{
		None,
		Prev,
		Reminisce,
		Speeches
	}

	private const string kANIKEY_OP = "LiarsOP";

	private const string kANIKEY_ED = "LiarsED";

	[SerializeField]
	private UITexture[] _texCharImg;

	[SerializeField]
	private Animation _animOP;

	/// <summary>
	/// Set by OnPrev and OnReminisce for subclasses' animation handlers to act on.
	/// </summary>
	protected csStoryResultLiars.NextSceneType _nextScene;

	/// <summary>
	/// Kept from Init for subclasses.
	/// </summary>
	protected csStoryResultSwapData _data;

	protected override void Start()
	{
		base.Start();
		this.sendGetLiarSelection();
	}

	public override void Init(csStoryResultSwapData data)
	{
		base.Init(data);
		this._data = data;
	}

	protected void FinishLoad(string liarId, List<csStoryResultLiarInfo> liarList, List<csStoryResultSpeechInfo> speechList)
	{
		// Writes the lists into GM.SwapData as csStoryResultSwapData.
		csStoryResultSwapData csStoryResultSwapData = GM.SwapData as csStoryResultSwapData;
		csStoryResultSwapData.setLiarList(liarId, liarList, speechList);
		// Stops at the shorter of liars and texture slots: 5 liars with 4 slots fill 4.
		for (int i = 0; i < liarList.Count && i < this._texCharImg.Length; i++)
		{
			this._texCharImg[i].mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[i].ThumbChar);
		}
		if (this._animOP != null)
		{
			this._animOP.Play();
		}
	}

	private void PlayAnimation(string aniKey, bool isReverse)
	{
		// Reverse play starts at the clip end at speed -1.8, about 1.8 times faster than forward
		// play.
		this._animOP.GetComponent<Animation>()[aniKey].speed = ((!isReverse) ? 1f : -1.8f);
		this._animOP.GetComponent<Animation>()[aniKey].time = ((!isReverse) ? 0f : this._animOP.GetComponent<Animation>()[aniKey].length);
		this._animOP.Play();
	}

	protected bool IsPlaying()
	{
		return this._animOP.isPlaying;
	}

	protected virtual void sendGetLiarSelection()
	{
	}

	public void OnPrev()
	{
		if (this.IsPlaying())
		{
			return;
		}
		this._nextScene = csStoryResultLiars.NextSceneType.Prev;
		this.PlayAnimation("LiarsOP", true);
	}

	public void OnInvestigateFile()
	{
		// Only checks the animation state and takes no further action.
		if (this.IsPlaying())
		{
			return;
		}
	}

	public void OnReminisce()
	{
		if (this.IsPlaying())
		{
			return;
		}
		this._nextScene = csStoryResultLiars.NextSceneType.Reminisce;
		this.PlayAnimation("LiarsOP", true);
	}

	/// <summary>
	/// idx is zero-based: OnHint01 passes 0 and OnHint06 passes 5.
	/// </summary>
	protected virtual void OnHint(int idx)
	{
	}

	public void OnHint01()
	{
		this.OnHint(0);
	}

	public void OnHint02()
	{
		this.OnHint(1);
	}

	public void OnHint03()
	{
		this.OnHint(2);
	}

	public void OnHint04()
	{
		this.OnHint(3);
	}

	public void OnHint05()
	{
		this.OnHint(4);
	}

	public void OnHint06()
	{
		this.OnHint(5);
	}

	/// <summary>
	/// idx is zero-based, matching OnSelect01 to OnSelect06.
	/// </summary>
	protected virtual void OnSelectLiar(int idx)
	{
	}

	public void OnSelect01()
	{
		this.OnSelectLiar(0);
	}

	public void OnSelect02()
	{
		this.OnSelectLiar(1);
	}

	public void OnSelect03()
	{
		this.OnSelectLiar(2);
	}

	public void OnSelect04()
	{
		this.OnSelectLiar(3);
	}

	public void OnSelect05()
	{
		this.OnSelectLiar(4);
	}

	public void OnSelect06()
	{
		this.OnSelectLiar(5);
	}

	public virtual void evStartAnimation()
	{
	}

	public virtual void evEndAnimation()
	{
	}
}
