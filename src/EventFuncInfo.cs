/*
 * Bundles a key, a target GameObject and a message name, assigned only by the constructor and read
 * back through getter-only properties.
 */
using UnityEngine;

public class EventFuncInfo {

	// member
	private string _key = string.Empty;
	private GameObject _target;
	private string _messageName = string.Empty;

	// get/set
	public string Key {
		get {return this._key;}
	}

	public GameObject Target {
		get {return this._target;}
	}

	public string MessageName {
		get {return this._messageName;}
	}

	// constructor
	public EventFuncInfo(string key, GameObject target, string messageName) {
		this._key = key;
		this._target = target;
		this._messageName = messageName;
	}
}
