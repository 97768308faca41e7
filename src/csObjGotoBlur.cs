/*
 * Fakes a blur around up to two UI textures and two sprite animations by making eight copies of
 * each, spreading them in a ring around the original and drawing each copy one depth above it.
 * Callers first run the init methods, which store the original and fill a clone list once. The
 * set...PosAndScale methods then match size, group transform and depth, and setTexture or
 * setAnimation give the copies their content. setBlur turns a depth gap into a ring radius and an
 * alpha, then moves and fades every copy. Sprite copies hang under group objects made in Awake, so
 * Awake must run before initSsObj.
 */
using System.Collections.Generic;
using UnityEngine;

public class csObjGotoBlur : MonoBehaviour
{
    /// <summary>
    /// Ring size: getVectorFromDistance places only indexes 0 to 7, and any higher index would land
    /// at the world origin.
    /// </summary>
    private const int kMaxCloneObjCnt = 8;

    [SerializeField]
    private UITexture _texOri;

    [SerializeField]
    private UITexture _texOri2;

    [SerializeField]
    private SsSprite _ssSprite;

    [SerializeField]
    private SsSprite _ssSprite2;

    /// <summary>
    /// Each clone list is filled only once, by the first init call for its slot; later init calls
    /// just swap the stored original.
    /// </summary>
    private List<UITexture> _listTexClone = new List<UITexture>();
    private List<UITexture> _listTexClone2 = new List<UITexture>();
    private List<SsSprite> _listSsClone = new List<SsSprite>();
    private List<SsSprite> _listSsClone2 = new List<SsSprite>();

    /// <summary>
    /// Parents for the sprite copies, so a single position and scale write in setSs...PosAndScale
    /// moves the whole set.
    /// </summary>
    private GameObject _objSsGroup;
    private GameObject _objSsGroup2;

    private void Awake()
    {
        _objSsGroup = new GameObject("blurgroup1");
        _objSsGroup.transform.parent = transform;

        _objSsGroup2 = new GameObject("blurgroup2");
        _objSsGroup2.transform.parent = transform;
    }

    /// <summary>
    /// Copies the whole target object, parents each copy to the target so it follows the target's
    /// transform, clears its texture and puts it one depth above the original.
    /// </summary>
    private void initTex(List<UITexture> list, UITexture targetTex)
    {
        List<GameObject> listObj = new List<GameObject>();

        for (int i = 0; i < kMaxCloneObjCnt; ++i)
        {
            // Every copy is made before any is reparented; otherwise later copies would also
            // duplicate the earlier copies already sitting under the target.
            listObj.Add(Instantiate(targetTex.gameObject) as GameObject);
        }

        // set position.
        for (int i = 0; i < kMaxCloneObjCnt; ++i)
        {
            GameObject obj = listObj[i];

            obj.transform.parent = targetTex.transform;
            // World origin is only a start point; setBlur moves each copy to its ring slot.
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = new Vector3(1, 1, 1);

            UITexture tex = obj.GetComponent<UITexture>();
            tex.mainTexture = null;

            if (tex != null)
            {
                tex.depth = targetTex.depth + 1;
                list.Add(tex);
            }
        }
    }

    /// <summary>
    /// Makes the group a sibling of the target sprite, places the copies at the group's origin and
    /// turns off DestroyAtEnd and PlayAtStart on each. A copy joins the list only if it and the
    /// original both have a UIUnityRenderer; other copies are still created but never updated.
    /// </summary>
    private void initSsSprite(GameObject groupObj, List<SsSprite> list, SsSprite targetSs)
    {
        groupObj.transform.parent = targetSs.transform.parent;

        List<GameObject> listObj = new List<GameObject>();

        for (int i = 0; i < kMaxCloneObjCnt; ++i)
        {
            listObj.Add(Instantiate(targetSs.gameObject) as GameObject);
        }

        // set position.
        for (int i = 0; i < kMaxCloneObjCnt; ++i)
        {
            GameObject obj = listObj[i];

            obj.transform.parent = groupObj.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = new Vector3(1, 1, 1);

            SsSprite ss = obj.GetComponent<SsSprite>();
            ss.DestroyAtEnd = false;
            ss.PlayAtStart = false;

            UIUnityRenderer render = obj.GetComponent<UIUnityRenderer>();
            UIUnityRenderer oriRender = targetSs.GetComponent<UIUnityRenderer>();

            if (ss != null && render != null && oriRender != null)
            {
                render.depth = oriRender.depth + 1;
                list.Add(ss);
            }
        }
    }

    /// <summary>
    /// The original is stored even when clones already exist, so setBlur rings the newest target
    /// while the copies keep their old texture and depth until the set methods run.
    /// </summary>
    public void initTexObj(UITexture targetTex)
    {
        _texOri = targetTex;

        if (_listTexClone.Count == 0)
        {
            initTex(_listTexClone, targetTex);
        }
    }

    public void initTexObj2(UITexture targetTex)
    {
        _texOri2 = targetTex;

        if (_listTexClone2.Count == 0)
        {
            initTex(_listTexClone2, targetTex);
        }
    }

