using UnityEngine;

public class csStoryMapThiefMapBase : csFullSCComponentBase
{
	public delegate void GetUnreadNoticeCount(int count);

	public delegate void GetUnreadGachaCount(int login, int stardust, int mission);

	public delegate void FinishedHideAnimation();

	public delegate void FinishedHideAnimationWithNetaId(string netaId);

	protected bool _isPageEnabled;

	[SerializeField]
	private Animation _anim;

	protected string _strHideAniTemp;

	public event csStoryMapThiefMapBase.GetUnreadNoticeCount evGetUnreadNoticeCount;

	public event csStoryMapThiefMapBase.GetUnreadGachaCount evGetGachaCount;

	public event csStoryMapThiefMapBase.FinishedHideAnimation evFinishedHideAni;

	public event csStoryMapThiefMapBase.FinishedHideAnimationWithNetaId evFinishedHideAniWithNetaId;

	public bool IsPageEnabled
	{
		get
		{
			return this._isPageEnabled;
		}
	}

	protected virtual void Update()
	{
	}

	public virtual void showAnimation()
	{
		this.showAnimationWithNetaId(null);
	}

	public virtual void showAnimationWithNetaId(string netaId)
	{
		// A later hide call overwrites this with its own netaId, null from the parameterless
		// overload.
		this._strHideAniTemp = netaId;
		// Calling this on an already active page only overwrites the stored netaId; the "Show"
		// clip is not restarted.
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
			this._anim.clip = this._anim.GetClip("Show");
			this._anim.Play();
		}
	}

	[SerializeField]
	private void evAniShow()
	{
		// The page counts as enabled only once the "Show" clip reaches this event, not when
		// showAnimation is called.
		this._isPageEnabled = true;
	}

	public virtual void hideAnimationFinishEvent()
	{
		this.hideAnimationFinishEvent(null);
	}

	protected void hideAnimationFinishEvent(string netaId)
	{
		this._strHideAniTemp = netaId;
		this._isPageEnabled = false;
		this._anim.clip = this._anim.GetClip("Hide");
		this._anim.Play();
	}

	[SerializeField]
	private void evAniHide()
	{
		// Runs when the "Hide" clip reaches its animation event; deactivating first means a
		// listener may call showAnimation again and replay the "Show" clip.
		base.gameObject.SetActive(false);
		if (this.evFinishedHideAniWithNetaId != null)
		{
			// Only one hide listener fires: with a netaId listener bound, evFinishedHideAni is
			// skipped even if it is also bound.
			this.evFinishedHideAniWithNetaId(this._strHideAniTemp);
		}
		else if (this.evFinishedHideAni != null)
		{
			this.evFinishedHideAni();
		}
	}

	protected void sendNoticeCount(int count)
	{
		if (this.evGetUnreadNoticeCount != null)
		{
			this.evGetUnreadNoticeCount(count);
		}
	}

	protected void sendGachaCount(int login, int stardust, int mission)
	{
		if (this.evGetGachaCount != null)
		{
			this.evGetGachaCount(login, stardust, mission);
		}
	}

	public virtual void scrollRight()
	{
	}

	public virtual bool isListTail()
	{
		return false;
	}

	public virtual void scrollLeft()
	{
	}

	public virtual bool isListHead()
	{
		return false;
	}
}
