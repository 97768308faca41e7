/*
 * Drives a pop-up menu of bookmark buttons. OpenMenu activates the buttons and collider, moves and
 * rotates each button toward its matching _objTargets position, and fades the buttons and a
 * background shade in. CloseMenu moves them back to this object's position and fades them out.
 * _isAnimating and _isOpen gate every entry point: opening works only from fully closed, closing
 * and selecting only from fully open and idle, and each tween's end callback clears _isAnimating.
 * A left mouse release starts closing. A selected button's object name is parsed into BtnState and
 * forwarded to the parent's Story.
 */
using UnityEngine;

public class csStoryShioriMenu : csStoryUserStatusPartsBase
{
    /// <summary>
    /// Member names must match the button object names exactly, because OnSelected parses
    /// UIButton.current.name into this enum.
    /// </summary>
    private enum BtnState
    {
        Gold,
        Silver,
        Paper,
        Shop
    }

    [SerializeField]
    private UnityEngine.BoxCollider _collider;
    [SerializeField]
    private UnityEngine.GameObject[] _objTargets;
    [SerializeField]
    private UISprite[] _spriteSioriMenus;
    [SerializeField]
    private UISprite _spriteBG;
    [SerializeField]
    private UISprite _spriteBtnDammy;

    private bool _isOpen;
    private bool _isAnimating;

    public bool IsOpen { get { return _isOpen; } }
    public bool IsAnimating { get { return _isAnimating; } }

    [SerializeField]
    private float _duration = 0.4f;
    [SerializeField]
    private float _delay = 0.05f;
    [SerializeField]
    private float _shadow = 70f;
    [SerializeField]
    private iTween.EaseType _easeTypeOpen = iTween.EaseType.easeOutBack;
    [SerializeField]
    private iTween.EaseType _easeTypeClose = iTween.EaseType.easeInBack;

    void Update()
    {
        // CloseMenu ignores this unless the menu is fully open and idle, so releases during the
        // opening animation do nothing.
        if (Input.GetMouseButtonUp(0))
        {
            CloseMenu(true);
        }
    }

    /// <summary>
    /// ボタン表示設定
    /// </summary>
    /// <param name="isActive"></param>
    void SetBtnsActive(bool isActive)
    {
        for (int i = 0; i < _spriteSioriMenus.Length; i++)
        {
            _spriteSioriMenus[i].gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// ボタンが押された場合
    /// </summary>
    public void OnSelected()
    {

        if (_isAnimating || !_isOpen)
        {
            return;
        }

        // Enum.Parse throws ArgumentException for a name not in BtnState. Shop shares its branch
        // with default.
        var value = (csStoryShioriMenu.BtnState)System.Enum.Parse(typeof(csStoryShioriMenu.BtnState), UIButton.current.name);
        switch (value)
        {
            case csStoryShioriMenu.BtnState.Gold:
                {
                    Parent.Story.OnUseSiori("siori01");
                }
                break;
            case csStoryShioriMenu.BtnState.Silver:
                {
                    Parent.Story.OnUseSiori("siori02");
                }
                break;
            case csStoryShioriMenu.BtnState.Paper:
                {
                    Parent.Story.OnUseSiori("siori03");
                }
                break;
            case csStoryShioriMenu.BtnState.Shop:
            default:
                {
                    Parent.Story.OnShop();
                }
                break;
        }
    }


    /// <summary>
    /// しおりメニューOpen
    /// </summary>
    /// <param name="isAnimating"></param>
    public void OpenMenu(bool isAnimating)
    {
        if (_isAnimating || _isOpen)
        {
            return;
        }

        // ボタンをActiveにする
        SetBtnsActive(true);

        // コライダーをOnにする
        _collider.enabled = true;

        // 全てのボタンに対してのアニメーション
        for (int i = 0; i < _spriteSioriMenus.Length; i++)
        {
            // _objTargets needs at least as many entries as _spriteSioriMenus, because button i
            // moves to target i.
            GameObject targetParent = _objTargets[i];
            iTweenManager.MoveToXY( targetParent.transform.position.x, targetParent.transform.position.y,
                                    _duration, _delay, _spriteSioriMenus[i].gameObject, _easeTypeOpen.ToString() );

            iTweenManager.RotateToZ(720, _duration, _spriteSioriMenus[i].gameObject);

        }


        _isAnimating = true;
        _isOpen = true;
        // Applying the v = 0 frame first makes the buttons and shade fully transparent before the
        // tween's first update.
        evUpdateOpen(0);

        // The update and end callbacks are passed by name, so renaming evUpdateOpen or evEndOpen
        // means changing these strings too.
        iTweenManager.PlayWithHashTable(0, 1, _duration, _delay, "evUpdateOpen", _easeTypeOpen.ToString(), iTween.LoopType.none, this.gameObject, "evEndOpen", this.gameObject);
    }

    private void evUpdateOpen(float v)
    {
        // The shade reaches its full _shadow value (out of 255) at v = 0.625, while the buttons
        // fade in linearly. With the default 70 at v = 0.5: s = 56, giving an alpha of about 0.22,
        // and the buttons are at 0.5.
        float s = _shadow * Mathf.Clamp01( v * 1.6f );
        float c = Mathf.Clamp01( v );
        _spriteBG.alpha = s / 255f;
        _spriteBtnDammy.alpha = c;
        for (int i = 0; i < _spriteSioriMenus.Length; i++)
        {
            _spriteSioriMenus[i].alpha = c;
        }
    }

    private void evEndOpen()
    {
        _isAnimating = false;
    }

    public void CloseMenu(bool isAnimating)
    {
        if (_isAnimating || !_isOpen)
        {
            return;
        }

        for (int i = 0; i < _spriteSioriMenus.Length; i++)
        {
            iTweenManager.MoveToXY( this.gameObject.transform.position.x, this.gameObject.transform.position.y,
                                    _duration, _delay, _spriteSioriMenus[i].gameObject, _easeTypeClose.ToString());

            iTweenManager.RotateToZ(-720, _duration, _spriteSioriMenus[i].gameObject);
        }


        // _isOpen stays true until evEndClose, so IsOpen still reports true during the closing
        // animation.
        _isAnimating = true;
        evUpdateClose(0);
        iTweenManager.PlayWithHashTable(0, 1, _duration, _delay, "evUpdateClose", _easeTypeClose.ToString(), iTween.LoopType.none, this.gameObject, "evEndClose", this.gameObject);
    }

    private void evUpdateClose(float v)
    {
        // The buttons drop to 0.7 alpha at once and are gone by v = 0.7, and the shade is gone by
        // v = 0.625. At v = 0.3 with the default shade: s = 70 − 33.6 = 36.4 and c = 0.4.
        float s = _shadow - _shadow * Mathf.Clamp01( v * 1.6f );
        float c = Mathf.Clamp01( 1f - v - 0.3f );
        _spriteBG.alpha = s / 255f;
        _spriteBtnDammy.alpha = c;
        for (int i = 0; i < _spriteSioriMenus.Length; i++)
        {
            _spriteSioriMenus[i].alpha = c;
        }
    }

    private void evEndClose()
    {
        _isAnimating = false;
        // The buttons and the collider are turned off only after the fade, so they stay visible
        // while it runs.
        _isOpen = false;

        SetBtnsActive(false);

        // コライダーをOffにする
        _collider.enabled = false;
    }
}
