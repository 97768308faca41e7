using UnityEngine;

/// <summary>
/// Keeps one child of this grid at the centre of the scroll view above it. CenterOn springs the
/// scroll view so that the given child sits at the panel centre; springStrength sets how fast, and
/// onFinished runs once it has arrived.
/// </summary>
public class csCenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public float springStrength = 8f;

	public OnFinished onFinished;

	private GameObject _centeredObject;

	public GameObject centeredObject { get { return _centeredObject; } }

	protected virtual void Start()
	{
		// As NGUI's centring does: when a drag of the scroll view above ends, the child nearest the centre is centred.
		NGUITools.FindInParents<UIScrollView>(gameObject).onDragFinished += Recenter;
		if (_centeredObject == null)
		{
			Recenter();
		}
	}

	/// <summary>
	/// Centres on the active child closest to the panel centre.
	/// </summary>
	public void Recenter()
	{
		Transform panel = panelTransform();
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}
			Vector3 local = panel.InverseTransformPoint(child.position) - panelCenter(panel);
			float dist = local.sqrMagnitude;
			if (dist < min)
			{
				min = dist;
				closest = child;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	public void CenterOn(Transform target)
	{
		if (target == null)
		{
			return;
		}
		_centeredObject = target.gameObject;

		Transform panel = panelTransform();
		Vector3 offset = panel.InverseTransformPoint(target.position) - panelCenter(panel);
		offset.z = 0f;
		// As NGUI's centring does: a scroll view's spring moves its content and keeps its clip region in place.
		SpringPanel.Begin(panel.gameObject, panel.localPosition - offset, springStrength).onFinished = () =>
		{
			if (onFinished != null)
			{
				onFinished();
			}
		};
	}

	/// <summary>
	/// The centre of the panel's clip region, which stays on screen while the panel moves.
	/// </summary>
	private static Vector3 panelCenter(Transform panel)
	{
		UIPanel p = panel.GetComponent<UIPanel>();
		if (p == null)
		{
			return Vector3.zero;
		}
		Vector4 region = p.finalClipRegion;
		return new Vector3(region.x, region.y, 0f);
	}

	/// <summary>
	/// The scroll view panel the grid sits in, or the grid's parent when there is none.
	/// </summary>
	private Transform panelTransform()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null && panel.gameObject != gameObject)
		{
			return panel.transform;
		}
		return (transform.parent != null) ? transform.parent : transform;
	}
}
