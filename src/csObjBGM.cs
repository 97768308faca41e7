/*
 * Plays one background music clip with fade in, fade out and smooth volume changes.
 * getComponentFromPrefab instantiates the prefab under a parent, Play starts the clip and a
 * fade-in, and Update moves _curVolume toward its target each frame and copies it to the
 * AudioSource. Stop begins a fade-out that ends by destroying the object, so an instance cannot be
 * played again after it is stopped.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class csObjBGM : MonoBehaviour
{
    AudioSource _audioSource;

    float _curVolume;
    bool _isFadeIn = false;
    bool _isFadeOut = false;
    float _fadeSpeed = 1.0f;
    float _fadeOutSpeed = 1.0f;

    float _masterVolume = 1.0f;
    public float MasterVolume { get { return _masterVolume; } }

    public bool isPlaying() {
        return _audioSource.isPlaying;
    }

    public static GameObject getObjectFromPrefab( GameObject parent ) {
        string strPath = "Prefabs/Common/ObjBGM";

        Object obj = Instantiate(Resources.Load(strPath), new Vector3(0, 0, 0), Quaternion.identity);
        GameObject go = obj as GameObject;
        if (go == null)
            Debug.Log("ERROR !!!! createInstance !!!!!!!!! item is null");

        go.transform.parent = parent.transform;
        return go;
    }

    public static csObjBGM getComponentFromPrefab( GameObject parent ) {
        csObjBGM tBGM = null;
        GameObject go = getObjectFromPrefab( parent );
        if (go != null)
            tBGM = go.GetComponent<csObjBGM>();
        
        return tBGM;
    }

    void Awake() {
        _audioSource = gameObject.GetComponent<AudioSource>();
	}

	void Start () {
	}
	
	void Update () {
        // _curVolume is the source of truth, and any volume written directly on the AudioSource is
        // overwritten here each frame.
        if (_audioSource.volume != _curVolume)
        {
            _audioSource.volume = _curVolume;
        }

        // Fade-in is checked first, so calling Stop during a fade-in starts the fade-out only
        // after full volume is reached.
        if (_isFadeIn)
        {
            // The step scales with master volume, so a fade lasts 1/fadeSpeed seconds at any
            // level. For example, master 0.5 with fadeSpeed 2 reaches 0.5 after 0.5 seconds.
            _curVolume += (_masterVolume * _fadeSpeed) * Time.deltaTime;

            if (_masterVolume <= _curVolume)
            {
                _curVolume = _masterVolume;
                _isFadeIn = false;
            }
        }
        else if (_isFadeOut)
        {
            _curVolume -= (_masterVolume * _fadeOutSpeed) * Time.deltaTime;

            if (_curVolume <= 0.0f)
            {
                _curVolume = 0.0f;
                _isFadeOut = false;
                // Reaching zero stops playback and destroys the object, ending this instance.
                _audioSource.Stop();
                Destroy(gameObject);
            }

        }
        else
        {
            // Outside fades, volume eases toward master at fadeSpeed or fadeOutSpeed units per
            // second, unscaled. For example, dropping master from 1 to 0.4 with fadeOutSpeed 1
            // takes 0.6 seconds.
            if (_curVolume < _masterVolume)
            {
                _curVolume += _fadeSpeed * Time.deltaTime;

                if (_masterVolume <= _curVolume)
                    _curVolume = _masterVolume;
            }
            else if (_curVolume > _masterVolume)
            {
                _curVolume -= _fadeOutSpeed * Time.deltaTime;

                if (_curVolume <= _masterVolume)
                    _curVolume = _masterVolume;
            }
        }
	}
    
    public void Play( AudioClip clip, float masterVolume, float fadeSpeed )
    {
        // The fade-out later uses the same speed as the fade-in.
        Play( clip, masterVolume, fadeSpeed, fadeSpeed );
    }

    public void Play(AudioClip clip, float masterVolume, float fadeSpeed, float fadeOutSpeed)
    {
        _audioSource.clip = clip;
        _masterVolume = masterVolume;
        _fadeSpeed = fadeSpeed;
        _fadeOutSpeed = fadeOutSpeed;

        _isFadeIn = true;

        _audioSource.volume = 0;
        _audioSource.Play();
    }

    public void Stop()
    {
        _isFadeOut = true;
    }

    public void setMasterVolume(float masterVolume)
    {
        // Takes effect gradually through Update rather than instantly.
        _masterVolume = masterVolume;
    }

    public void setVolumeSilent()
    {
        // Takes effect on the next Update. Outside a fade-out, the volume then climbs back toward
        // master at fadeSpeed per second.
        _curVolume = 0;
    }

    public void setVolumeMax()
    {
        _curVolume = _masterVolume;
    }
}
