/*
 * Debug mode here simply follows Unity's Debug.isDebugBuild.
 */
using UnityEngine;

public class DebugFlgChecker
{
	static bool isEditorDebug = true;
	public static bool IsDebugMode {
		get {
				return Debug.isDebugBuild;
		}
	}
}
