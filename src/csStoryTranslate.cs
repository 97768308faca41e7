/*
 * Animates a transform's local position, Z rotation and scale, plus a widget's alpha, by driving
 * one iTween value from 0 to 1 and interpolating every channel with it. Play starts from the
 * inspector fields. Play(key) either runs a command (Stop, Reset, ZeroResetX/Y/Z) or looks up a
 * named translate from the story manager, and chain types step through sub keys as each one ends.
 * DoTranslate records the parameters for Replay, sets up the channels, snaps the object to the
 * start and starts the tween; evUpdate applies each step and evEnd decides whether to stop or
 * continue.
 */
using UnityEngine;
using System.Collections;
using System;

public class csStoryTranslate : MonoBehaviour {
	private const string kANIMATION_NAME = "csStoryTranslate";
	public bool playAutomatically = false;
	public Vector3 _toPos = new Vector3(0.0f, 0.0f, 0.0f);
	public float _rotateToZ = 0.0f;
	public Vector3 _toScale = new Vector3(1.0f, 1.0f, 1.0f);

	public Vector3 _fromScale = new Vector3(1.0f, 1.0f, 1.0f);
	public UIWidget _alphaTarget = null;
	public float _toAlpha = 1.0f;
	public float _fromAlpha = 1.0f;
	public float _duration = 1.0f;
	public float _delay = 0.0f;
	public iTween.EaseType _easeType = iTween.EaseType.linear;
	public iTween.LoopType _loopType = iTween.LoopType.none;
	/// <summary>
	/// An empty value is replaced in Awake by the game object's name. It suffixes the iTween name,
	/// so Stop can cancel this tween by name.
	/// </summary>
	public string _animationName = string.Empty;

	/// <summary>
	/// The org values hold the state captured when a translate begins and are restored by Reset.
	/// The home values are the start of the current tween, and the dif values are the change from
	/// start to end.
	/// </summary>
	private Vector3 _orgPos = Vector3.zero;
	private Vector3 _homePos = Vector3.zero;
	private Vector3 _difVec = Vector3.zero;
	private float _orgRotateZ = 0.0f;
	private float _homeRotateZ = 0.0f;
	private float _difRotateZ = 0.0f;
	
	private Vector3 _orgScale = Vector3.zero;
	private Vector3 _homeScale = Vector3.zero;
	private Vector3 _difScale = Vector3.zero;
	private float _orgAlpha = 0.0f;
	private float _homeAlpha = 0.0f;
	private float _difAlpha = 0.0f;

	private string translateName = null;
	private csStoryTranslateInfo _translateInfo = null;
	private csStoryTranslateInfo _lastTranslateInfo = null;
	private bool _isAnimating = false;

	public csStoryTranslateInfo TranslateInfo {
		get {
			return this._translateInfo;
		}
	}

	public bool IsAnimating {
		get {
			return this._isAnimating;
		}
	}

	public delegate void UpdatePos(Vector3 pos);
	/// <summary>
	/// Listeners receive every interpolated value and also the restored values from Reset.
	/// OnDestroy clears them all.
	/// </summary>
	public event csStoryTranslate.UpdatePos evUpdatePos = null;

	public delegate void UpdateRotateZ(float rotateZ);
	public event csStoryTranslate.UpdateRotateZ evUpdateRotateZ = null;

	public delegate void UpdateScale(Vector3 scale);
	public event csStoryTranslate.UpdateScale evUpdateScale = null;

	public delegate void UpdateAlpha(float alpha);
	public event csStoryTranslate.UpdateAlpha evUpdateAlpha = null;

	void Awake() {
		if (string.IsNullOrEmpty(this._animationName)) {
			this._animationName = this.gameObject.name;
		}
	}

	// Use this for initialization
	void Start () {
		this.InitAnimation();
		if ( this.playAutomatically) {
			this.Play();
		}
	}

	void OnDestroy() {
		this.Stop();
		this.evUpdatePos = null;
		this.evUpdateRotateZ = null;
		this.evUpdateScale = null;
		this.evUpdateAlpha = null;
	}

