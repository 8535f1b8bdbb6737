/*
 * Marks the language as not Japanese in Awake, then loads MainGame in Start.
 */
using UnityEngine;

/// <summary>
/// 英語版クエストのルートシーンクラス
/// </summary>
public class EnglishMainGameScene : MonoBehaviour
{
    private void Awake()
    {
        // 日本語かどうかの情報をOFF
        LanguageChecker.SetIsJapanese(false);
    }

	void Start ()
    {
        Application.LoadLevel("MainGame");
	}
}
