// ------------------------------------------------------
// @file    Assets/Scripts/_01_Platform/csStory/StoryCameraWork/csStoryCameraWork.cs
// @brief   csStoryCameraWork
// ------------------------------------------------------
using UnityEngine;

/// <summary>
/// Drives the story camera by tweening a single value from 0 to 1: evUpdate places the camera at
/// the home position and rotation plus the difference times that value, and evEnd either starts the
/// next chained step or finishes the work, raises evCameraWorkEnd and stops.
/// </summary>
public class csStoryCameraWork : MonoBehaviour {
	/// <summary>
	/// AdjustToPos depends on these ordinals: img1..img7 must be 3..9, talk 10, img1_f..img7_f
	/// 11..17 and talk_f 18. Reordering or inserting members breaks the index math. The names are
	/// also the strings that SetDictionary parses from "type".
	/// </summary>
	public enum CameraWorkType {
		camera,
		camerashake,
		relative,
		img1,
		img2,
		img3,
		img4,
		img5,
		img6,
		img7,
		talk,
		img1_f,
		img2_f,
		img3_f,
		img4_f,
		img5_f,
		img6_f,
		img7_f,
		talk_f,
		chain,
		shake,
		stop,
	}
	
	/// <summary>
	/// Describes one camera work: its type, shake flag and chain keys, plus a back reference to the
	/// csStoryCameraWork. AdjustPositionWithCamType needs that reference to read the camera and the
	/// talk characters.
	/// </summary>
	public class CameraWorkInfo : csStoryTranslateInfo {
		private CameraWorkType _camType = CameraWorkType.camera;
		public CameraWorkType CamType{
			get{ return _camType;}
		}
		
		private bool _isCamerashake = false;
		public bool IsCamerashake{
			get{ return _isCamerashake;}
			set{ _isCamerashake = value;}
		}
		
		private System.Collections.Generic.List<string> _chains = null;
		public System.Collections.Generic.List<string> Chains{
			get{ return _chains;}
			set{ _chains = value;}
		}
		
		public bool IsChain{
			// True only for a chain type that has at least one key, so a bare "chain" with no keys
			// plays as a single work.
			get{ return (CamType == CameraWorkType.chain && Chains != null && 0 < Chains.Count) ? true : false ;}
		}
		
		private csStoryCameraWork _storyCameraWork = null;
		public csStoryCameraWork StoryCameraWork{
			get{ return _storyCameraWork; }
			set{ _storyCameraWork = value;}
		}
		
		/// <summary>
		/// Appends the camera type and shake flag to the base text; evEnd logs this when debug
		/// logging is on.
		/// </summary>
		public string Description(){
			string ret = base.Description ();
			ret = ret + "CAMTYPE:" + CamType + ",ISCAMERASHAKE:" + IsCamerashake;
			return ret ;
		}
		
		/// <summary>
		/// Resets only the two fields declared here; Chains and StoryCameraWork are kept.
		/// </summary>
		public void ClearCameraWorkInfo(){
			_camType = CameraWorkType.camera;
			_isCamerashake = false;
		}
		
		public void Init( float duration ,
	                	  float delay,
						  CameraWorkType camType,
					   	  iTween.EaseType easeType ,
					   	  iTween.LoopType loopType ,
					      Vector3  toPos ,
					      Vector3  fromPos ,
						  float toRotateZ,
						  float fromRotateZ,
						  bool isCamerashake ){
			// Passes zero Vector2 values and zero floats for the base fields this overload does
			// not take, then sets the type and shake flag.
			Init( duration,
				  delay,
				  easeType,
				  loopType,
				  toPos ,
				  fromPos  ,
				  toRotateZ,
				  fromRotateZ,
				  Vector2.zero ,
				  Vector2.zero ,
				  0f,
				  0f);
			ClearCameraWorkInfo();
			_camType = camType;
			_isCamerashake = isCamerashake;
		}
		
