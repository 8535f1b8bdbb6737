/*
 * Opens the native HTML help screen, passing 0 when the system language is Japanese and 1
 * otherwise.
 */
using UnityEngine;

/// <summary>
/// ヘルプ情報を表示する
/// </summary>
public class HelpUtility
{
	public static void Show() {
			int i = LanguageChecker.IsJapanese ? 0 : 1;

			AndroidJavaClass iF = PankiaUtility.CreateInterfaceForMainActivity();
			iF.CallStatic("callHTMLHelpActivity", i );
	}
}
