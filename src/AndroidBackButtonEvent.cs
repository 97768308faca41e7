/*
 * Keeps a stack of callbacks for the Escape key and, each time CheckBackButtonEvent sees that key
 * released, runs only the most recently added one. InitManager creates the hosting GameObject,
 * which Awake keeps across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidBackButtonEvent : SingletonMonoBehaviour<AndroidBackButtonEvent>
{
	const string kESCAPE = "escape";

	float touchedTime;

	List<System.Action> list = new List<System.Action>();

	public static void InitManager()
	{
		GameObject onj  = new GameObject("AndroidBackButtonEvent");
		onj.AddComponent<AndroidBackButtonEvent>();
	}

	protected override void Awake()
	{
		DontDestroyOnLoad(gameObject);
		base.Awake();
	}

	public void AddCheckBackButtonEvent(System.Action ev) { list.Add(ev); }
	public void RemoveCheckBackButtonEvent(System.Action ev) { list.Remove(ev); }
	public bool HasEvent { get { return 0 < list.Count; } }

	public void CheckBackButtonEvent()
	{
		if (Input.GetKeyUp(kESCAPE) == true)
		{
			float gap = Time.time - touchedTime;
			// A release counts only if more than 2 seconds have passed since the last handled one.
			// touchedTime starts at 0, so releases in the first 2 seconds of play are ignored.
			if ((2.0f < gap) && (0 < list.Count))
			{
				if (list[list.Count-1] != null) { list[list.Count-1](); }
				touchedTime = Time.time;
			}
		}
	}
}
