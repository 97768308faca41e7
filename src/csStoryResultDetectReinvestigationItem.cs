/*
 * Drives one suspect card in the reinvestigation grid. setData must come before Start, which uses
 * the data to show the read marker and load the card texture. Each frame, Update measures the
 * card's horizontal distance from the scroll view's parent. Beyond 1 unit it tweens the card's
 * brightness to 0.5, and within it back to 1. Touches are forwarded only while the card counts as
 * centered.
 */
using UnityEngine;

public class csStoryResultDetectReinvestigationItem : MonoBehaviour
{
	public delegate void TouchItem(ReinvestigationData data);

	private UIScrollView _scrollView;

	private Transform _scrollParent;

	[SerializeField]
	private UITexture _texCard;

	[SerializeField]
	private UISprite _spritePlayed;

	private ReinvestigationData _reinvestigationData;

	/// <summary>
	/// Starts true and flips only when the distance crosses the 1-unit threshold, so each crossing
	/// starts a single tween.
	/// </summary>
	private bool _isCenter = true;

	public event csStoryResultDetectReinvestigationItem.TouchItem evTouchItem;

	private void Start()
	{
		UIScrollView uIScrollView = NGUITools.FindInParents<UIScrollView>(base.transform);
		this._scrollView = uIScrollView;
		this._scrollParent = this._scrollView.transform.parent;
		if (this._reinvestigationData != null)
		{
			this._spritePlayed.gameObject.SetActive(this._reinvestigationData.IsRead);
			this._texCard.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + this._reinvestigationData.Thumbnail);
		}
	}

	private void Update()
	{
		Vector3 position = this._scrollParent.position;
		// The absolute distance: a card 1.3 units from the center counts as off-center and dims.
		float num = position.x - base.transform.position.x;
		if (num < 0f)
		{
			num *= -1f;
		}
		if (num > 1f)
		{
			if (this._isCenter)
			{
				iTween.Stop(base.gameObject);
				Color color = this._texCard.color;
				// Tweens from the current red channel to 0.5 over 0.15 seconds. Each step calls
				// evUpdateAlpha.
				iTweenManager.PlayWithHashTable(color.r, 0.5f, 0.15f, 0f, "evUpdateAlpha", "linear", base.gameObject);
				this._isCenter = false;
			}
		}
		else if (!this._isCenter)
		{
			iTween.Stop(base.gameObject);
			iTweenManager.PlayWithHashTable(this._texCard.color.r, 1f, 0.15f, 0f, "evUpdateAlpha", "linear", base.gameObject);
			this._isCenter = true;
		}
	}

	private void evUpdateAlpha(float val)
	{
		// Sets equal red, green and blue, a grey tint, with alpha left at 1.
		this._texCard.color = new Color(val, val, val);
	}

	public void setData(ReinvestigationData data)
	{
		this._reinvestigationData = data;
	}

	public void OnTouchItem()
	{
		// Off-center cards ignore touches.
		if (!this._isCenter)
		{
			return;
		}
		if (this.evTouchItem != null)
		{
			this.evTouchItem(this._reinvestigationData);
		}
	}
}
