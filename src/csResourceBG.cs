/*
 * Covers the screen with a black overlay prefab until the UITexture on this object receives a
 * texture. Awake creates the overlay and parents it under the object tagged MainRoot. Start
 * repeats the lookup and parenting, so the overlay is attached if that object exists by then.
 * Update destroys the overlay and this component once mainTexture is set.
 */
using UnityEngine;

public class csResourceBG : MonoBehaviour
{
    private GameObject _objBlack;
    private UITexture _textureBG;
    private GameObject _mainPanel;

    void Awake()
    {
        if (_textureBG == null)
        {
            _textureBG = gameObject.GetComponent<UITexture>();
        }
        _mainPanel = GameObject.FindGameObjectWithTag("MainRoot");

        //黒背景.
        string ResPath = "Prefabs/Common/ObjBlack";
        _objBlack = Instantiate(Resources.Load(ResPath), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

        if (_objBlack == null)
        {
            Debug.Log("ERROR !!!! createInstance !!!!!!!!! item is null");
        }

        // Without a MainRoot object, the overlay is left unparented for now.
        if (_mainPanel == null)
        {
            return;
        }

        //黒背景.
        _objBlack.transform.parent = _mainPanel.transform;
        _objBlack.transform.localScale = new Vector3(1, 1, 1);
        // The local Z of -500 places the overlay in front of the panel's other contents along the
        // view axis.
        csAssistFunc.LocalTransformSetZ(_objBlack.transform, -500.0f);
    }

    void Start()
    {
        _mainPanel = GameObject.FindGameObjectWithTag("MainRoot");

        if (_mainPanel == null)
        {
            Debug.Log("mainpanel null");
            return;
        }

        //黒背景.
        _objBlack.transform.parent = _mainPanel.transform;
        _objBlack.transform.localScale = new Vector3(1, 1, 1);
        csAssistFunc.LocalTransformSetZ(_objBlack.transform, -500.0f);
    }

    void Update()
    {
        // Destroying only this component, not the GameObject, ends the per-frame polling while the
        // texture stays.
        if (_textureBG.mainTexture != null)
        {
            //黒背景削除.
            UnityEngine.Object.Destroy(_objBlack);
            UnityEngine.Object.Destroy(this);
        }
    }
}
