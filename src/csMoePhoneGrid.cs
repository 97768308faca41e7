using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Message list of the phone screen: children are stacked downwards in the order added, each
/// under the one before.
/// </summary>
public class csMoePhoneGrid : MonoBehaviour
{
	[SerializeField]
	private float _cellHeight = 100f;

	public void AddChild(Transform child)
	{
		child.parent = this.transform;
		child.localScale = Vector3.one;
		Reposition();
	}

	/// <summary>
	/// Children in order, from the top.
	/// </summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in this.transform)
		{
			list.Add(t);
		}
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		// The newest message sits at the bottom (y 0); older ones move up.
		for (int i = 0; i < list.Count; i++)
		{
			Vector3 pos = list[i].localPosition;
			pos.x = 0f;
			pos.y = (list.Count - 1 - i) * _cellHeight;
			list[i].localPosition = pos;
		}
	}
}
