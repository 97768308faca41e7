/*
 * Test scene that queues ten character sprite entries, loads their resources through a
 * csStoryResourceLoadManager and lets on-screen buttons apply an entry to a csTalkChar. Awake
 * builds _list, creates the load manager, hands it _dataManager and subscribes the finish event.
 * Start then starts the load, so the handler is attached before loading begins. setset2 reads
 * textures and animations back from _dataManager by name, so it shows only what that store holds
 * when a button is pressed. OnDestroy removes the finish handler again.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTestDepth2 : csSceneBase {

    [SerializeField]
    private csTalkChar[] _talkChar;
    [SerializeField]
    private csStoryResourceLoadManager _loadManager;
    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private csStoryDataManager _dataManager = new csStoryDataManager();

    [SerializeField]
    private List<SceneData.SpriteData> _list = new List<SceneData.SpriteData>();

    // Awake
    protected override void Awake()
    {
        base.Awake();
        // The load manager is created at runtime rather than taken from the serialized field. It
        // shares _dataManager so that loaded data can be read back in setset2.
        _loadManager = gameObject.AddComponent<csStoryResourceLoadManager>();
        _loadManager.Init(_dataManager);

        // Each entry is a fresh SpriteData; reusing one instance would make every list slot refer
        // to the same object.
        SceneData.SpriteData data = new SceneData.SpriteData();
        data.Init("barista_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("batlar_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("bishop_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("boss_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("brother_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("doctor_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("finanche_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("finanche_03_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("jigiru_01_01", "C");
        _list.Add(data);

        data = new SceneData.SpriteData();
        data.Init("kaizar_01_01", "C");
        _list.Add(data);

        // Subscribed in Awake so it is in place before Start calls startLoad.
        _loadManager.evFinished += new csStoryResourceLoadManager.FinishedLoadDatas(evFinishedLoad);
    }

    // Start
    protected override void Start () {
        base.Start();
        _loadManager.startLoad(_list, false, "test");
    }
	
    private void OnDestroy()
    {
        // Removing with a new delegate instance works because C# delegates compare equal when
        // their target and method match.
        _loadManager.evFinished -= new csStoryResourceLoadManager.FinishedLoadDatas(evFinishedLoad);
    }

    // OnGUI
    void OnGUI()
    {
        float baseX = 0;
        float baseY = 0;
        float baseW = 100;
        float baseH = 100;

        int idx = 0;

        // Buttons are 100x100: set1 and set11 share the top row, and set2 and set3 stack below on
        // the left. set1 applies entry 0, set11 entry 4 and set2 entry 1, all to _talkChar[0].
        if ( GUI.Button(new Rect(baseX, baseY, baseW, baseH ) , "set1" ) )
        {
            setset2(_list[idx], _talkChar[idx]);
        }
        baseX += baseW;
        if (GUI.Button(new Rect(baseX, baseY, baseW, baseH), "set11"))
        {
            setset2(_list[4], _talkChar[idx]);
        }

        baseX = 0;
        baseY += baseW;
        if ( GUI.Button( new Rect( baseX, baseY, baseW, baseH), "set2") )
        {
            idx = 1;
            setset2(_list[idx], _talkChar[0]);
        }
        baseY += baseW;
        if ( GUI.Button(new Rect(baseX, baseY, baseW, baseH), "set3") )
        {
            var c = _talkChar[0];
            var o = string.Empty;
            // Only the first key of the dictionary is read, because the loop breaks after one
            // pass; o stays empty when the dictionary has no keys.
            foreach (var key in GM.StrMgr.DoubtMaster.Dic.Keys)
            {
                o = key;
                break;
            }
        }
    }

	/// <summary>
	/// Applies one entry's layers in order: rear texture, eye and mouth offset, eye animation,
	/// mouth animation, front texture. Each layer that has no file name or no loaded animation is
	/// hidden, so nothing from a previous entry is left showing.
	/// </summary>
	void setset2( SceneData.SpriteData data,  csTalkChar imgChar )
	{

        // rear texture
        if (!string.IsNullOrEmpty(data.rearImgFilename))
        {
            Texture tex = _dataManager.getTexDatas(data.rearImgFilename);
            imgChar.showAnimationRearTex(tex, data.shader);
        }
        else
        {
            imgChar.hideAnimationRearTex();
        }

        // eye mouth changed
        Vector2 eyeMouthOffset = GM.StrMgr.EyeOffset.getOffset(data.filename) ;
        // The offset is looked up by the entry's plain filename, whereas the animations below are
        // looked up by Fullname and FullnameMouse.
        imgChar.setTransformAnimations(eyeMouthOffset);


        // anim
		SsAnimation animE = _dataManager.getAnimDatas(data.Fullname);
		SsAnimation animM = _dataManager.getAnimDatas(data.FullnameMouse);
		
        // A null lookup means the animation is not in _dataManager, so the eye layer is hidden.
        if (animE != null)
        {
            imgChar.showAnimationE(animE, data.cnt, false, data.shader, false);
            imgChar.playAnimationE(0.5f, 1.0f);
        }
        else
        {
            imgChar.hideAnimationEye();
        }
		
		if (animM != null)
		{
            imgChar.showAnimationM(animM, false, data.shader, false);
            imgChar.playAnimationM(5, 100);

            // The mouth's resting frame is taken from the image table by imgKey whenever a mouth
            // animation is shown.
            float df = GM.StrMgr.Imgs.getMouthFrame(data.imgKey);
            imgChar.DefaultMouthFrame = (float)df;

		}
		else
		{
            imgChar.hideAnimationMouth();
		}

        // front texture
        if (!string.IsNullOrEmpty(data.frontImgFilename))
        {
            Texture tex = _dataManager.getTexDatas(data.frontImgFilename);
            imgChar.showAnimationFrontTex(tex, data.shader);
        }
        else
        {
            imgChar.hideAnimationFrontTex();
        }

	}


    void evFinishedLoad( string key )
    {
        Debug.Log("FINISHED LOAD");
    }

    void loadTex( string folder, string filename, ref UITexture texture )
    {

        // Builds the path from folder, filename and the .zmg extension, e.g. folder "a/" and
        // filename "b" give a/b.zmg, then loads it as an ARGB32 texture for the given UITexture.
        string ePath = ResourcesLoadFromLocal.pathForDocumentsFile(folder + filename + ".zmg");
        Texture tex = ResourcesLoadFromLocal.loadTextureFromZmgFile(ePath, TextureFormat.ARGB32);
        texture.mainTexture = tex;
    }


    void loadZapTex(string folder, string filename)
    {
        // Each call adds another ResourcesLoadFromLocal component to this object to run the load.
        ResourcesLoadFromLocal script = gameObject.AddComponent<ResourcesLoadFromLocal>();
        script.LoadFile(folder, filename, typeof(Texture2D), (obj, bundle) => 
        {

            // The texture is stored under the plain filename only when both the object and the
            // bundle arrived and the object is a Texture2D.
            if( obj != null && bundle != null )
            {
                Texture2D tex = obj as Texture2D;

                if( tex != null )
                {
                    _dataManager.setTexDatas(filename, tex);
                }
            }

            if (bundle != null)
            {                
                // Unload(false) frees the bundle but keeps the already loaded texture that was
                // stored.
                bundle.Unload(false);
                bundle = null;
            }
        } );
    }

    void loadZapSsAni(string folder, string filename)
    {
        
    }



}