		public override void SetDictionary(System.Collections.Generic.Dictionary<string, string> dic){
			// A null or empty dictionary leaves every field unchanged, including the base ones.
			if ( dic == null || 0 == dic.Count ) {
				return ;
			}
			
			base.SetDictionary( dic);
			
			if( dic.ContainsKey("type") ) {
				string type = dic ["type"];
				
				// For example, "chain:a:b" gives type "chain" and Chains ["a","b"]. A colon after
				// any other name stays in the string, and Enum.Parse then throws, as it does for
				// any unknown or wrongly cased name.
				string[] splitChainStr = type.Split(':');
				if( 1 < splitChainStr.Length  && splitChainStr[0].Equals( CameraWorkType.chain.ToString())) {
					type = splitChainStr[0];
					_chains = new System.Collections.Generic.List<string>(splitChainStr);
					_chains.RemoveAt(0);
				}
				
				_camType = (CameraWorkType)System.Enum.Parse( typeof(CameraWorkType), type );
			}
			
			if( dic.ContainsKey("is_camerashake") ){
				// Any nonzero integer turns the shake flag on.
				_isCamerashake = ( csAssistFunc.ToInt(dic["is_camerashake"]) == 0 ? false : true );
			}
		}
		
		/// <summary>
		/// Rewrites ToPos, and FromPos through AdjustFromPos, in place; CameraWorkPlay saves and
		/// restores both so replays do not stack offsets.
		/// </summary>
		public void AdjustPositionWithCamType(){
			AdjustToPos();
			AdjustFromPos( StoryCameraWork.ContentCamera.gameObject );
		}
		
		private void AdjustToPos(){
			// For example, img3 has ordinal 5, giving TalkChars[2]; talk instead uses UImgIdx.
			if( (3 <= (int)CamType && (int)CamType <= 9 ) || CamType ==  CameraWorkType.talk ) {
				// img1 =3 - img7=9 , talk =10
				int imgIdx = (int)CamType - 3;
				if( CamType ==  CameraWorkType.talk) {
					imgIdx = StoryCameraWork.UImgIdx;
				}
				// The target is parent local position plus character local position plus the ToPos
				// offset. For example, (100,0,0) + (20,10,0) + (0,0,-50) = (120,10,-50).
				Vector3 pos = StoryCameraWork.TalkChars[imgIdx].gameObject.transform.parent.localPosition;
				pos.x = pos.x + StoryCameraWork.TalkChars[imgIdx].gameObject.transform.localPosition.x ;
				pos.y = pos.y + StoryCameraWork.TalkChars[imgIdx].gameObject.transform.localPosition.y ;
				pos.z = pos.z + StoryCameraWork.TalkChars[imgIdx].gameObject.transform.localPosition.z ;
				
				pos.x = pos.x + ToPos.x;
				pos.y = pos.y + ToPos.y;
				pos.z = pos.z + ToPos.z;
				
				ToPos = pos;
			} else if( (11 <= (int)CamType && (int)CamType <= 17 ) || CamType ==  CameraWorkType.talk_f ) {
				// img1_f =11 - img7_f=17 , talk_f =18
				int imgIdx = (int)CamType - 11;
				if( CamType ==  CameraWorkType.talk_f) {
					imgIdx = StoryCameraWork.UImgIdx;
				}
				Vector3 pos = StoryCameraWork.TalkChars[imgIdx].gameObject.transform.parent.localPosition;
				pos.x = pos.x + StoryCameraWork.TalkChars[imgIdx].gameObject.transform.localPosition.x ;
				pos.y = pos.y + StoryCameraWork.TalkChars[imgIdx].gameObject.transform.localPosition.y ;
				pos.z = pos.z + StoryCameraWork.TalkChars[imgIdx].gameObject.transform.localPosition.z ;
				
				pos.x = pos.x + StoryCameraWork.TalkChars[imgIdx].AniSpriteM.gameObject.transform.localPosition.x;
				pos.y = pos.y + StoryCameraWork.TalkChars[imgIdx].AniSpriteM.gameObject.transform.localPosition.y;
				pos.z = pos.z + StoryCameraWork.TalkChars[imgIdx].AniSpriteM.gameObject.transform.localPosition.z;
				
				pos.x = pos.x + ToPos.x;
				pos.y = pos.y + ToPos.y;
				pos.z = pos.z + ToPos.z;
				
				ToPos = pos;
			} else if( CamType ==  CameraWorkType.relative ){
				Vector3 pos = StoryCameraWork.ContentCamera.gameObject.transform.localPosition;
				pos.x = pos.x + ToPos.x;
				pos.y = pos.y + ToPos.y;
				pos.z = pos.z + ToPos.z;
				ToPos = pos;
			} else {
				if( ! ContainToPos() ){
					// if no to position exists, use the current camera position
					ToPos = StoryCameraWork.ContentCamera.gameObject.transform.localPosition;
				}
			}			
		}
	}
	
