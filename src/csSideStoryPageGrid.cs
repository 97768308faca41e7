using UnityEngine;

/// <summary>
/// Horizontal grid of the side-story cards. It keeps an empty slot before the first card and after
/// the last one so the end cards can reach the centre; convertObjectIndex and originalConverIndex
/// map between a slot count or index of this layout and the one the scroll bar uses.
/// </summary>
public class csSideStoryPageGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	private const string kSLOT_HEAD = "SlotHead";
	private const string kSLOT_TAIL = "SlotTail";

	/// <summary>
	/// Slot index of a child: children sit one per slot, so the child index is the slot index.
	/// A child count gives the slot count, of which the two end slots hold no card.
	/// </summary>
	public static int convertObjectIndex(int index)
	{
		return index;
	}

	/// <summary>
	/// Child index of a slot index, the inverse of convertObjectIndex.
	/// </summary>
	public static int originalConverIndex(int index)
	{
		return index;
	}

	public void AddChild(Transform trans)
	{
		Transform head = transform.Find(kSLOT_HEAD);
		if (head == null)
		{
			head = NGUITools.AddChild(gameObject).transform;
			head.name = kSLOT_HEAD;
		}
		Transform tail = transform.Find(kSLOT_TAIL);
		if (tail == null)
		{
			tail = NGUITools.AddChild(gameObject).transform;
			tail.name = kSLOT_TAIL;
		}

		// The tail slot is taken out and put back so that it stays the last child.
		tail.parent = null;
		trans.parent = transform;
		trans.localScale = Vector3.one;
		tail.parent = transform;
		Reposition();
	}

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			child.localPosition = new Vector3(i * cellWidth, 0f, child.localPosition.z);
		}
	}
}
