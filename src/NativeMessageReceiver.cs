/*
 * Acts on string messages sent from native code. An interstitial closing or failing resumes item
 * production in the map scene, which InitForMapScene must find first; a dashboard-close message
 * starts a fade-in through SystemScene.fpp.
 */
using System;
using UnityEngine;

public class NativeMessageReceiver : LocalMono {
	private MapScene mapScene;
	private SystemScene systemScene;

	public NativeMessageReceiver () {
	}

	public void InitForMapScene () {
		// Looks up the map scene by its instantiated clone name; if it is absent, mapScene keeps
		// its previous value.
		GameObject mapSc = GameObject.Find ( "MapSceneRoot(Clone)" );
		if ( mapSc == null ) {
			return;
		}
		mapScene = mapSc.GetComponent < MapScene > ();
	}

	public void InitForSonotaTsuushinRoot () {
		systemScene = GameObject.Find ( "SystemScene" ).GetComponent < SystemScene > ();
	}

	// ネイティブからのメッセージを受け取る
	public void ReceiveMessage ( string msg ) {
		if ( msg.CompareTo ( "dismiss" ) == 0 ) {
			// インタースティシャルの表示が成功したら来る
			if ( mapScene == null ) {
				return;
			}
			Debug.Log ( "140129_ReceiveInterstitialDismissMessage" );
			mapScene.StartStuffItemProduct ();
		}
		else if ( msg.CompareTo ( "failed" ) == 0 ) {
			// インタースティシャルの表示が失敗したら来る
			if ( mapScene == null ) {
				return;
			}
			Debug.Log ( "140129_ReceiveInterstitialFailedMessage" );
			mapScene.StartStuffItemProduct ();
		}
		else if ( msg.CompareTo ( "closePankiaDashboard" ) == 0 ) {
			Debug.Log ( "140213_ReceiveClosePankiaDashboard" );
			// Uses the static SystemScene.fpp instead of the systemScene field, and passes an
			// empty callback.
			SystemScene.fpp.PrepareFadeInState ( () => {
			});
		}
	}
}
