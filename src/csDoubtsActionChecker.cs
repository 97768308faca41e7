using UnityEngine;

/// <summary>
/// This class has no behaviour.
/// </summary>
public class csDoubtsActionChecker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
