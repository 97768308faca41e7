/*
 * Test screen that loads one SpriteStudio animation from a bundle onto a csTalkChar's eye and
 * mouth sprites. It then offers two buttons that spawn the doubt-success or doubt-failure
 * animation prefab under _objAnim for that character. Each press creates a new instance, and
 * nothing here removes them.
 */
using UnityEngine;

public class csTestDoubtAnimation : MonoBehaviour {


    [SerializeField]
    private GameObject _objAnim;

    [SerializeField]
    private csTalkChar _talkChar;




	// Use this for initialization
	void Start () {

        ResourcesLoadFromLocal script = gameObject.AddComponent<ResourcesLoadFromLocal>();
        script.LoadFile("SpriteStudioPrefabs/", "boss07_talk_ssa", typeof(SsAnimation), (obj, bundle) => {
            if (bundle != null)
            {
                // The asset is loaded again from the bundle by name, and the same sheet feeds both
                // the eye and the mouth sprites.
                obj = bundle.LoadAsset<SsAnimation>("boss07_talk_ssa");

                SsAnimation sheet = (SsAnimation)obj;
                _talkChar.AniSpriteE.Animation = sheet;
                // Each sprite gets its own renderer with its own material at depth 121.
                UIUnityRenderer renderer = _talkChar.AniSpriteE.gameObject.AddComponent<UIUnityRenderer>();
                renderer.allowSharedMaterial = false;
                renderer.depth = 121;
                _talkChar.AniSpriteM.Animation = sheet;

                renderer = _talkChar.AniSpriteM.gameObject.AddComponent<UIUnityRenderer>();
                renderer.allowSharedMaterial = false;
                renderer.depth = 121;

                // Unload(false) releases the bundle while keeping the sheet already assigned.
                bundle.Unload(false);
            }
        });

    }


    void OnGUI()
    {
        float w = Screen.width;
        float btnW = 100;
        float btnH = 90;


        float posX = 0;
        float posY = 0;

        posX = 0; posY = 0;

        // Two 100x90 buttons sit side by side at the top-left.
        if (GUI.Button(new Rect(posX, posY, btnW, btnH), "DOUBT T"))
        {
            createDoubtTrueInstance(_objAnim, _talkChar);
        }

        posX += btnW;
        if (GUI.Button(new Rect(posX, posY, btnW, btnH), "DOUBT F"))
        {
            createDoubtFalseInstance(_objAnim, _talkChar);
        }

        posX += btnW;


        posY += btnH;

    }
    
    // 돌파 애니메이션 (doubt true할때나옴)
    static GameObject createDoubtTrueInstance(GameObject parent, csTalkChar talk)
    {
        string a_path = "Prefabs/Story/Animation/DoubtTrue";
        Object loadPref = Resources.Load(a_path) as GameObject;
        
        // The prefab is added as an NGUI child of parent, moved to its local origin, and bound to
        // talk through csDoubtAnimation.SetChar.
        GameObject o = NGUITools.AddChild(parent, loadPref);
        o.transform.localPosition = new Vector3(0, 0, 0);

        csDoubtAnimation c = o.GetComponent<csDoubtAnimation>();
        c.SetChar(talk);
        
        return o;
    }

    // 돌파실패 애니메이션 (doubt false할때나옴)
    static GameObject createDoubtFalseInstance( GameObject parent, csTalkChar talk)
    {
        string a_path = "Prefabs/Story/Animation/DoubtFalse";
        Object loadPref = Resources.Load(a_path) as GameObject;
        
        // Same steps as the success case, with the failure prefab.
        GameObject o = NGUITools.AddChild(parent, loadPref);
        o.transform.localPosition = new Vector3(0, 0, 0);

        csDoubtAnimation c = o.GetComponent<csDoubtAnimation>();
        c.SetChar(talk);
        
        return o;
    }

}