	private void InitAnimation() {
		this.Stop();
		// Called from Start and at the top of DoTranslate. It stops any running tween, and the Set
		// methods that follow in DoTranslate replace these values.
		this._homeRotateZ = this.gameObject.transform.localRotation.z;
		this._difRotateZ = 0.0f;

		this._homePos = this.gameObject.transform.localPosition;
		this._difVec = Vector3.zero;

		this._homeScale = this.gameObject.transform.localScale;
		this._difScale = Vector3.one;

		this._homeAlpha = 1.0f;
		this._difAlpha = 1.0f;
	}

	/// <summary>
	/// Captures the current position as the restore point, stores from as the start, and stores to
	/// minus from as the span. For example, from (0,0,0) to (10,5,0) gives a span of (10,5,0), so v
	/// = 0.5 places the object at (5,2.5,0).
	/// </summary>
	private void SetMove(Vector3 to, Vector3 from) {
		this._isAnimating = true;
		this._orgPos = this.gameObject.transform.localPosition;
		this._homePos = from;
		this._difVec = new Vector3(to.x - from.x, to.y - from.y, to.z - from.z);
	}

	private void SetRotate(float to, float from) {
		this._isAnimating = true;
		this._orgRotateZ = this.gameObject.transform.localEulerAngles.z;
		this._homeRotateZ = from;
		this._difRotateZ = to - from;
	}

	private void SetScale(Vector3 to, Vector3 from) {
		this._isAnimating = true; 
		this._orgScale = this.gameObject.transform.localScale;
		this._homeScale = from;
		this._difScale = new Vector3(to.x - from.x, to.y - from.y, to.z - from.z);
	}

	private void SetAlpha(float to, float from) {
		this._isAnimating = true;
		this._orgAlpha = 1.0f;
		this._homeAlpha = from;
		this._difAlpha = to - from;
	}

	//アニメーション再生処理
	public void Play() {
		// Builds a one-off info from the inspector fields. It starts from the object's current
		// position and Z angle, but uses the fields' own from scale and from alpha.
		this._translateInfo = new csStoryTranslateInfo();
		this._translateInfo.Init(this._duration, this._delay, this._easeType, this._loopType, this._toPos, this.gameObject.transform.localPosition, this._rotateToZ, this.gameObject.transform.localEulerAngles.z, this._toScale, this._fromScale, this._toAlpha, this._fromAlpha);
		this._translateInfo.AdjustPosition(this.gameObject);
		this.DoTranslate(this._translateInfo);
	}

