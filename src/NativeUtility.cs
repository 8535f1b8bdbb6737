/*
 * Static helpers for native diagnostics; LogNative writes its text through Unity's Debug.Log.
 */
using UnityEngine;

public class NativeUtility {

	public static int GetUsedMemoryInKB() {
			return 0;
	}
	
	
	/// <summary>
   /// NativeのLog関連に渡す
   /// </summary>
   public static void LogNative(string txt) {
			Debug.Log(txt);
   }
} 