	/// <summary>
	/// Invoked with the info given to CameraWorkFromInfo, not with an individual chain step.
	/// </summary>
	public delegate void CameraWorkEnd(CameraWorkInfo info);
	
	
	private const float BG_H_WIGGLE_ROOM = 14f;
	/// <summary>
	/// Field of view in radians, set in Awake; for example, 60 degrees gives about 1.047.
	/// </summary>
	private float _fovRad = 0f;
	private float _Z_LEN_MAX = 0f;
	
	[SerializeField]
	private Camera	_camera = null;
	[SerializeField]
	private csCameraShake _cameraShake = null;
	
	/// <summary>
	/// evUpdate computes the position as _homePos + _difVec * v and the rotation as _homeRotateZ +
	/// _difRotateZ * v.
	/// </summary>
	private Vector3 _homePos;
	private Vector3 _difVec;
	private float _homeRotateZ = 0f;
	private float _difRotateZ = 0f;
	
	private int _uImgIdx = 0;
	private csTalkChar[] _talkChar = null;
	
	/// <summary>
	/// Records the last work started, so the next move or rotation can stop a running shake first.
	/// </summary>
	private CameraWorkInfo _lastPlayCameraInfo = null;
	/// <summary>
	/// Used by CameraWorkReplay and passed to the end event.
	/// </summary>
	private CameraWorkInfo _originalCameraInfo = null;
	
	/// <summary>
	/// Current work state; Stop reinitialises it as type stop with LoopType none.
	/// </summary>
	private CameraWorkInfo _camInfo = null;
	private System.Collections.Generic.List<CameraWorkInfo> _chainList = null;
	private int _currentChainIdx = 0;
	private bool _isAnimating = false;
	
	private CameraWorkEnd _evCameraWorkEnd = null;
	public event CameraWorkEnd evCameraWorkEnd {
		add {
			_evCameraWorkEnd += value;
		}
		remove {
			_evCameraWorkEnd -= value;
		}
	}
	/// <summary>
	/// The background sizes minus fixed margins.
	/// </summary>
	public static float BG_W {
		get { return ( C.BG_WIDTH - 48f ) ;}
	}
	
	public static float BG_H {
		get { return ( C.BG_HEIGHT - 24f ) ;}
	}
	
	public Camera ContentCamera {
		get { return _camera; }
	}
	
	public Vector3 ContentCameraPos {
		get { 
			// While animating, reports the destination rather than the camera's mid-tween
			// position.
			if( IsAnimating ) {
				return CamInfo.ToPos;
			} else {
				return _camera.gameObject.transform.localPosition;
			}
		}
	}
	
	public int UImgIdx{
		get{ return _uImgIdx;}
		set{ _uImgIdx = value;}
	}
	public csTalkChar[] TalkChars{
		get{ return _talkChar;}
		set{ _talkChar = value;}
	}
	
	public CameraWorkInfo CamInfo{
		get{ return _camInfo ;}
	}
	
	public System.Collections.Generic.List<CameraWorkInfo> ChainList{
		get{ return _chainList;}
		set{ _chainList = value;}
	}
	
	public bool IsAnimating {
		get{ return _isAnimating; }
	}
	
	private void Awake () {
		_fovRad = _camera.fieldOfView * Mathf.PI  / 180f;
		// Half the background height times sin(fov), minus BG_H_WIGGLE_ROOM.
		_Z_LEN_MAX = (( ( BG_H * 0.5f ) * Mathf.Sin( _fovRad) ) - BG_H_WIGGLE_ROOM);
		
		// Both infos must exist before InitAnimation, because Stop writes to _camInfo.
		_camInfo = new CameraWorkInfo();
		_lastPlayCameraInfo = new CameraWorkInfo();
		_camInfo.StoryCameraWork = this;
		
		_chainList = new   System.Collections.Generic.List<CameraWorkInfo>();
		
		InitAnimation();
	}
	
	
	private void OnDestroy() {
		Stop();
	}
	