	public void Play(string key) {
		this.translateName = key;
		if ( ! string.IsNullOrEmpty(this.translateName)) {
			// Command keys are matched before any lookup, so no named translate can be reached
			// under these keys.
			if ( this.translateName.Equals("Stop")) {
				this.Stop();
			}
			else if ( this.translateName.Equals("ZeroResetX")) {
				// The ZeroReset cases zero one axis of the restore position, then, once a translate
				// has played, snap back and stop.
				this._orgPos.x = 0.0f;
				if ( this._translateInfo != null ) {
					this._translateInfo.Clear();
					this.Reset();
					this.Stop();
				}
			}
			else if ( this.translateName.Equals("ZeroResetY")) {
				this._orgPos.y = 0.0f;
				if ( this._translateInfo != null ) {
					this._translateInfo.Clear();
					this.Reset();
					this.Stop();
				}
			}
			else if ( this.translateName.Equals("ZeroResetZ")) {
				this._orgPos.z = 0.0f;
				if ( this._translateInfo != null ) {
					this._translateInfo.Clear();
					this.Reset();
					this.Stop();
				}
			}
			else if ( this.translateName.Equals("Reset")) {
				if ( this._translateInfo != null ) {
					this._translateInfo.Clear();
					this.Reset();
					this.Stop();
				}
			}
			else {
				// Any other key is looked up in the story translate manager. An unknown key leaves
				// _translateInfo null and nothing plays.
				if ( (this._translateInfo = C.GM().StrMgr.Translate.GetTranslate(this.translateName)) != null) {
					// For chain types, the translate for the current sub key plays instead of the
					// looked-up entry itself, and evEnd then advances through the sub keys.
					if ( this._translateInfo.OriginalLoopType == csStoryTranslateInfo.TranslateLoopType.chain || this._translateInfo.OriginalLoopType == csStoryTranslateInfo.TranslateLoopType.chainLoop) {
						csStoryTranslateInfo info = C.GM().StrMgr.Translate.GetTranslate(this._translateInfo.CurrentSubKey);
						if ( info != null ) {
							this.DoTranslate(info);
						}
					}
					else {
						this._translateInfo.AdjustPosition(this.gameObject);
						this.DoTranslate(this._translateInfo);
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores the captured state and replays the last parameters passed to DoTranslate, which may
	/// be a chain's sub entry.
	/// </summary>
	public void Replay() {
		if ( this._lastTranslateInfo != null ) {
			this.Reset();
			this.DoTranslate(this._lastTranslateInfo);
		}
	}

	
	/// <summary>
	/// The Set calls capture the object's current state as the Reset target before the object is
	/// snapped to the start values below. Snapping first means the first tween frame does not jump.
	/// Alpha is not snapped here; StartAnimation applies it through evUpdate.
	/// </summary>
	public void DoTranslate(Vector3 toPos, Vector3 fromPos, float rotateToZ, float rotateFromZ, Vector3 toScale, Vector3 fromScale, float toAlpha, float fromAlpha, float duration, float delay, iTween.EaseType easeType, iTween.LoopType loopType) {
		this._lastTranslateInfo = new csStoryTranslateInfo();
		this._lastTranslateInfo.Init(duration, delay, easeType, loopType, toPos, fromPos, rotateToZ, rotateFromZ, toScale, fromScale, toAlpha, fromAlpha);
		
		this.InitAnimation();
		this.SetRotate(rotateToZ, rotateFromZ);
		this.SetMove(toPos, fromPos);
		this.SetScale(toScale, fromScale);
		this.SetAlpha(toAlpha, fromAlpha);
		
		this.gameObject.transform.localPosition = this._homePos;
		csAssistFunc.RotationformSetZ(this.gameObject.transform, this._homeRotateZ);
		this.gameObject.transform.localScale = new Vector3(this._homeScale.x, this._homeScale.y, this._homeScale.z);
		this.StartAnimation(duration, delay, easeType, loopType);
	}

	public void DoTranslate(csStoryTranslateInfo info) {	
		this.DoTranslate(info.ToPos, info.FromPos, info.ToRotateZ, info.FromRotateZ, info.ToScale, info.FromScale, info.ToAlpha, info.FromAlpha, info.Duration, info.Delay, info.EaseType, info.LoopType);
	}


	private void StartAnimation(float duration, float delay, iTween.EaseType easeType, iTween.LoopType loopType) {
		string name = csStoryTranslate.kANIMATION_NAME + this._animationName;

		// With zero delay and zero duration, the end state applies and the translate ends at once.
		// With zero duration but a delay, it waits and then does the same. Otherwise evUpdate(0)
		// shows the start state during the delay, and iTween drives 0 to 1, calling evUpdate each
		// step and evEnd at the end.
		if ( delay <= 0.0f && duration <= 0.0f ) {
			evUpdate(1.0f);
			evEnd();
		}
		else if ( duration <= 0.0f) {
			StartCoroutine(delayEvEnd(delay));
		}
		else {
		

			this.evUpdate(0.0f);
			iTweenManager.PlayWithHashTable(name, 0.0f, 1.0f, duration, delay, "evUpdate", easeType.ToString(), loopType, this.gameObject, "evEnd", this.gameObject);
		}
	}

	private IEnumerator delayEvEnd(float t) {
		yield return new WaitForSeconds(t);
		this.evUpdate(1.0f);
		this.evEnd();
	}

	private void evUpdate(float v) {
		// Each channel is home plus dif times v. For example, home alpha 0.2 with dif 0.6 at v 0.5
		// gives 0.5.
		float rotateZ = this._homeRotateZ + this._difRotateZ * v;
		if (rotateZ != this.gameObject.transform.localRotation.z) {
			csAssistFunc.RotationformSetZ(this.gameObject.transform, rotateZ);
		}
		if (this.evUpdateRotateZ != null) {
			this.evUpdateRotateZ(rotateZ);
		}

		Vector3 pos = new Vector3(this._homePos.x + this._difVec.x * v, this._homePos.y + this._difVec.y * v, this._homePos.z + this._difVec.z * v);

		this.gameObject.transform.localPosition = pos;

		if ( this.evUpdatePos != null ) {
			this.evUpdatePos(pos);
		}

		Vector3 scale = new Vector3(this._homeScale.x + this._difScale.x * v, this._homeScale.y + this._difScale.y * v, this._homeScale.z + this._difScale.z * v);
		this.gameObject.transform.localScale = scale;
		if ( this.evUpdateScale != null ) {
			this.evUpdateScale(scale);
		}
		float alpha = this._homeAlpha + this._difAlpha * v;

		if ( this._alphaTarget != null ) {
			this._alphaTarget.alpha = alpha;
		}
		if ( this.evUpdateAlpha != null ) {
			this.evUpdateAlpha(alpha);
		}
	}

	private void evEnd() {
		if ( C.IsShowCameraworkDebugLog ) {
			Debug.Log("csStoryTranslate.evEnd = " + this._translateInfo.Description());
		}

		// For chains, NextSubKey names the following step, and the chain stops when that key has
		// no entry. Other translates stop only when their loop type is none, because looping
		// tweens keep running. With no info at all, the inspector loop type decides.
		if ( this._translateInfo != null ) {
			if ( this._translateInfo.OriginalLoopType == csStoryTranslateInfo.TranslateLoopType.chain || this._translateInfo.OriginalLoopType == csStoryTranslateInfo.TranslateLoopType.chainLoop) {
				csStoryTranslateInfo info = C.GM().StrMgr.Translate.GetTranslate(this._translateInfo.NextSubKey());
				if ( info != null ) {
					this.DoTranslate(info);
				}
				else {
					this._isAnimating = false;
					this.Stop();
				}
			}
			else if ( this._translateInfo.LoopType == iTween.LoopType.none ) {
				this._isAnimating = false;
				this.Stop();
			}
		}
		else {
			if ( this._loopType == iTween.LoopType.none ) {
				this._isAnimating = false;
				this.Stop();
			}
		}
	}

	/// <summary>
	/// Clears the pending key and cancels only the tween named for this component. The transform is
	/// left where it is.
	/// </summary>
	public void Stop() {
		this.translateName = null;
		iTween.StopByName(this.gameObject, csStoryTranslate.kANIMATION_NAME + this._animationName);
		this._isAnimating = false;
	}

	/// <summary>
	/// Puts back the state captured by the latest Set calls and notifies listeners. Alpha returns
	/// to 1, because SetAlpha fixes the restore alpha at that value.
	/// </summary>
	public void Reset() {

		csAssistFunc.RotationformSetZ(this.gameObject.transform, this._orgRotateZ);
		if ( this.evUpdateRotateZ != null ) {
			this.evUpdateRotateZ(this._orgRotateZ);
		}

		this.gameObject.transform.localPosition = this._orgPos;
		if ( this.evUpdatePos != null) {
			this.evUpdatePos(this._orgPos);
		}

		Vector3 scale = new Vector3(this._orgScale.x, this._orgScale.y, this._orgScale.z);

		this.gameObject.transform.localScale = scale;
		if ( this.evUpdateScale != null) {
			this.evUpdateScale(scale);
		}

		if ( this._alphaTarget != null ) {
			this._alphaTarget.alpha = this._orgAlpha;
		}
		if ( this.evUpdateAlpha != null) {
			this.evUpdateAlpha(this._orgAlpha);
		}

	}
}
