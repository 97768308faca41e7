using UnityEngine;

///<summary>
/// 疑惑フェーズコントローラー
///   疑惑デッキの操作
///</summary>

/// <exclude />
public class csStoryDoubtPhaseController : MonoBehaviour
{
    /// <summary>
    /// Holds only an empty constructor.
    /// </summary>
    public csStoryDoubtPhaseController()
    {
    }
}
