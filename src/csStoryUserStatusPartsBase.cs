/*
 * Base for status-view parts. Awake looks up the csStoryUserStatusView on the immediate parent
 * object and exposes it as Parent.
 */
using UnityEngine;

public class csStoryUserStatusPartsBase : MonoBehaviour {
	private csStoryUserStatusView _parent;
	protected csStoryUserStatusView Parent {
		get {
			return this._parent;
		} 
	}


	void Awake() {
		this._parent = this.gameObject.transform.parent.gameObject.GetComponent<csStoryUserStatusView>();
	}
}
