/*
 * Controls the doubt stage background. It brightens the background texture as the opening steps
 * advance, and it runs a short brighten tween when the doubt action starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class csDoubtPartBackgroundPage : MonoBehaviour
{
    [SerializeField] private UITexture _textureBG;
    [SerializeField] private UITexture _textureFloor;
    [SerializeField] private List<UISprite> _spriteFlowerList;

    public float _textureAlphaDefualt = 0.8f;
    public float _bgAlphaDefault = 0.4f;
    public float _bgAlphaLast = 1.0f;

	public void PlayOpening(int totalNumber, int currentNumber)
    {
        // Interpolates linearly from the default to the last alpha by currentNumber/totalNumber
        // and clamps the result to 0–1. With the defaults, step 2 of 4 gives 0.4 + 0.6×0.5 = 0.7.
        float a = Mathf.Clamp01(_bgAlphaDefault + (_bgAlphaLast - _bgAlphaDefault) * (((float)currentNumber) / (float)totalNumber));
        _textureBG.alpha = a;
    }

    public void PlayDoubtPartAction()
    {
        foreach (UISprite target in _spriteFlowerList)
        {
            target.color = Color.white;
        }
        _textureFloor.alpha = 0.0f;
        // Applies the tween's start value at once, so the background snaps to 0.8 before the 0.4 s
        // tween raises it.
        evPlayDoubtPartActionUpdate(0);
        iTweenManager.PlayWithHashTable(0.0f, 1.0f, 0.4f, 0.0f, "evPlayDoubtPartActionUpdate", iTween.EaseType.easeInQuad.ToString(), iTween.LoopType.none, gameObject, "evPlayDoubtPartActionEnd", gameObject);
    }
    private void evPlayDoubtPartActionUpdate(float v)
    {
        // Goes from _textureAlphaDefualt up to 1: 0.8 at v=0, 0.9 at v=0.5, 1.0 at v=1.
        float a = Mathf.Clamp01(_textureAlphaDefualt + (1.0f - _textureAlphaDefualt) * v);
        _textureBG.alpha = a;
    }

    void evPlayDoubtPartActionEnd()
    {
    }
}