	/// <summary>
	/// Captures the current transform as home with zero differences, so evUpdate holds the camera
	/// still until SetRotate or SetMove overwrite them.
	/// </summary>
	private void InitAnimation(){
		Stop();
		_homeRotateZ = _camera.gameObject.transform.localRotation.z;
		_difRotateZ = 0f;
		_homePos = _camera.gameObject.transform.localPosition;
		_difVec.x = _difVec.y = _difVec.z = 0f;
		
		_camInfo.Clear();
		_camInfo.ClearCameraWorkInfo();
	}
	
	/// <summary>
	/// Returns the input unchanged; every start and target position is routed through it.
	/// </summary>
	private Vector3 AdjustPosition (Vector3 org) {
		Vector3 to = org;
		return to;
	}
	
	/// <summary>
	/// Does nothing if no work has been started, because CameraWorkFromInfo ignores null.
	/// </summary>
	public void CameraWorkReplay(){
		CameraWorkFromInfo(_originalCameraInfo);
	}
	
	private void CameraWorkPlay( CameraWorkInfo info ){
		Vector3 orgToPos = info.ToPos;
		Vector3 orgFromPos = info.FromPos;
		// Mutates info's positions; they are restored at the end of this method.
		info.AdjustPositionWithCamType();
		
		switch( info.CamType ){
		case CameraWorkType.shake:
			PlayShakeCamera( info );
			break;
		case CameraWorkType.stop:
			// A stop with no delay acts immediately. With a delay, the camera counts as animating
			// until DelayStop runs; no end event is raised either way.
			if( info.Delay <= 0f ) {
				Stop();
			} else {
				if( ! _isAnimating ){
					_isAnimating = true;
				}
				_camInfo.Delay = info.Delay;
				StartCoroutine(DelayStop(info.Delay));
			}
			break;
		default:
			DoCameraWork(info);
			break;
		}
		
		// Set after dispatch, so it reflects the work just started.
		_cameraShake.ShakeEnabled = ( info.CamType ==  CameraWorkType.camerashake || info.IsCamerashake );
		info.ToPos = orgToPos;
		info.FromPos = orgFromPos;
	}
	
	/// <summary>
	/// The public entry point: remembers info for replay and the end event, then plays it as a
	/// chain or a single work.
	/// </summary>
	public void CameraWorkFromInfo(CameraWorkInfo info){
		if (info != null) {
            _originalCameraInfo = info;

            if (info.IsChain) {
                ChainCameraWork(info);
            } else {
                CameraWork(info);
            }
		}
	}
    	
	private void CameraWork(CameraWorkInfo info){
		if( info == null ) {
			return;
		}
		// Clears any earlier chain so evEnd will not advance into it.
		ChainReset();
		
		info.StoryCameraWork = this;
		
		CameraWorkPlay(info);
	}
	
	private void ChainCameraWork(CameraWorkInfo chainInfo){
		if( chainInfo == null && ! chainInfo.IsChain) {
			return;
		}
		
		ChainReset();
		
		chainInfo.StoryCameraWork = this;
		
		// Each key is resolved through the game manager's camera work table; all steps are
		// collected before the first one plays.
		csGameManager gameMgr = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
		
		for( int ii = 0 ; ii < chainInfo.Chains.Count ; ii++) {
			string cKey = chainInfo.Chains [ii];
			if( C.IsShowCameraworkDebugLog ) {
				Debug.Log ("cKey = " + cKey);
			}
			
			CameraWorkInfo ci = gameMgr.StrMgr.Cameraworks.GetCamerawork (cKey);
			ci.StoryCameraWork = this;
			// evEnd finishes only when LoopType is none, so this lets the last step end the chain
			// and raise the event.
			ci.LoopType = iTween.LoopType.none;
			
			_chainList.Add( ci );
		}
		
		// Only the first step starts here; evEnd plays each following step.
		CameraWorkPlay( _chainList[ 0 ] );
	}
	
	private void ChainReset(){
		_currentChainIdx = 0;
		_chainList.Clear ();
	}
	
