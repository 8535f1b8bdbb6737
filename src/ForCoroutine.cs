using UnityEngine;

/// <summary>
/// Empty component, usable as a host object for starting coroutines.
/// </summary>
public class ForCoroutine : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
