using UnityEngine;

/// <summary>
/// Base of the story loading screens (csStoryLoading, csStoryLoadingSumatori).
/// </summary>
public class csStoryLoadingBase : MonoBehaviour
{
}
