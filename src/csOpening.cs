/*
 * Start begins MoveNextScene with a zero-second delay. It then plays the late alpha fade-out and,
 * in its callback, calls MoveSceneNoStack for the LOGIN scene with an empty csSceneSwapData. Awake
 * and Update only call the base implementations.
 */
using UnityEngine;
using System.Collections;

public class csOpening : csSceneBase
{
    #region Field

    #endregion

    #region Property

    #endregion

    #region Event

    #endregion

    #region MonoBehaviour共通処理

    protected override void Awake()
    {
        base.Awake();

    }


    protected override void Start()
    {
        base.Start();

        StartCoroutine(MoveNextScene(0.0f));
    }


    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region Method
    private IEnumerator MoveNextScene(float val)
    {
        yield return new WaitForSeconds(val);

        csMoveSceneAnimation.FadeOutLateAlpha((csMoveSceneAnimation anim) =>
        {
            GM.MoveSceneNoStack(csGameManager.SceneState.LOGIN, new csSceneSwapData());
        });
    }
    #endregion
}
