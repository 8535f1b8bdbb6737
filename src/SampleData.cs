/*
 * Sample asset holding a name, an age, a potential value and a list of strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class SampleData : ScriptableObject {
	public string MyName;
	public int Age;
	public float Potential;
	public List<string> StringList;

	public SampleData () {
	}
}
