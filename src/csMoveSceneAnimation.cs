/*
 * Plays full-screen scene transitions over the UI, either a fade of the whole panel or a
 * silhouette mask that scales between 52 and 0.1. Each static FadeIn or FadeOut method calls
 * getInstance, which adds the prefab above every active panel and records it in current. The
 * method then sets sprites and timing and calls startAnimation. An iTween tween feeds a value
 * between 0 and 1 into evUpdate and calls evEnd when done, which raises evMoveSceneAnimationEnd.
 * FadeIn runs the value from 1 to 0 and destroys itself at the end; FadeOut runs from 0 to 1 and
 * leaves its cover in place until Remove is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csMoveSceneAnimation : MonoBehaviour 
{
    private enum AnimationTypes
    {
        Alpha,
        Star,
        Triangle,
        Square,
    }

    #region Delegate
    public delegate void MoveSceneAnimationEnd(csMoveSceneAnimation anim);
    #endregion

    #region Constants

    /// <summary>
    /// Mask scale at v = 0 and at v = 1 respectively; see evUpdate.
    /// </summary>
    private const float kSTART_SCALE = 52.0f;
    private const float kEND_SCALE = 0.1f;
    #endregion

    #region Variables

    /// <summary>
    /// The most recently created instance: getInstance sets it, and evEnd and RemoveCurrentAnim
    /// clear it.
    /// </summary>
    public static csMoveSceneAnimation current;

    [SerializeField]
    private GameObject _objSprites;
    [SerializeField]
    private UIPanel _panel;
    [SerializeField]
    private UISprite _spriteSilhouette;
    [SerializeField]
    private UISprite _spriteCenter;

    private AnimationTypes _animationType;
    /// <summary>
    /// True for FadeIn calls, in which case the tween runs from 1 to 0 and evEnd destroys the
    /// object.
    /// </summary>
    private bool _isReverse = false;

    #endregion

    #region Properties

    /// <summary>
    /// Seconds RemoveCurrentAnim waits before removing current.
    /// </summary>
    public float removeTransitionDelay = 0.5f;

    public float delay = 0.0f;
    /// <summary>
    /// Default tween length and delay in seconds; the Alpha and LateAlpha setups overwrite them
    /// before starting.
    /// </summary>
    public float duration = 0.4f;
    /// <summary>
    /// easeType is used going from 0 to 1, and reverseEaseType going from 1 to 0.
    /// </summary>
    public iTween.EaseType easeType = iTween.EaseType.easeOutCubic;
    public iTween.EaseType reverseEaseType = iTween.EaseType.easeInCubic;

	#endregion
	
    #region Events

    public event MoveSceneAnimationEnd evMoveSceneAnimationEnd;

    #endregion

    #region Methods

    /// <summary>
    /// After removeTransitionDelay seconds, removes whichever instance is current at that moment,
    /// not necessarily this one. callBack runs only if there was an instance to remove.
    /// </summary>
    private IEnumerator RemoveCurrentAnim(System.Action callBack = null)
    {
        yield return new WaitForSeconds(removeTransitionDelay);

        if(current != null)
        {
            current.Remove();
            current = null;
            if(callBack != null)
            {
                callBack();
            }
        }
    }

    #region LateAlpha Settings

    /// <summary>
    /// FadeInの遅延バージョン ちょっと後からフェードさせる
    /// </summary>
    public static csMoveSceneAnimation FadeInLateAlpha(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationLateAlpha(true, callBack);
    }

    /// <summary>
    /// FadeOutの遅延バージョン ちょっと後からフェードさせる
    /// </summary>
    public static csMoveSceneAnimation FadeOutLateAlpha(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationLateAlpha(false, callBack);
    }

    /// <summary>
    /// 遅延フェードアニメーション ちょっと後からフェードさせる
    /// </summary>
    private static csMoveSceneAnimation AnimationLateAlpha(bool isReverse, MoveSceneAnimationEnd callBack = null)
    {
        // Both directions use a 0.9-second tween after a 0.2-second delay. The silhouette is
        // hidden and the center sprite fully opaque, so only the panel alpha changes.
        var anim = getInstance(callBack);
        anim.duration = 0.9f;
        anim.delay = 0.2f;
        anim._spriteSilhouette.alpha = 0.0f;
        anim._spriteCenter.alpha = 1.0f;
        anim.startAnimation(isReverse, AnimationTypes.Alpha);

        return anim;
    }

    #endregion
    #region Alpha Settings

    /// <summary>
    /// Alphaを使ったフェードイン
    /// </summary>
    public static csMoveSceneAnimation FadeInAlpha(MoveSceneAnimationEnd callBack = null)
    {
        // On MONEY no object is created: the callback runs at once with null and null is returned,
        // so both callback and caller must handle null.
        if(C.kPROJECT == C.PROJECT.MONEY)
        {
            if(callBack != null) callBack(null);
            return null;
        }
        return AnimationAlpha(true, callBack);
    }

    /// <summary>
    /// Alphaを使ったフェードアウト
    /// </summary>
    public static csMoveSceneAnimation FadeOutAlpha(MoveSceneAnimationEnd callBack = null)
    {
        if(C.kPROJECT == C.PROJECT.MONEY)
        {
            if(callBack != null) callBack(null);
            return null;
        }
        return AnimationAlpha(false, callBack);
    }

    /// <summary>
    /// Alphaアニメーション
    /// </summary>
    private static csMoveSceneAnimation AnimationAlpha(bool isReverse, MoveSceneAnimationEnd callBack = null)
    {
        var anim = getInstance(callBack);
        // Fading in takes 0.3 seconds and fading out 0.2; the delay keeps the field default.
        if(isReverse)
        {
            anim.duration = 0.3f;
        }
        else
        {
            anim.duration = 0.2f;
        }
        anim._spriteSilhouette.alpha = 0.0f;
        anim._spriteCenter.alpha = 1.0f;
        anim.startAnimation(isReverse, AnimationTypes.Alpha);

        return anim;
    }
    #endregion
    #region Square settings

    /// <summary>
    /// スクエアでフェードイン
    /// </summary>
    public static csMoveSceneAnimation FadeInSquare(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationSquare(true, callBack);
    }

    /// <summary>
    /// スクエアでフェードアウト
    /// </summary>
    public static csMoveSceneAnimation FadeOutSquare(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationSquare(false, callBack);
    }

    /// <summary>
    /// スクエア型のアニメーションをする準備
    /// </summary>
    private static csMoveSceneAnimation AnimationSquare(bool isReverse, MoveSceneAnimationEnd callBack = null)
    {
        var anim = getInstance(callBack);
        // Square hides the silhouette sprite and keeps only the other sprites under _objSprites.
        anim._spriteSilhouette.gameObject.SetActive(false);
        anim.startAnimation(isReverse, AnimationTypes.Square);

        return anim;
    }

    #endregion
    #region Star settings

    /// <summary>
    /// Star型アニメーションでフェードインします
    /// </summary>
    public static csMoveSceneAnimation FadeInStar(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationStar(true, callBack);
    }

    /// <summary>
    /// Star型アニメーションでフェードアウトします
    /// </summary>
    public static csMoveSceneAnimation FadeOutStar(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationStar(false, callBack);
    }

    /// <summary>
    /// Star型アニメーションをする準備
    /// </summary>
    private static csMoveSceneAnimation AnimationStar(bool isReverse, MoveSceneAnimationEnd callBack = null)
    {
        var anim = getInstance(callBack);
        // Star only swaps the silhouette sprite; the scaling is shared with Triangle and Square in
        // evUpdate.
        anim._spriteSilhouette.spriteName = "mask_star";
        anim.startAnimation(isReverse, AnimationTypes.Star);

        return anim;
    }

    #endregion

    #region Triangle settings
    /// <summary>
    /// Triangle型のアニメーションでフェードインします
    /// </summary>
    public static csMoveSceneAnimation FadeInTriangle(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationTriangle(true, callBack);
    }
    /// <summary>
    /// Triangle型のアニメーションでフェードアウトします
    /// </summary>
    public static csMoveSceneAnimation FadeOutTriangle(MoveSceneAnimationEnd callBack = null)
    {
        return AnimationTriangle(false, callBack);
    }
    /// <summary>
    /// Triangle型のアニメーションをする準備
    /// </summary>
    private static csMoveSceneAnimation AnimationTriangle(bool isReverse, MoveSceneAnimationEnd callBack = null)
    {
        var anim = getInstance(callBack);
        anim._spriteSilhouette.spriteName = "MoveSceneAnimationBG";
        anim.startAnimation(isReverse, AnimationTypes.Triangle);

        return anim;
    }
    #endregion

    /// <summary>
    /// インスタンスを作ります
    /// </summary>
    private static csMoveSceneAnimation getInstance(MoveSceneAnimationEnd callBack = null)
    {
        // Each call creates a new object and replaces current; an earlier instance is not removed
        // here. The callback is subscribed before startAnimation runs.
        var parent = GameObject.FindWithTag(C.STR_TAG_MAINROOT);
        var path = C.STR_PATH_PREFABS_PROJECT  + "/Common/" + "MoveSceneAnimation";
        var obj = NGUITools.AddChild(parent, ((GameObject)Resources.Load(path))).GetComponent<csMoveSceneAnimation>();
                
        // One above the highest active panel depth, so the transition covers all open UI.
        obj._panel.depth = getForegroundDepth() + 1;
        if(callBack != null) obj.evMoveSceneAnimationEnd += callBack;

        current = obj;
        return obj;
    }

    /// <summary>
    /// Maximum depth over active panels, starting at 0. Panels at 2 and 5 give 5, so a new
    /// transition gets 6.
    /// </summary>
    protected static int getForegroundDepth()
    {
        UIPanel[] panels = NGUITools.FindActive<UIPanel>();
        int depth = 0;
        foreach(UIPanel panel in panels)
        {
            if(panel.depth > depth)
            {
                depth = panel.depth;
            }
        }   
       
        return depth;
    }

    void OnDestory()
    {
        evMoveSceneAnimationEnd = null;
    }

    /// <summary>
    /// フェードアニメーションの開始処理
    /// </summary>
    private void startAnimation(bool isReverse, AnimationTypes animationType)
    {
        _isReverse = isReverse;
        _animationType = animationType;
        // Forward runs from 0 to 1 with easeType, and reverse runs from 1 to 0 with
        // reverseEaseType. iTween sends each value to evUpdate and calls evEnd on this object when
        // done.
        var easeType = this.easeType;
        float from = 0.0f;
        float to = 1.0f;
        if(isReverse)
        {
            easeType = reverseEaseType;
            from = 1.0f;
            to = 0.0f;
        }

        iTweenManager.PlayWithHashTable(
            from, to, duration, delay,
            "evUpdate", easeType.ToString(), iTween.LoopType.none,
            this.gameObject, "evEnd", this.gameObject
        );

        // Applies the start value at once, so the first state is shown during the delay rather
        // than the prefab's default look.
        evUpdate(from);
    }

    /// <summary>
    /// フェードアニメーションが動いている時
    /// </summary>
    private void evUpdate(float v)
    {
        switch (_animationType)
        {
            case AnimationTypes.Alpha:
                // Panel alpha follows v plus 0.001, clamped: v = 0 gives 0.001 and v = 1 gives 1.
                _panel.alpha = Mathf.Clamp01(v + 0.001f);
                break;

            case AnimationTypes.Star:
            case AnimationTypes.Triangle:
            case AnimationTypes.Square:
                // The center sprite is visible only when v is exactly 1, that is, at the end of
                // FadeOut or the start of FadeIn.
                _spriteCenter.alpha = v == 1.0f ? 1.0f : 0.0f;
                float max = kSTART_SCALE - kEND_SCALE;
                // Scale falls linearly as v rises: v = 0 gives 52, v = 0.5 gives 0.1 + 51.9 × 0.5
                // = 26.05, and v = 1 gives 0.1.
                float current = kEND_SCALE + max * (1.0f - v);
                csAssistFunc.ScaleformSetXAndY(_objSprites.transform, current, current);
                break;
        }
    }

    /// <summary>
    /// フェードアニメーションが終わった時
    /// </summary>
    private void evEnd()
    {
        // Listeners receive this instance and run before current is cleared and before a FadeIn
        // instance destroys itself.
        if(evMoveSceneAnimationEnd != null)
        {
            evMoveSceneAnimationEnd(this);
        }

        current = null;
        if(_isReverse)
        {
            Remove();
        }
    }

    /// <summary>
    /// 自分自身を消します
    /// </summary>
    public void Remove()
    {
        Destroy(gameObject);
    }
    #endregion

}
