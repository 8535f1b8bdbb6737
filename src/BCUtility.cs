using UnityEngine;
using System.Runtime.InteropServices;

public class BCUtility {
	public BCUtility () {
	}
	
#if (UNITY_IPHONE && !UNITY_EDITOR)
	[DllImport("__Internal")]
	extern static private bool pankiaUsingCheck ();

	[DllImport("__Internal")]
	extern static public void PostLeaderboardScore(int leaId, int score);

	[DllImport("__Internal")]
	extern static public void PostLeaderboardTimeScore(int leaId, int score);

	[DllImport("__Internal")]
	extern static public void UnlockAchievement(int achId);
#else
	static private bool pankiaUsingCheck() {
		return false;
	}

	static public void PostLeaderboardScore(int leaId, int score) {
	}

	static public void PostLeaderboardTimeScore(int leaId, int score) {
	}

	static public void UnlockAchievement(int achId) {
	}
#endif
}
