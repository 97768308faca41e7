/*
 * One selectable suspect card. It keeps the data set by the parent screen, loads its thumbnail and
 * read marker on Start, raises evTouchItem when touched, and fades its texture and sprites through
 * an iTween update callback.
 */
using UnityEngine;

public class csStoryResultDetect2ReinvestigationItem : MonoBehaviour
{
	#region Member
	[SerializeField] private UITexture _texture;
	[SerializeField] private UISprite _spritePlayed;
	[SerializeField] private UISprite _spriteButton;

	private ReinvestigationData _reinvestigationData;

	public delegate void TouchItem(csStoryResultDetect2ReinvestigationItem item);

	public event TouchItem evTouchItem;
	#endregion

	public ReinvestigationData Data
	{
		get { return _reinvestigationData; }
	}

	#region MonoBehaviour
	private void Start()
	{
		_spritePlayed.alpha = 0.0f;
		_spriteButton.alpha = 0.0f;
		// Start reads _reinvestigationData, so setData must run before the card first becomes
		// active.
		_spritePlayed.gameObject.SetActive(_reinvestigationData.IsRead);
		_texture.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _reinvestigationData.Thumbnail);
	}
	#endregion

	#region Public
	public void setData(ReinvestigationData data)
	{
		_reinvestigationData = data;
	}
	#endregion

	#region UI
	public void OnTouchItem()
	{
		if (evTouchItem != null)
			evTouchItem(this);
	}
	#endregion

	#region Animation
	public void DoAlpha(float from, float to, float delay = 0.0f, float duration = 0.2f)
	{
		_texture.alpha = from;
		// Stops any tween still running on this object, so the new fade replaces it.
		iTween.Stop(this.gameObject);
		iTweenManager.PlayWithHashTable(from, to, duration, delay, "evUpdateAlpha", iTween.EaseType.linear.ToString(),
										iTween.LoopType.none, this.gameObject, "evEndAlpha", this.gameObject);
	}
	private void evUpdateAlpha(float v)
	{
		float val = Mathf.Clamp01(v);
		_texture.alpha = val;
		// Sprites only ever gain alpha here. A fade from 1 to 0.5 dims the texture but leaves the
		// played marker and the button at full alpha.
		_spritePlayed.alpha = Mathf.Max(_spritePlayed.alpha, val);
		_spriteButton.alpha = Mathf.Max(_spriteButton.alpha, val);
	}
	private void evEndAlpha()
	{

	}
	#endregion
}
