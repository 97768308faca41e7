/*
 * Plays sound effects and background music. Effects go through one AudioSource on the game
 * manager's object, which also holds the AudioListener created on demand; BGM goes through a
 * csObjBGM component. Each file load adds a ResourcesLoadFromLocal component and handles the clip
 * in its callback. changeScene picks the BGM per project and scene state. Volumes come from
 * GameInfo, and BGM is further scaled by _bgmVolumeMode. Start must run before PlaySound or either
 * volume getter, because those dereference _gm.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// サウンド管理Manager.
/// </summary>
public class csSoundManager : MonoBehaviour {

	[SerializeField]
	// Soundを保持するクラス
	public AudioClip acPhoneButton;

	[SerializeField]
	// Soundを保持するクラス
	public AudioClip acPhoneCall;

	[SerializeField]
	// Soundを保持するクラス
	public AudioClip acPhoneRecieve;

    [SerializeField]
    // Soundを保持するクラス
    public AudioClip acPhoneMail;
	
	/// <summary>
	/// Found or added lazily by PlaySound. Until then, getPlaySEName and StopSE return early.
	/// </summary>
	private AudioListener _listener;
	
	/// <summary>
	/// This stays string.Empty within the class, so the checks in loadSeFile and play(string) skip
	/// loading only when fileName is itself empty.
	/// </summary>
	private string _fileName = string.Empty;
	/// <summary>
	/// The clip last handed to either play overload, even if PlaySound then declined to play it.
	/// </summary>
	private AudioClip _audioClip;

	/// <summary>
	/// Path of the requested BGM. It is set before loading finishes, so a repeat request for the
	/// same path is skipped, and it is cleared by StopBGM or a failed load so the next request
	/// loads again.
	/// </summary>
	private string _fileNameBGM = string.Empty;
	private csObjBGM _objBGM;

	public string FileNameBGM
	{
		get
		{
			return _fileNameBGM;
		}
	}

	/// <summary>
	/// スクリプトの初回稼動時に呼び出される.
	/// </summary>
	void Start ()
	{
		_gm = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
	}

	/// <summary>
	/// このオブジェクトが破壊された際に呼ばれる.
	/// </summary>
	void OnDestroy()
	{
	}

	/// <summary>
	/// 繰り返し呼ばれる.
	/// </summary>
	void Update ()
	{
	}
	
	/// <summary>
	/// バイブを行う.
	/// </summary>
	public void playVib() {
		
		Handheld.Vibrate ();
	}
	
	private csGameManager _gm;

	/// <summary>
	/// SEの読み込みを行う.
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="ev">Ev.</param>
	public void loadSeFile(string fileName, FinishedLoadSe ev) {

		// An empty name reports a null clip at once. Otherwise the path is split into its
		// directory plus a trailing slash and the bare file name, and the loaded clip is handed to
		// ev from the LoadFile callback. Nothing is loaded when ev is null.
		if( string.IsNullOrEmpty(fileName) ){
			ev(null);
		}else if (_fileName.Equals (fileName) != true && ev != null ) {
			
			ResourcesLoadFromLocal component = this.gameObject.AddComponent(typeof(ResourcesLoadFromLocal)) as ResourcesLoadFromLocal;

			string dir = Path.GetDirectoryName( fileName ) + "/";
			string file = Path.GetFileName( fileName );
			component.LoadFile (dir, file, typeof(AudioClip), (object obj) => {
				ev( (AudioClip)obj);
			});
		}
	}

	/// <summary>
	/// SEを直接の参照から再生する
	/// </summary>
	/// <param name="audioClip">Audio clip.</param>
	public void play(AudioClip audioClip ){
		_audioClip = audioClip;
		//効果音再生

		if(_audioClip != null)
		{
			if( C.IsShowSoundDebugLog ){
				Debug.Log ("play = " + _audioClip.name );
			}

			// PlaySound skips clips when the SE volume is 0.01 or lower, so a muted setting plays
			// nothing.
			PlaySound( _audioClip , this.getSEVolume(), 1.0f );
		}
	}

	public delegate void FinishedLoadSe( AudioClip audio);

	public event FinishedLoadSe _evFinishedLoadSe;

	/// <summary>
	/// SEをファイル名を指定して再生.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void play(string fileName){

		// Each call adds a new loader component. The clip is stored and played in the callback,
		// replacing _audioClip at that point.
		if (_fileName.Equals (fileName) != true) {
			ResourcesLoadFromLocal component = this.gameObject.AddComponent(typeof(ResourcesLoadFromLocal)) as ResourcesLoadFromLocal;

			string dir = Path.GetDirectoryName( fileName ) + "/";
			string file = Path.GetFileName( fileName );

			component.LoadFile (dir, file, typeof(AudioClip), (object obj) => {

				_audioClip = (AudioClip)obj;

				if( C.IsShowSoundDebugLog ){
					Debug.Log ("play = " + fileName );
				}
				
				//効果音再生
				if(_audioClip != null)
				{
					PlaySound( _audioClip , this.getSEVolume(), 1.0f );
				}
			});
		}
	}

	/// <summary>
	/// BGMを再生する.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public csObjBGM playBGM(string fileName){

		AudioClip clip = null;

		if ( C.IsShowSoundDebugLog ){
			MyDebug.Log ("SET BGM = " + fileName);
		}

		//NON BGM file
		if (fileName == "Sound/") {
			// The path "Sound/" means no BGM: StopBGM sets _objBGM to null, so this returns null.
			this.StopBGM();
			return _objBGM;
		}

		//新しい場合.
		if (_fileNameBGM == null || _fileNameBGM.Equals (fileName) != true) {
			
			// Loading happens only for a path that differs from the current one, so the same path
			// keeps the running BGM without restarting it.
			ResourcesLoadFromLocal component = this.gameObject.AddComponent(typeof(ResourcesLoadFromLocal)) as ResourcesLoadFromLocal;

			string dir = Path.GetDirectoryName(fileName) + "/";
			string file = Path.GetFileName(fileName);

            _fileNameBGM = fileName;
			component.LoadFile( dir, file, typeof(AudioClip), (object obj) => {
				
				clip = (AudioClip)obj;

				if( C.IsShowSoundDebugLog ){
					MyDebug.Log ("play BGM = " + fileName);
				}

				if(clip != null)
				{
					//古いBGMは停止する
					this.StopBGM();
				
					_fileNameBGM = fileName;
					_objBGM = csObjBGM.getComponentFromPrefab( this.gameObject );
					if( C.kPROJECT == C.PROJECT.THIEF ){
						_objBGM.Play( clip, this.getBGMVolume(), 1.5f, 0.5f );
					}else{
						_objBGM.Play( clip, this.getBGMVolume(), 1.5f );
					}
				}else{
					// Clearing the name lets the next request for this path retry the load.
					_fileNameBGM = null;
					MyDebug.Log("clip is null");
				}

			});
		}

		// If the LoadFile callback has already run, this is the new object; otherwise it is
		// whatever _objBGM held before, possibly null.
		return _objBGM;
	}


	/// <summary>
	/// 再生中のSE名を返す.
	/// </summary>
	/// <returns>The play SE name.</returns>
	public string getPlaySEName(){

		// Reports the last clip given to play, not whether the source is still sounding. It needs
		// both the listener and its AudioSource to exist.
		if( _listener == null ){
			return null;
		}

		AudioSource source = (AudioSource) _listener.GetComponent<AudioSource>();
		if( source == null ){
				return null;
		}

		if( _audioClip != null ){
			return _audioClip.name;
		}

		return null;
	}
	
	/// <summary>
	/// SEを停止する.
	/// </summary>
	public void StopSE()
	{
		if( C.IsShowSoundDebugLog ){
			MyDebug.Log("StopSE");
		}

		if(_listener == null)
		{
			return;
		}
		
		AudioSource source = (AudioSource) _listener.GetComponent<AudioSource>();
		if(source == null)
		{
			return;
		}
		
		source.Stop();
	}
	
	/// <summary>
	/// BGMを停止する.
	/// </summary>
	public void StopBGM(bool isFadeOut = true)
	{
		if( C.IsShowSoundDebugLog ){
			MyDebug.Log("StopBGM");
		}

		// Passing false silences the BGM before stopping it. Both fields are cleared even when
		// nothing was playing.
		if(_objBGM != null)
		{
            if(!isFadeOut)
            {
                _objBGM.setVolumeSilent();
            }

			_objBGM.Stop();
		}

		_objBGM = null;
        this._fileNameBGM = null;
	}
	
	/// <summary>
	/// 再生する.
	/// </summary>
	/// <returns>The sound.</returns>
	/// <param name="clip">Clip.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="pitch">Pitch.</param>
	public AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		// Volumes of 0.01 or less return null without touching the listener. The listener is taken
		// from the game manager's object and added there if missing.
		if(clip != null && volume > 0.01f)
		{
			if(_listener == null)
			{
				_listener = _gm.gameObject.GetComponent<AudioListener>();
				if(_listener == null)
				{
					_listener = _gm.gameObject.AddComponent<AudioListener>();
				}
			}
			
			// Playback also needs the listener enabled and its object active. A shared AudioSource
			// is added on first use, and each call sets its pitch before PlayOneShot, so
			// overlapping one-shots all use the latest pitch.
			if(_listener != null
			   && _listener.enabled
			   && NGUITools.GetActive(_listener.gameObject))
			{
				
				AudioSource source = (AudioSource) _listener.GetComponent<AudioSource>();
				
				if(source == null)
				{
					source = (AudioSource) _listener.gameObject.AddComponent<AudioSource>();	
				}		
			
				source.pitch = pitch;
				source.PlayOneShot(clip, volume);
				return source;
			}
		}
		
		return null;
	}

    /// <summary>
    /// シーンが変更された時に呼ばれる.
    /// </summary>
    /// <param name="state">State.</param>
    public void changeScene( csGameManager.SceneState state )
	{
        // Maps each project's scene states to stopping BGM, leaving it untouched, or playing a
        // track. Title-like states also force maximum volume. Because playBGM ignores a request
        // for the current path, moving between states that use the same track does not restart it.
        switch (C.kPROJECT)
        {
			case C.PROJECT.THIEF:

				// For THIEF, STORY stops the music like the opening states, while LOAD_STORY and
				// STORY_RESULT keep whatever is playing.
				switch (state) {
				case csGameManager.SceneState.NONE:
				case csGameManager.SceneState.OPENING:
				case csGameManager.SceneState.ZAPPALLAS:
					StopBGM (true);
					break;

				case csGameManager.SceneState.STORY:
					StopBGM (true);
					break;

				case csGameManager.SceneState.LOGIN:
				case csGameManager.SceneState.TOPPAGE:
				case csGameManager.SceneState.RESOURCE_DOWNLOAD:
				case csGameManager.SceneState.TEST_DATAUPDATE:
					playBGM ("Project/Thief/Sound/bgm_top").setVolumeMax ();
					break;

				case csGameManager.SceneState.LOAD_STORY:
				case csGameManager.SceneState.STORY_RESULT:
					//何もしない.
					break;

				default:
					playBGM ("Project/Thief/Sound/bgm_top");
					break;
				}

            break;
        case C.PROJECT.MONEY :
            switch ( state )
            {
                case csGameManager.SceneState.NONE:
                case csGameManager.SceneState.OPENING:
                case csGameManager.SceneState.ZAPPALLAS:
                case csGameManager.SceneState.STORY:
                case csGameManager.SceneState.STORY_RESULT:
                case csGameManager.SceneState.STAFF_ROLL:
                case csGameManager.SceneState.TEST_DATAUPDATE:
                    this.StopBGM();
                    break;
                case csGameManager.SceneState.LOAD_STORY:
                    //何もしない.
                    break;
                case csGameManager.SceneState.LOGIN:
                case csGameManager.SceneState.TOPPAGE:
                case csGameManager.SceneState.RESOURCE_DOWNLOAD:
                case csGameManager.SceneState.READY_STORY:
                    playBGM("Project/Money/Sound/bgm_title").setVolumeMax();
                    break;
                default:
                    playBGM("Project/Money/Sound/bgm_home");
                    break;
            }
            break;
            case C.PROJECT.DETECT:
                switch ( state )
                {
                case csGameManager.SceneState.NONE:
                case csGameManager.SceneState.OPENING:
                case csGameManager.SceneState.ZAPPALLAS:
                case csGameManager.SceneState.STORY:
                case csGameManager.SceneState.STAFF_ROLL:
                    this.StopBGM();
                    break;
                case csGameManager.SceneState.LOGIN:
                case csGameManager.SceneState.TOPPAGE:
                case csGameManager.SceneState.RESOURCE_DOWNLOAD:
                case csGameManager.SceneState.TEST_DATAUPDATE:
                    playBGM("Project/Detect/Sound/bgm_top").setVolumeMax();
                    break;
                case csGameManager.SceneState.LOAD_STORY:
                case csGameManager.SceneState.STORY_RESULT:
                    break;
                default:
                    playBGM("Project/Detect/Sound/bgm_top");
                    break;
            }
            break;
            case C.PROJECT.DETECT2:
                switch ( state )
                {
                case csGameManager.SceneState.NONE:
                case csGameManager.SceneState.OPENING:
                case csGameManager.SceneState.ZAPPALLAS:
                case csGameManager.SceneState.STAFF_ROLL:
                    this.StopBGM();
                    break;
                case csGameManager.SceneState.LOAD_STORY:
                    //何もしない.
                    break;
                case csGameManager.SceneState.LOGIN:
                case csGameManager.SceneState.TOPPAGE:
                case csGameManager.SceneState.RESOURCE_DOWNLOAD:
                case csGameManager.SceneState.TEST_DATAUPDATE:
                    playBGM("Project/Detect2/Sound/bgm_top").setVolumeMax();
                    break;
                // For DETECT2, the story states keep the current music instead of stopping it.
                case csGameManager.SceneState.STORY_MAP:
                case csGameManager.SceneState.STORY:
                case csGameManager.SceneState.STORY_RESULT:
                    break;
                default:
                    playBGM("Project/Detect2/Sound/bgm_top");
                    break;
            }
            break;
            case C.PROJECT.SUMATORI:
                switch ( state )
                {
                case csGameManager.SceneState.NONE:
                case csGameManager.SceneState.OPENING:
                case csGameManager.SceneState.ZAPPALLAS:
                case csGameManager.SceneState.STORY:
                case csGameManager.SceneState.STAFF_ROLL:
                    this.StopBGM();
                    break;
                case csGameManager.SceneState.LOGIN:
                case csGameManager.SceneState.TOPPAGE:
                case csGameManager.SceneState.RESOURCE_DOWNLOAD:
                case csGameManager.SceneState.TEST_DATAUPDATE:
                    playBGM("Project/Sumatori/Sound/bgm_top").setVolumeMax();
                    break;
                case csGameManager.SceneState.LOAD_STORY:
                case csGameManager.SceneState.STORY_RESULT:
                    break;
                default:
                    playBGM("Project/Sumatori/Sound/bgm_top");
                    break;
            }
            break;
        }
    }

	public enum BGMVolumeMode
	{
		Default,
		Option
	}

	//　変更されたボリュームを反映させる
	public void changedVolume()
	{
		// Re-applies the volume using the mode already stored.
		this.changedVolume(_bgmVolumeMode);
	}

	public void changedVolume(BGMVolumeMode mode)
	{
		_bgmVolumeMode = mode;

		if(_objBGM != null)
		{
			float rate = this.getBGMVolume();
            
			//　反映されているボリュームと違っていたら反映し直す
			if(rate!=_objBGM.MasterVolume)
			{
				_objBGM.setMasterVolume(rate);
			}
		}
	}


	/// <summary>
	/// BGM音量を返す.
	/// </summary>
	/// <returns>The BGM volume.</returns>
	public float getBGMVolume()
	{
		// Option mode scales the stored BGM volume by 0.4. For example, a Bgm of 0.8 gives 0.32,
		// while Default gives 0.8.
		float rate = 1.0f;
		switch( _bgmVolumeMode )
		{
		case BGMVolumeMode.Option:
			rate = 0.4f;
			break;
		case BGMVolumeMode.Default:
			break;
		}

		return _gm.GameInfo.Bgm * rate;

	}

	/// <summary>
	/// SE音量を返す.
	/// </summary>
	/// <returns>The SE volume.</returns>
	public float getSEVolume()
	{
		// The SE volume is GameInfo.Se as stored, with no mode scaling.
		return _gm.GameInfo.Se;
	}

	/// <summary>
	/// Starts as Default, the enum's first value, until changedVolume(mode) sets it.
	/// </summary>
	private BGMVolumeMode _bgmVolumeMode;
}
