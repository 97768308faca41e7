/*
 * Scene component whose only code, Start, calls the base Start, so it behaves as csSceneBase.
 */
using UnityEngine;

public class csPreview : csSceneBase
{
    #region Field

    #endregion

    #region Property

    #endregion

    #region Event

    #endregion

    #region MonoBehaviour共通処理

    protected override void Start()
    {
        base.Start();
    }

    #endregion

    #region Method

    #endregion
}
