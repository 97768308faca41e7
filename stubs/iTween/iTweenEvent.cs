// Stands in for iTweenEvent: a named iTween set up in the editor on a GameObject and started with Play().
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public string tweenName = string.Empty;

	/// <summary>The event of that name on the object; the object holds it as its prefab would (an event with no tween values set).</summary>
	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
		{
			if (e.tweenName == name) return e;
		}
		iTweenEvent added = obj.AddComponent<iTweenEvent>();
		added.tweenName = name;
		return added;
	}

	/// <summary>Starts the event's tween. The values set in the editor are not known here, so nothing moves.</summary>
	public void Play()
	{
	}
}
