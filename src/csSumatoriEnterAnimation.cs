/*
 * Plays a curtain-sprite scale tween as a full-screen transition. Show loads the prefab, stores
 * the callback, delay and duration, lifts its panel above the current foreground and starts one of
 * two tweens. BIGGER grows the curtain from scale 1 to 21, calls the callback and then destroys
 * the object. SMALLER shrinks it from 21 to 1, turns on the black texture and calls the callback,
 * but leaves the object alive. The fields are assigned before the Play call because each tween
 * reads animDuration and delayDuration when it is created.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class csSumatoriEnterAnimation : csPopupComponentBase
{
    public enum AnimType
    {
        BIGGER,
        SMALLER,
    }

    [SerializeField]
    private UISprite curtainSprite;
    [SerializeField]
    private UITexture blackTexture;

    /// <summary>
    /// Seconds the tween waits before it starts; it is read only when a tween is built.
    /// </summary>
    private float delayDuration;
    private float animDuration;
    Action OnComplete;

    public static csSumatoriEnterAnimation Show(AnimType animType, float delayDuration, float animDuration, System.Action onCompletedCallback = null)
    {
        csSumatoriEnterAnimation prefab = csAssistFunc.LoadTargetProjectPrefab<csSumatoriEnterAnimation>(
                                            C.MAINROOT(), "Story", "StoryEnterAnimation");
        prefab.OnComplete = onCompletedCallback;
        prefab.delayDuration = delayDuration;
        prefab.animDuration = animDuration;

        int depth = csAssistFunc.getForegroundDepth();
        // Pre-increment puts the panel one above the foreground, so the curtain draws over open
        // UI: a foreground depth of 10 gives depth 11.
        prefab.GetComponent<UIPanel>().depth = ++depth;

        switch(animType)
        {
            case AnimType.BIGGER:
                {
                    prefab.PlayBiggerAnim();
                    break;
                }
            case AnimType.SMALLER:
                {
                    prefab.PlaySmallerAnim();
                    break;
                }
        }

        return prefab;
    }

    private void PlaySmallerAnim()
    {
        curtainSprite.transform.localScale = new Vector3(21f, 21f, 1f);    //  最大サイズ
        curtainSprite.transform.DOScale(new Vector3(1f, 1f, 1f), animDuration)
                      .SetDelay(delayDuration)                                     //  指定秒数待って処理開始
                      .OnComplete(() =>
                      {
                          // After the shrink the black texture stays up and nothing here destroys
                          // the object, so removing it is up to whoever holds the returned
                          // instance.
                          blackTexture.gameObject.SetActive(true);

                          if (OnComplete != null)
                          {
                              OnComplete();
                          }
                      });
    }

    private void PlayBiggerAnim()
    {
        curtainSprite.transform.localScale = new Vector3(1f, 1f, 1f);    //  最小サイズ
        curtainSprite.transform.DOScale(new Vector3(21f, 21f, 1f), animDuration)
                      .SetDelay(delayDuration)                                        //  指定秒数待って処理開始
                      .OnComplete(() =>
        {
            if (OnComplete != null)
            {
                OnComplete();
            }

            // Destroy runs after the callback, so the callback still sees this object alive.
            Destroy(gameObject);
        });
    }

}
