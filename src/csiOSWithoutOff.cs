/*
 * Destroys this GameObject in Awake on every platform except the iOS player.
 */
using UnityEngine;

public class csiOSWithoutOff : MonoBehaviour {
	void Awake () {
		if (RuntimePlatform.IPhonePlayer != Application.platform) {
			Destroy (gameObject);
		}
	}
}
