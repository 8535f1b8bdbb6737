/*
 * Loads the SerializedSD sample asset at start, then prints its third string every frame.
 */
using UnityEngine;

public class Scene : MonoBehaviour {
	private SampleData sd;
	
	public Scene () {
	}

	void Start () {
		sd = Resources.Load ( "SerializedSD" ) as SampleData;
	}

	void Update () {
		print ( sd.StringList [ 2 ] );
	}
}
