/*
 * After the base Awake, reads the init type from csMissionKaitouSwapData and loads the page prefab
 * whose name matches that enum member from the Mission folder under the main root.
 */
using UnityEngine;

public class csMission : csSceneBase
{
    public enum InitType
    {
        None = 0x00,
        KaitouType1,
        KaitouType2,
    }

    private const string kMISSION_FOLDERNAME = "Mission";


    protected override void Awake()
    {
        base.Awake();

        csMissionKaitouSwapData t_swap_data = GM.CheckSwapData<csMissionKaitouSwapData>();
        InitType t_type = (InitType)t_swap_data.SceneInitType;

        // The prefab name is the enum member's name, so KaitouType1 loads prefab KaitouType1 with
        // a csMissionKaitouType1 component. None loads no page.
        switch (t_type)
        {
        case InitType.KaitouType1:
            this.getPageComponent<csMissionKaitouType1>(t_type);
            break;
        case InitType.KaitouType2:
            this.getPageComponent<csMissionKaitouType2>(t_type);
            break;
        }
    }

    /// <summary>プロジェクトフォルダルートを取得して、引数で指定したコンポーネントを持つゲームオブジェクトを作成する</summary>
    /// <param name="type">作成するコンポーネントのタイプ</param>
    private T getPageComponent<T>(InitType type) where T : Component
    { return (csAssistFunc.LoadTargetProjectPrefab<T>(C.MAINROOT(), kMISSION_FOLDERNAME, type.ToString())); }
}
