/*
 * Base for shop list rows: holds the serialized widgets that derived rows fill, and lets callers
 * attach a click handler to the row's own UIButton.
 */
using UnityEngine;


//--------------------------------------------------------------------------------
/// <summary>
/// ショップ リストアイテム ベース
/// </summary>
//--------------------------------------------------------------------------------
public class csShopListItemBase : MonoBehaviour
{
    //=========================================================================
    // Variable.
    //=========================================================================
    [SerializeField] protected UISprite     _spriteSale;
    [SerializeField] protected UILabel      _labelName;
    [SerializeField] protected UILabel      _labelContents;
    [SerializeField] protected GameObject   _objContents;
    [SerializeField] protected UILabel      _labelPrice;
    [SerializeField] protected UITexture    _textureThumbnail;
    [SerializeField] protected UITexture    _textureThumbnailMono;

    [SerializeField] protected UISprite     _spriteThumbnail;

    
    //=========================================================================
    public	UIButton	Button
    {
        // Looked up on every access, and null when the row's object has no UIButton.
        get{ return gameObject.GetComponent<UIButton>();	}
    }

    //=========================================================================
    public bool		AddOnclick(EventDelegate.Callback callback)
    {
        // Without a UIButton nothing is attached and false is returned; otherwise the callback
        // joins onClick and true is returned.
        UIButton clickButton = this.Button;
        if (clickButton != null)
        {
            EventDelegate.Add(clickButton.onClick, callback);
            return true;
        }
        
        return false;
    }
}
