/*
 * Holds the Android main activity's class name and hands out one AndroidJavaClass for it, which
 * other utilities use for static Java calls.
 */
using UnityEngine;

public class PankiaUtility : MonoBehaviour
{
	public static string PACKAGE_NAME = "jp.co.talroto.mogumon2";
	public static string ACTIVITY_CLASS_NAME = PACKAGE_NAME + ".MainActivity";
 	private static AndroidJavaClass ifForMainActivity;
	
	/// <summary>
	/// Androidメソッド呼び出し用のclass
	/// </summary>
	public static AndroidJavaClass CreateInterfaceForMainActivity() {
		// The class object is made on the first request and reused by every later caller.
		if (ifForMainActivity == null) {
			ifForMainActivity = new AndroidJavaClass(ACTIVITY_CLASS_NAME);
		}
		return ifForMainActivity;	
 
	}
}
