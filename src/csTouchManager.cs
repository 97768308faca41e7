using UnityEngine;

/// <summary>
/// Tests of the current mouse (touch) position against story colliders. The pointer is taken into
/// world space through the main UI camera and then into each collider's own space, where it hits
/// when it lies inside the box's x/y extent.
/// </summary>
public static class csTouchManager
{
	private static Vector3 _lastMousePosition;

	private static bool isHit(BoxCollider box, Vector3 world)
	{
		Vector3 local = box.transform.InverseTransformPoint(world) - box.center;
		return Mathf.Abs(local.x) <= box.size.x * 0.5f && Mathf.Abs(local.y) <= box.size.y * 0.5f;
	}

	private static bool pointer(out Vector3 world)
	{
		Camera cam = C.MAINCAMERA();
		if (cam == null)
		{
			world = Vector3.zero;
			return false;
		}
		world = csAssistFunc.ConvertMouseToNGUI(cam);
		return true;
	}

	/// <summary>
	/// True when the pointer is over the collider, whatever lies in front of it.
	/// </summary>
	public static bool checkHitCheckAtCollider(BoxCollider box)
	{
		Vector3 world;
		if (box == null || !box.enabled || !box.gameObject.activeInHierarchy || !pointer(out world))
		{
			return false;
		}
		return isHit(box, world);
	}

	/// <summary>
	/// True when the collider is the front one (nearest the camera, the smallest z) of the active
	/// colliders under the pointer.
	/// </summary>
	public static bool checkHitCheckAtFrontCollider(BoxCollider box)
	{
		if (!checkHitCheckAtCollider(box))
		{
			return false;
		}
		Vector3 world;
		pointer(out world);
		float boxZ = box.transform.position.z;
		BoxCollider[] all = Object.FindObjectsOfType<BoxCollider>();
		foreach (BoxCollider other in all)
		{
			if (other == box || !other.enabled || !other.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (other.transform.position.z < boxZ && isHit(other, world))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when the pointer moved since the last call and is still over the collider.
	/// </summary>
	public static bool checkMoveAtCollider(BoxCollider box)
	{
		Vector3 pos = Input.mousePosition;
		bool moved = (pos - _lastMousePosition).sqrMagnitude > 0f;
		_lastMousePosition = pos;
		return moved && checkHitCheckAtCollider(box);
	}
}
