/*
 * Shows or hides the banner ad and requests an interstitial ad by calling static Java methods on
 * the main activity class that PankiaUtility provides. A debug flag can block showing the banner.
 */
using UnityEngine;

public class AdMobUtility
{
	public static void SetAdMobVisible( bool b )
	{
		if (b) {
			show();
		} else {
			hide();
		}
	} 

	private static void show() {
			// The debug flag blocks only showing; hide() has no such check, so a hide request is
			// always sent.
			if( UserData.DbgAdmobHideFlag ) {
				return;
			}
	
			AndroidJavaClass iF = PankiaUtility.CreateInterfaceForMainActivity();
			iF.CallStatic("setAdMobVisible", true);
	}
	private static void hide() {
	
			AndroidJavaClass iF = PankiaUtility.CreateInterfaceForMainActivity();
			iF.CallStatic("setAdMobVisible", false);
	}

    public static bool ShowInterstitialAdv()
    {
        bool ret = false;

        Debug.Log("ShowInterstitialAdv()");

            AndroidJavaClass iF = PankiaUtility.CreateInterfaceForMainActivity();
            // The Java method's boolean is returned unchanged.
            ret = iF.CallStatic<bool>("showInserstitialAdv");
            Debug.Log("140123_showInserstitialAdv and"); 

        return ret;
	}
}
