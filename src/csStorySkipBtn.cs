/*
 * Toggles a shared skip flag in the game info when touched and shows its state on a sprite, with
 * an optional pulsing alpha tween while the flag is on. Awake forces the flag off and subscribes
 * resetStatus to a named game-manager event, so other code can make the button re-read the flag.
 * OnDestroy removes that subscription.
 */
using UnityEngine;
using System.Collections;

public class csStorySkipBtn : MonoBehaviour {
	[SerializeField]
	private UISprite _sprite = null;
	[SerializeField]
	private csColorUpdater _colorUpdate = null;
	private csGameManager GM = null;

	/// <summary>
	/// Sprite names depend on the project constant. Both named projects share one pair of names,
	/// and every other project uses the default pair.
	/// </summary>
	public static string kSpriteNameOn {
		get {
			switch ( C.kPROJECT ) {
			case C.PROJECT.DETECT2 : return "btn_skip_on";
			case C.PROJECT.SUMATORI : return "btn_skip_on";
			default: return "img_auto";
			}
		}
	}

	public static string kSpriteNameOff {
		get {
			switch ( C.kPROJECT ) {
			case C.PROJECT.DETECT2 : return "btn_skip_off";
			case C.PROJECT.SUMATORI : return "btn_skip_off";
			default: return "img_auto_off";
			}
		}
	}


	void Awake() {
		this.GM = C.GM();
		this.GM.GameInfo.SkipON = false;
		this._sprite.spriteName = kSpriteNameOff;
		this.GM.registEvent("kobstoryautobtnstatus", this.gameObject, "resetStatus");
	}

	void OnDestroy() {
		this.GM.removeEvent("kobstoryautobtnstatus", this.gameObject, "resetStatus");
	}

	public void OnTouchBtn() {
		this.GM.GameInfo.SkipON = !this.GM.GameInfo.SkipON;
		this.resetStatus();
	}

	private void resetStatus() {
		if ( this.GM.GameInfo.SkipON) {
			this._sprite.spriteName = kSpriteNameOn;
			if ( this._colorUpdate != null ) {
				// Alpha is zeroed first, so the ping-pong tween between 0 and 0.5 always starts
				// from the same value after its 0.3 s delay, calling updateAlpha on the updater at
				// each step.
				this._colorUpdate.updateAlpha(0.0f);
				Hashtable _Hash = new Hashtable();
				_Hash.Add("from", 0.0f);
				_Hash.Add("to", 0.5f);
				_Hash.Add("time", 0.7f);
				_Hash.Add("delay",0.3f);
				_Hash.Add("onupdate", "updateAlpha" );
				_Hash.Add("easetype", iTween.EaseType.linear.ToString());
				_Hash.Add("looptype", iTween.LoopType.pingPong);
				iTween.ValueTo(  this._colorUpdate.gameObject, _Hash );
			}
		}
		else {
			this._sprite.spriteName = kSpriteNameOff;
			if ( this._colorUpdate != null ) {
				iTween.Stop(this._colorUpdate.gameObject);
			}
		}
	}


}