	/// <summary>
	/// InitAnimation must run before SetRotate and SetMove, since it resets home and differences
	/// from the current transform. Stopping a shake first clears the shake tween on the camera
	/// object.
	/// </summary>
	public void DoCameraWork(Vector3 toPos ,  Vector3 fromPos, float rotateToZ, float rotateFromZ , float duration, float delay, iTween.EaseType easeType , iTween.LoopType loopType, bool isCamerashake) {
		if (_lastPlayCameraInfo.CamType == CameraWorkType.shake) {
			Stop();
		}
		InitAnimation();
		SetRotate(rotateToZ, rotateFromZ);
		SetMove(toPos , fromPos);
		
		// Snaps the camera to the start pose so it holds there during any delay.
		csAssistFunc.RotationformSetZ (_camera.gameObject.transform, _homeRotateZ);
		_camera.gameObject.transform.localPosition = _homePos;
		
		// Both infos are recorded as type camera, whatever type the caller asked for.
		_camInfo.Init(duration, delay, CameraWorkType.camera, easeType, loopType, toPos, fromPos, rotateToZ, rotateFromZ, isCamerashake);
		
		_lastPlayCameraInfo.Init(duration, delay, CameraWorkType.camera, easeType , loopType, toPos , fromPos , rotateToZ, rotateFromZ, isCamerashake);
		StartAnimation(duration, delay, easeType, loopType);
	}
	
	public void DoCameraWork(CameraWorkInfo info) {
		DoCameraWork (info.ToPos, info.FromPos, info.ToRotateZ, info.FromRotateZ, info.Duration, info.Delay, info.EaseType, info.LoopType, info.IsCamerashake);
	}
	
	private void StartAnimation(float duration , float delay, iTween.EaseType easeType , iTween.LoopType loopType) {
		// With no delay and no duration, the camera jumps to the end and evEnd runs synchronously.
		if (delay <= 0.0f && duration <= 0.0f) {
			evUpdate(1f);
			evEnd ();
		} else if (duration <= 0f) {
			// if duration is zero & delay > 0. play animation as wait for delay secconds
			StartCoroutine (delayEvEnd (delay));
		} else {
			// The callbacks are given as method names, so renaming evUpdate or evEnd breaks them.
			iTweenManager.PlayWithHashTable(0, 1 , duration ,  delay ,  "evUpdate" , easeType.ToString() , loopType , gameObject ,  "evEnd" , gameObject );
		}
	}
	
    private System.Collections.IEnumerator delayEvEnd(float t){
		yield return new WaitForSeconds (t);
		evUpdate (1f);
		evEnd ();
	}
	
	private void SetRotate (float to, float from) {
		_isAnimating = true;
		_homeRotateZ = from;
		// For example, to 30 from 10 gives a home of 10 and a difference of 20, so v = 0.5 yields
		// 20.
		_difRotateZ = to - from;
	}
	
	public void RotateToZFromZ (float to, float from, float duration, float delay, iTween.EaseType easeType, iTween.LoopType loopType) {
		if (_lastPlayCameraInfo.CamType == CameraWorkType.shake) {
			Stop();
		}
		// Position is not set here, so the zero difference from InitAnimation keeps it fixed.
		InitAnimation();
		SetRotate(to, from);
		csAssistFunc.RotationformSetZ (_camera.gameObject.transform, _homeRotateZ);
		_camInfo.Init(duration,delay,CameraWorkType.camera, easeType, loopType, Vector3.zero, Vector3.zero, to, from, false);
		
		_lastPlayCameraInfo.Init(duration, delay, CameraWorkType.camera, easeType, loopType, Vector3.zero, Vector3.zero, to, from, false);
		StartAnimation(duration, delay, easeType, loopType);
	}
	
	public void RotateToZ (float rotateZ, float duration, float delay, iTween.EaseType easeType, iTween.LoopType loopType) {
		RotateToZFromZ (rotateZ, _camera.gameObject.transform.localRotation.z, duration, delay, easeType, loopType);
	}
	
	/// <summary>
	/// Moves the camera and home at once, without a tween, and only when FromPos is set.
	/// </summary>
	public void SetFrom (CameraWorkInfo info) {
		if ( info.ContainFromPos( ) ) {
			Vector3 from = AdjustPosition(info.FromPos);
			_homePos = from;
			_camera.gameObject.transform.localPosition = _homePos;
		}
	}
	
	private void SetMove (Vector3 to, Vector3 from) {
		_isAnimating = true;
		to = AdjustPosition(to);
		from = AdjustPosition(from);
		_homePos = from;
		
		// For example, from (0,0,-100) to (50,20,-80) gives (50,20,20), so v = 0.5 places the
		// camera at (25,10,-90).
		_difVec = new Vector3(to.x - from.x , to.y - from.y , to.z - from.z);
	}
	
