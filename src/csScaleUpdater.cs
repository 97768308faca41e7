using UnityEngine;

/// <summary>
/// Scales this object evenly on x and y; tweens drive it through updateXY by name.
/// </summary>
public class csScaleUpdater : MonoBehaviour
{
	public void updateXY(float scale)
	{
		csAssistFunc.ScaleformSetXAndY(transform, scale, scale);
	}
}