    public void initSsObj(SsSprite targetSs)
    {
        _ssSprite = targetSs;

        if (_listSsClone.Count == 0)
        {
            initSsSprite(_objSsGroup, _listSsClone, targetSs);
        }
    }

    public void initSsObj2(SsSprite targetSs)
    {
        _ssSprite2 = targetSs;

        if (_listSsClone2.Count == 0)
        {
            initSsSprite(_objSsGroup2, _listSsClone2, targetSs);
        }
    }

    /// <summary>
    /// Copies only width, height and depth; the position comes from setBlur.
    /// </summary>
    public void setTexPosAndScale(UITexture texture)
    {
        foreach (UITexture tex in _listTexClone)
        {
            tex.width = texture.width;
            tex.height = texture.height;
            tex.depth = texture.depth+1;
        }
    }

    public void setTex2PosAndScale(UITexture texture)
    {
        foreach (UITexture tex in _listTexClone2)
        {
            tex.width = texture.width;
            tex.height = texture.height;
            tex.depth = texture.depth+1;
        }
    }

    /// <summary>
    /// Moves and scales the group to match the sprite, then puts each copy one depth above it; if
    /// either renderer is missing, that copy keeps its depth.
    /// </summary>
    public void setSsPosAndScale(SsSprite ssSprite)
    {
        _objSsGroup.transform.position = ssSprite.transform.position;
        _objSsGroup.transform.localScale = ssSprite.transform.localScale;

        foreach (SsSprite sprite in _listSsClone)
        {
            UIUnityRenderer spriteRender = sprite.GetComponent<UIUnityRenderer>();
            UIUnityRenderer targetRender = ssSprite.gameObject.GetComponent<UIUnityRenderer>();

            if (spriteRender!=null && targetRender!=null) {
                spriteRender.depth = targetRender.depth + 1;
            }
        }
    }

    public void setSs2PosAndScale(SsSprite ssSprite)
    {
        _objSsGroup2.transform.position = ssSprite.transform.position;
        _objSsGroup2.transform.localScale = ssSprite.transform.localScale;

        foreach (SsSprite sprite in _listSsClone2)
        {
            UIUnityRenderer spriteRender = sprite.GetComponent<UIUnityRenderer>();
            UIUnityRenderer targetRender = ssSprite.gameObject.GetComponent<UIUnityRenderer>();

            if (spriteRender != null && targetRender != null)
            {
                spriteRender.depth = targetRender.depth + 1;
            }
        }
    }

    /// <summary>
    /// Clears the content of all four lists without changing visibility, unlike resetObj, which
    /// also hides the copies.
    /// </summary>
    public void setDataNull()
    {
        setTexture(null);
        setTexture2(null);
        setAnimation(null);
        setAnimation2(null);
    }

    public void setTexture(Texture tex)
    {
        setTex(_listTexClone, tex);
    }

    public void setTexture2(Texture tex)
    {
        setTex(_listTexClone2, tex);
    }

    public void setAnimation(SsAnimation anim)
    {
        setAni(_listSsClone, anim);
    }

    public void setAnimation2(SsAnimation anim)
    {
        setAni(_listSsClone2, anim);
    }

    public void showObj()
    {
        setEnableObjs(true);
    }

    public void hideObj()
    {
        setEnableObjs(false);
    }

    /// <summary>
    /// Both the game object and the component are switched, so showObj also undoes a component
    /// disable left by setAlphaTex at zero alpha.
    /// </summary>
    private void setEnableObjs(bool flag)
    {
        // set texture
        foreach (UITexture tex in _listTexClone)
        {
            tex.gameObject.SetActive(flag);
            tex.enabled = flag;
        }

        foreach (UITexture tex in _listTexClone2)
        {
            tex.gameObject.SetActive(flag);
            tex.enabled = flag;
        }

        // set animation
        foreach (SsSprite sprite in _listSsClone)
        {
            sprite.gameObject.SetActive(flag);
            sprite.enabled = flag;
        }

        foreach (SsSprite sprite in _listSsClone2)
        {
            sprite.gameObject.SetActive(flag);
            sprite.enabled = flag;
        }
    }

    public void setAlpha(float val)
    {
        // set texture
        setAlphaTex(_listTexClone, val);
        setAlphaTex(_listTexClone2, val);

        // set animation
        setAlphaAni(_listSsClone, val);
        setAlphaAni(_listSsClone2, val);
    }

    public void resetObj()
    {
        hideObj();
        setTexture(null);
        setTexture2(null);
        setAnimation(null);
        setAnimation2(null);
    }

    private void setAlphaTex(List<UITexture> listTex, float val)
    {
        foreach (UITexture tex in listTex)
        {
            tex.alpha = val;

            // Zero alpha disables the texture component instead of drawing it invisible; any other
            // value, negatives included, switches it back on.
            if (val == 0)
            {
                if (tex.enabled)
                {
                    tex.enabled = false;
                }
            }
            else
            {
                if (!tex.enabled)
                {
                    tex.enabled = true;
                }
            }
        }
    }

