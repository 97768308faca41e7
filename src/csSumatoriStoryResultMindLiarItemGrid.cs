using UnityEngine;

/// <summary>
/// Grid of the mind-liar suspect thumbnails. The item manager sets cellWidth and cellHeight from
/// the thumbnail size and then calls Reposition, which lays the cells out in one row centred on
/// the grid.
/// </summary>
public class csSumatoriStoryResultMindLiarItemGrid : UIGrid
{
	public new void Reposition()
	{
		base.Reposition();

		int count = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			if (transform.GetChild(i).gameObject.activeSelf) count++;
		}
		if (count == 0)
		{
			return;
		}
		float shiftX = (count - 1) * cellWidth * 0.5f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			Vector3 pos = child.localPosition;
			pos.x -= shiftX;
			child.localPosition = pos;
		}
	}
}
