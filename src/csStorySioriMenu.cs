/*
 * Runs an animated menu of bookmark buttons with the same logic as the Shiori menu. Opening
 * enables the buttons and collider, moves each button to its target position while rotating it,
 * and fades the buttons and a background shade in through a tween callback. Closing sends the
 * buttons back to this object's position and fades them out. Only at the end of closing are the
 * buttons and collider disabled. The flags _isOpen and _isAnimating let one transition run at a
 * time, and they block selection unless the menu is open and idle.
 */
using UnityEngine;

public class csStorySioriMenu : csStoryUserStatusPartsBase
{
    /// <summary>
    /// Names must match the button object names exactly, because OnSelected parses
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
        // CloseMenu returns early unless the menu is open and no tween is running, so a release
        // during opening is ignored.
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

        // A button name missing from BtnState makes Enum.Parse throw ArgumentException. Shop and
        // default take the same branch.
        var value = (csStorySioriMenu.BtnState)System.Enum.Parse(typeof(csStorySioriMenu.BtnState), UIButton.current.name);
        switch (value)
        {
            case csStorySioriMenu.BtnState.Gold:
                {
                    Parent.Story.OnUseSiori("siori01");
                }
                break;
            case csStorySioriMenu.BtnState.Silver:
                {
                    Parent.Story.OnUseSiori("siori02");
                }
                break;
            case csStorySioriMenu.BtnState.Paper:
                {
                    Parent.Story.OnUseSiori("siori03");
                }
                break;
            case csStorySioriMenu.BtnState.Shop:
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
            // Button i moves to _objTargets[i], so that array must be at least as long as
            // _spriteSioriMenus.
            GameObject targetParent = _objTargets[i];
            iTweenManager.MoveToXY( targetParent.transform.position.x, targetParent.transform.position.y,
                                    _duration, _delay, _spriteSioriMenus[i].gameObject, _easeTypeOpen.ToString() );

            iTweenManager.RotateToZ(720, _duration, _spriteSioriMenus[i].gameObject);

        }


        _isAnimating = true;
        _isOpen = true;
        // The v = 0 frame is set first, so the shade and buttons start transparent.
        evUpdateOpen(0);

        // The callbacks are named by string, so renaming evUpdateOpen or evEndOpen requires
        // changing these arguments as well.
        iTweenManager.PlayWithHashTable(0, 1, _duration, _delay, "evUpdateOpen", _easeTypeOpen.ToString(), iTween.LoopType.none, this.gameObject, "evEndOpen", this.gameObject);
    }

    private void evUpdateOpen(float v)
    {
        // The shade is full at v = 0.625 (1 / 1.6), while the buttons track v directly. With
        // _shadow 70 at v = 0.5, the shade alpha is 56 / 255, about 0.22.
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


        // _isOpen remains true through the closing tween and is cleared only in evEndClose.
        _isAnimating = true;
        evUpdateClose(0);
        iTweenManager.PlayWithHashTable(0, 1, _duration, _delay, "evUpdateClose", _easeTypeClose.ToString(), iTween.LoopType.none, this.gameObject, "evEndClose", this.gameObject);
    }

    private void evUpdateClose(float v)
    {
        // The buttons jump to 0.7 alpha and reach 0 at v = 0.7, while the shade reaches 0 at v =
        // 0.625. For example, v = 0.3 gives s = 36.4 and c = 0.4.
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
        _isOpen = false;

        // The buttons and collider are deactivated only after the fade-out, so they stay visible
        // while fading.
        SetBtnsActive(false);

        // コライダーをOffにする
        _collider.enabled = false;
    }
}
