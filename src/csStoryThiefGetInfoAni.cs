/*
 * Plays the "ShowGetInfo" clip on start. When the clip reaches evAniFinished, it hands completion
 * to the owning get popup, which fires its callback and closes.
 */
using UnityEngine;

public class csStoryThiefGetInfoAni : MonoBehaviour {
	[SerializeField]
	private csStoryThiefGetPopupBase _popup = null;
	[SerializeField]
	private Animation _anim = null;

	// Use this for initialization
	void Start () {
		this.startAnimation();
	}

	public void startAnimation() {
		this._anim.clip = this._anim.GetClip("ShowGetInfo");
		this._anim.clip.frameRate = 0.0f;
		this._anim.Play();
	}

	[SerializeField]
	private void evAniFinished() {
		this._popup.evAniFinished();
	}
}
