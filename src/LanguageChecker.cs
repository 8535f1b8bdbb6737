/*
 * Reports whether the device's system language is Japanese, checked again on every read.
 */
using UnityEngine;

public class LanguageChecker
{
	static bool isJapanese = true;
	
	public static void SetIsJapanese ( bool b )
	{
		isJapanese = b;
	}
	
	public static bool IsJapanese {
		get {
			return (Application.systemLanguage == SystemLanguage.Japanese);
		}
	}
}
