// Stands in for SpriteStudio's SsImageFile: one image an animation draws from, with its materials.
using UnityEngine;

public class SsImageFile
{
	public Material[] materials = new Material[0];
}
