// Stands in for SpriteStudio's SsAnimation: an animation asset with its frame count, frame rate and image files.
using UnityEngine;

public class SsAnimation : ScriptableObject
{
	/// <summary>Last frame; the animation runs frames 0..EndFrame.</summary>
	public int EndFrame;
	public int FPS = 30;
	public SsImageFile[] ImageList = new SsImageFile[0];
}
