/*
 * Scene component whose Start only calls the base Start; it adds no behaviour to csSceneBase.
 */
using UnityEngine;

public class csRegist : csSceneBase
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
