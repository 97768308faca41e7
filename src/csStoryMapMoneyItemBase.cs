/*
 * Base component holding the UI references shared by story map items. It also gives a position
 * summed through the whole transform hierarchy.
 */
using UnityEngine;

public class csStoryMapMoneyItemBase : MonoBehaviour 
{
    [SerializeField]
    protected UIWidget _widget = null;
    [SerializeField]
    protected UITexture _textureThumbnail = null;
    [SerializeField]
    protected UISprite _spriteFocus = null;
    [SerializeField]
    protected UILabel _labelTitle = null;
    [SerializeField]
    protected UILabel _labelSubTitle = null;
    [SerializeField]
    protected UISprite _spriteNew = null;
    [SerializeField]
    protected GameObject _objLock = null;

    public UIWidget Widget { get { return _widget; } }

    /// <summary>
    /// MapFieldからの相対位置ではなく、絶対位置を返す
    /// ※現在のところはシーズンアイテム用と見て良い
    /// </summary>
    /// <returns></returns>
    private Vector3 AbsoluteRecursive(Transform trans)
    {
        // Adds each ancestor's localPosition up to the root, ignoring rotation and scale. An item
        // at (98, 52) under a parent at (0, -300) under a root at (0, 0) gives (98, -248).
        if (trans.parent != null)
        {
            return trans.localPosition + AbsoluteRecursive(trans.parent);
        }
        else
        {
            return trans.localPosition;
        }
    }
    public Vector3 AbsolutePosition()
    {
        return AbsoluteRecursive(gameObject.transform);
    }
}
