/*
 * Keeps a UISprite's fillAmount equal to the serialized _fillAmount every frame, including in the
 * editor. Start first copies the sprite's own fill, so attaching the component leaves the sprite
 * unchanged.
 */
using UnityEngine;

/// <summary>
/// スプライトのfillAmountを更新するクラス
/// </summary>
[ExecuteInEditMode()]
public class csSpriteUpdater : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprite;

    [SerializeField]
    private float _fillAmount = 1.0f;

    void Start()
    {
        this._sprite = this.gameObject.GetComponent<UISprite>();
        if (this._sprite != null)
        {
            this._fillAmount = this._sprite.fillAmount;
        }
    }

    void Update()
    {
        if (this._sprite != null)
        {
            this._sprite.fillAmount = this._fillAmount;
        }
    }
}
