using UnityEngine;

public class csZombieObject : MonoBehaviour
{
	/// <summary>
	/// Initializes a new instance of the <see cref="csZombieObject"/> class.
	/// </summary>
	public csZombieObject()
	{
	}

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// Keeps this object alive across scene loads, so its components survive scene changes.
		DontDestroyOnLoad(gameObject);
	}
}