    private void setAlphaAni(List<SsSprite> listSprite, float val)
    {
        foreach (SsSprite sprite in listSprite)
        {
            // Animations fade through each part's forced alpha; a sprite that returns no parts is
            // skipped.
            SsPart[] parts = sprite.GetParts();

            if (parts != null)
            {
                foreach (SsPart part in parts)
                {
                    part.ForceAlpha(val);
                }
            }
        }
    }

    private void setTex(List<UITexture> listTex, Texture texture)
    {
        foreach (UITexture tex in listTex)
        {
            tex.mainTexture = texture;
        }
    }

    private void setAni(List<SsSprite> listSprite, SsAnimation anim)
    {
        foreach (SsSprite sprite in listSprite)
        {
            sprite.Animation = anim;
        }
    }

    public void setBlur(float dofZ, float myZ, float maxZ, float value)
    {
        float tmpResult = dofZ - myZ;

        if (tmpResult > 0)
        {
            // Only a positive gap is negated, so the value is never positive: dofZ 10 and myZ 4
            // give -6, and dofZ 2 and myZ 6 give -4.
            tmpResult = -(tmpResult);
        }

        // With a gap of -6, maxZ 20 and value 1: -6 / 20 = -0.3, the blur distance is 0.035 * -0.3
        // = -0.0105 and the alpha is 0.2. A maxZ of zero gives an infinite or NaN distance.
        float tmpResult2 = tmpResult / maxZ;
        float tmpBlurVal = (0.035f * tmpResult2) * value;
        float tmpAlphaVal = (0.2f) * value;

        // The first texture and first sprite are always ringed; the second ones only when their
        // originals are set.
        startBlurTex(_listTexClone, _texOri.transform, tmpBlurVal);

        if (_texOri2 != null)
        {
            startBlurTex(_listTexClone2, _texOri2.transform, tmpBlurVal);
        }

        startBlurSs(_listSsClone, _ssSprite.transform, tmpBlurVal);

        if (_ssSprite2 != null)
        {

            startBlurSs(_listSsClone2, _ssSprite2.transform, tmpBlurVal);
        }

        // Alpha scales with value alone, not with the depth gap; through setAlphaTex it also
        // switches the texture components on or off.
        setAlpha(tmpAlphaVal);
    }

    private void startBlurSs(List<SsSprite> list, Transform transOri, float distance)
    {
        if (list == null)
        {
            return;
        }

        int index = 0;
        // The running index picks each copy's ring slot, so list order decides each copy's
        // direction.
        foreach (SsSprite tex in list)
        {
            tex.transform.position = getVectorFromDistance(transOri, index, distance);
            ++index;
        }
    }

    private void startBlurTex(List<UITexture> list, Transform transOri, float distance)
    {
        if (list == null)
        {
            return;
        }

        int index = 0;
        foreach (UITexture tex in list)
        {
            tex.transform.position = getVectorFromDistance(transOri, index, distance);
            ++index;
        }
    }

    /// <summary>
    /// Returns a world position on an eight-point ring around the original, starting straight up
    /// and going clockwise for a positive distance; diagonal slots move 0.77 of the distance on
    /// each axis. setBlur passes a distance at or below zero, so the ring flips: a distance of
    /// -0.0105 puts slot 0 0.0105 below the original and slot 1 about 0.0081 left and down. Z
    /// always stays the original's.
    /// </summary>
    private Vector3 getVectorFromDistance(Transform transOri, int index, float distance)
    {
        Vector3 result = Vector3.zero;

        float tmpResult = distance * 0.77f;

        switch (index)
        {
            case 0:
                result = new Vector3(transOri.position.x, transOri.position.y + distance, transOri.position.z);
                break;
            case 1:
                result = new Vector3(transOri.position.x + tmpResult, transOri.position.y + tmpResult, transOri.position.z);
                break;
            case 2:
                result = new Vector3(transOri.position.x + distance, transOri.position.y, transOri.position.z);
                break;
            case 3:
                result = new Vector3(transOri.position.x + tmpResult, transOri.position.y - tmpResult, transOri.position.z);
                break;
            case 4:
                result = new Vector3(transOri.position.x, transOri.position.y - distance, transOri.position.z);
                break;
            case 5:
                result = new Vector3(transOri.position.x - tmpResult, transOri.position.y - tmpResult, transOri.position.z);
                break;
            case 6:
                result = new Vector3(transOri.position.x - distance, transOri.position.y, transOri.position.z);
                break;
            case 7:
                result = new Vector3(transOri.position.x - tmpResult, transOri.position.y + tmpResult, transOri.position.z);
                break;
        }

        return result;
    }

    /// <summary>
    /// Sends each copy in the first texture list back to the original's local x and y with z zero,
    /// full alpha and drawing turned off; the second list and the sprite copies are untouched.
    /// </summary>
    private void startReturn()
    {
        foreach (UITexture tex in _listTexClone)
        {
            tex.transform.localPosition = new Vector3(_texOri.transform.localPosition.x, _texOri.transform.localPosition.y);
            tex.alpha = 1;
            tex.enabled = false;
        }
    }
}