	public void MoveToPositionFromPosition(Vector3 to , Vector3 from, float duration , float delay, iTween.EaseType easeType , iTween.LoopType loopType) {
		if (_lastPlayCameraInfo.CamType == CameraWorkType.shake) {
			Stop();
		}
		
		InitAnimation();
		SetMove(to , from);
		_camera.gameObject.transform.localPosition = _homePos;
		_camInfo.Init(duration,delay,CameraWorkType.camera, easeType, loopType , to , from , 0f , 0f,false);
		
		_lastPlayCameraInfo.Init(duration, delay, CameraWorkType.camera, easeType , loopType , to , from , 0f , 0f , false);
		StartAnimation(duration, delay, easeType, loopType);
	}
	
	public void MoveToPosition(Vector3 position , float duration , float delay, iTween.EaseType easeType , iTween.LoopType loopType) {
		MoveToPositionFromPosition(position, _camera.gameObject.transform.localPosition , duration, delay, easeType, loopType );
	}
	
	private void evUpdate ( float v ) {
		float _rotateZ = _homeRotateZ + (_difRotateZ * v);
		// Rotation is written only when it changes.
		if( _rotateZ !=  _camera.gameObject.transform.localRotation.z){
			csAssistFunc.RotationformSetZ(_camera.gameObject.transform, _rotateZ);
		}
		Vector3 to = new Vector3(_homePos.x + (_difVec.x * v) , _homePos.y + (_difVec.y * v) , _homePos.z + (_difVec.z * v));
		_camera.gameObject.transform.localPosition = AdjustPosition( to );
	}
	
	private void evEnd () {
		if( C.IsShowCameraworkDebugLog ){
			Debug.Log ("evEnd = " + _camInfo.Description());
		}
		// Advances while later chain steps remain.
		if( 0 < _chainList.Count && ( _currentChainIdx + 1 ) < _chainList.Count ){
			_currentChainIdx ++;
			CameraWorkPlay(_chainList[_currentChainIdx]);
		} else if( _camInfo.LoopType == iTween.LoopType.none ) {
			_isAnimating = false;
			if( _evCameraWorkEnd != null ) {
				_evCameraWorkEnd(_originalCameraInfo);
			}
			
			Stop();
		}
	}
	
	/// <summary>
	/// Leaves _homePos untouched; being recorded as shake makes the next move stop it.
	/// </summary>
	public void PlayShakeCamera( Vector3 pos , float duration, float delay, iTween.EaseType easeType, iTween.LoopType loopType ) {
		Stop();
		_isAnimating = true;
		
		_camInfo.Init(duration , delay, CameraWorkType.shake, easeType, loopType, pos, Vector3.zero, 0f, 0f, false);
		_lastPlayCameraInfo.Init(duration, delay, CameraWorkType.shake, easeType, loopType, pos, Vector3.zero, 0f, 0f, false);
		
		Vector3 to = AdjustPosition( pos );
		
		_camera.gameObject.transform.localPosition = to;
		// Shakes with 0.2 amplitude on x and y; evEnd runs on completion.
		iTween.ShakePosition(_camera.gameObject, iTween.Hash("x", 0.2f, "y", 0.2f, "time", duration, "delay", delay, "easetype", easeType, "loopType" ,loopType.ToString() ,"oncomplete", "evEnd", "oncompletetarget", gameObject ));
	}
	
	public void PlayShakeCamera( CameraWorkInfo info){
		PlayShakeCamera( info.ToPos , info.Duration , info.Delay , info.EaseType , info.LoopType );
	}
	
	private System.Collections.IEnumerator DelayStop(float wait) {
		yield return new WaitForSeconds (wait);
		Stop();
	}
	
	/// <summary>
	/// Halts both the value tween on this object and any shake on the camera. Raises no event and
	/// leaves the chain list and _lastPlayCameraInfo as they are.
	/// </summary>
	public void Stop() {
		_camInfo.Init(0f , 0f, CameraWorkType.stop, iTween.EaseType.linear, iTween.LoopType.none, Vector3.zero, Vector3.zero, 0, 0f, false);
		
		iTweenManager.Stop(gameObject);
		iTweenManager.Stop(_camera.gameObject);
		_isAnimating = false;
	}
}
