// Stands in for SpriteStudio's SsPart: one drawn part of a playing sprite.

public class SsPart
{
	float alpha = 1f;

	public void ForceAlpha(float a)
	{
		alpha = a;
	}
}
