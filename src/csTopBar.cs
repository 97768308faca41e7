using UnityEngine;

/// <summary>
/// Top bar of a full-screen page.
/// </summary>
public class csTopBar : MonoBehaviour
{
}
