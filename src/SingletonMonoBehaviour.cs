using UnityEngine;

/// <summary>
/// Base of the one-per-game components. Awake registers the instance; ShareInstance finds it, or
/// creates it on a new object when there is none.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	/// <summary>
	/// The registered instance, or null before one has woken up (or after it was destroyed).
	/// </summary>
	public static T Instance
	{
		get
		{
			if(_instance == null)
			{
				return null;
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		if(_instance == null)
		{
			_instance = this as T;
		}
	}

	public static T ShareInstance()
	{
		return ShareInstance<T>();
	}

	public static U ShareInstance<U>() where U : MonoBehaviour
	{
		U found = _instance as U;
		if(found != null)
		{
			return found;
		}
		found = FindObjectOfType<U>();
		if(found == null)
		{
			GameObject obj = new GameObject(typeof(U).Name);
			found = obj.AddComponent<U>();
		}
		if(_instance == null)
		{
			_instance = found as T;
		}
		return found;
	}
}
