/*
 * Displays one image for the doubt stage. It is created under a parent with its info record, and
 * it fades and shrinks into view after the record's delay while bobbing up and down forever. Init
 * stores the record before Unity's Start runs, and Start is where the texture and animations use
 * it.
 */
using UnityEngine;

public class csDoubtPartActionItem : MonoBehaviour
{
    [SerializeField] private UITexture _texture;
    [SerializeField] private GameObject _objScaleAnimation;
    [SerializeField] private GameObject _objUpDownAnimation;

    private csDoubtPartActionInfo _currentActionInfo;

    /// <summary>
    /// Instantiates the DoubtPartActionItem prefab under parent and stores info right away, before
    /// Start can read it.
    /// </summary>
    public static csDoubtPartActionItem createInstanceFromPrefab(GameObject parent, csDoubtPartActionInfo info)
    {
        csDoubtPartActionItem v = csAssistFunc.LoadTargetProjectPrefab<csDoubtPartActionItem>(parent, "DoubtPart", "DoubtPartActionItem");
        v.Init(info);
        return v;
    }

    private void Init(csDoubtPartActionInfo info)
    {
        _currentActionInfo = info;
    }

    void Start()
    {
        // The image file is looked up under THUMB/ using the record's Image name, and the widget
        // is then resized to the texture's pixel size.
        _texture.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _currentActionInfo.Image);
        _texture.MakePixelPerfect();
        ScaleAnimation();
        UpDownAnimation();
    }

    void ScaleAnimation()
    {
        _texture.alpha = 0.0f;
        // A 0.2 s tween that starts after the record's Delay, so items with larger delays appear
        // later.
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.2f, _currentActionInfo.Delay, "evScaleAnimationUpdate", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none, gameObject, "evScaleAnimationEnd", gameObject);
    }
    private void evScaleAnimationUpdate(float v)
    {
        // The scale goes from 2 down to 1 while the alpha goes 0→1; at v=0.5 the scale is 1.5.
        float scale = 1.0f + (1.0f - v);
        _objScaleAnimation.transform.localScale = new Vector3(scale, scale, 1.0f);
        _texture.alpha = v;
    }

    void evScaleAnimationEnd()
    {
    }

    void UpDownAnimation()
    {
        // Random.Range(0,10) returns an integer from 0 to 9, so each item's bob period is between
        // 1.1 and 2.0 s, which keeps items out of sync.
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 1.1f + Random.Range(0, 10) * 0.1f, 0.0f, "evUpDownAnimationUpdate", iTween.EaseType.easeInOutCubic.ToString(), iTween.LoopType.pingPong, gameObject, "evUpDownAnimationEnd", gameObject);
    }
    private void evUpDownAnimationUpdate(float v)
    {
        Vector3 temp = _objUpDownAnimation.transform.localPosition;
        // Maps v from 0 to 1 onto y from -5 to +5, a 10-unit bob around the rest position.
        temp.y = 10.0f * v - 5.0f;
        _objUpDownAnimation.transform.localPosition = temp;
    }

    void evUpDownAnimationEnd()
    {
    }
}
