/*
 * Holds the app's sound channels in one Unity component that lives across scenes. It gathers child
 * AudioSources into fixed arrays for ambience, jingles, sound effects and looping BGM, and adds
 * one effect slot at runtime. Callers find it through TryLoad and then use named wrappers that map
 * game events to fixed slot indices. One BGM and one ambience index are tracked in currentBgm and
 * currentAmb, which the change stack, pause/resume and jingle ducking all read. Timed sequences
 * run as coroutines whose delays are counted in frames at 30 per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalExt;

public class AppAudioMasterComponent : MonoBehaviour
{
	const int addSeNum = 1;

	public const int seNum = 25;
	public const int jngNum = 6;
	public const int bgmNum = 10;
	public const int ambNum = 3;

	public const string AppAudioMasterName = "_AppAudioMaster";

	AudioSource[] as_jngs;
	AudioSource[] as_ses;
	AudioSource[] as_bgms;
	AudioSource[] as_ambs;
	AudioSource[] add_ses;
	GameObject[] add_ses_go;

	/// <summary>
	/// One stop flag per speech run, used as a ring of bgmNum slots; each PlayObachanSerihu claims
	/// the next slot, so a stop request reaches only the run that owns it.
	/// </summary>
	public bool[] obachanSerihuStopFlag = new bool[bgmNum];
	int currentObachanSerihuStopFlag = 0;

	/// <summary>
	/// Holds the BGM indices saved by ChangeBGM for RestoreBGM; -1 is pushed when nothing was
	/// playing, and PlayBGM ignores it when it is popped.
	/// </summary>
	Stack<int> bgmStc = new Stack<int>();

	/// <summary>
	/// Indices saved by PauseBGM for CancelPauseBGM; -1 means there is nothing to resume.
	/// </summary>
	int pausingBgm = -1;
	int pausingAmb = -1;

	#region StaticMethod

	/// <summary>
	/// Searches the scene by AppAudioMasterName on every call, so the static click helpers below do
	/// a name lookup each time.
	/// </summary>
	public static AppAudioMasterComponent TryLoad()
	{
		GameObject go = GameObject.Find(AppAudioMasterName);
		return go.GetComponent<AppAudioMasterComponent>();
	}

	public static void ButtonClick()
	{
		TryLoad().PlayButtonClick();
	}

	public static void SeisanClick()
	{
		TryLoad().PlaySeisan();
	}

	#endregion

	// Use this for initialization
	void Awake()
	{
		// Keeps this object and its child sources alive across scene loads, so TryLoad works from
		// any scene.
		DontDestroyOnLoad(gameObject);

		as_jngs = new AudioSource [jngNum];
		as_ses = new AudioSource [seNum];
		as_bgms = new AudioSource[bgmNum];
		as_ambs = new AudioSource[ambNum];
		add_ses = new AudioSource[addSeNum];
		add_ses_go = new GameObject[addSeNum];

		for( int i = 0 ; i < obachanSerihuStopFlag.Length ; i++ ) {
			obachanSerihuStopFlag[i] = false;
		}

		// AMB
		for(int i=0; i<ambNum; i++){
			int no = i;
			// Names are zero-padded to two digits, so slot 2 is looked up as "AudioAMB02"; the
			// same pattern is used for JNG, SE and BGM below.
			string amb_name = string.Format("AudioAMB{0:D2}",no);
			as_ambs[ i ] = this.GetComponentFromChildren< AudioSource >(amb_name);
			as_ambs[ i ].playOnAwake = false;
		}

		// JNG
		for( int i = 0 ; i < jngNum ; i++ ) {
			int no = i;
			string jng_name = string.Format("AudioJNG{0:D2}",no);
			as_jngs[ i ] = this.GetComponentFromChildren< AudioSource >(jng_name);
			as_jngs[ i ].playOnAwake = false;
		}

		// SE
		for( int i = 0 ; i < seNum ; i++ ) {
			int no = i;
			string se_name = string.Format("AudioSE{0:D2}",no);
			as_ses[ i ] = this.GetComponentFromChildren< AudioSource >(se_name);
			as_ses[ i ].playOnAwake = false;
		}

		// BGM
		for( int i = 0 ; i < bgmNum ; i++ ) {
			int no = i;
			string bgm_name = string.Format("AudioBGM{0:D2}",no);
			as_bgms[ i ] = this.GetComponentFromChildren< AudioSource >(bgm_name);
			// Only BGM sources are forced to loop; the other channels keep the loop setting of
			// their child source.
			as_bgms[ i ].loop = true;
			as_bgms[ i ].playOnAwake = false;
		}
	}

	void Start()
	{

	}

	/// <summary>
	/// Builds an AudioSource at runtime under a new child object; the index must be below addSeNum,
	/// so only slot 0 is accepted, and parenting to this object makes it survive scene loads too.
	/// </summary>
	public void LoadAddSe( int addSeNameNumber, AudioClip clip )
	{
		UnityEngine.Debug.Log("140217_LoadAddSe() clipName = " + clip.name );
		string addSE_name = string.Format("AddSE{0:00}",addSeNameNumber);
		add_ses_go[addSeNameNumber] = new GameObject(addSE_name);
		add_ses_go[addSeNameNumber].AddComponent<AudioSource>();
		AudioSource addaudio = add_ses_go[addSeNameNumber].GetComponent<AudioSource>();
		addaudio.playOnAwake = false;
		addaudio.clip = clip;
		add_ses[addSeNameNumber] = addaudio;
		add_ses_go[addSeNameNumber].transform.parent = transform;
	}

	#region PlayMethod

	/// <summary>
	/// Converts a frame count at 30 per second into seconds; for example, wait(22) waits 22/30 ≈
	/// 0.73 s.
	/// </summary>
	static WaitForSeconds wait( float frame )
	{
		return new WaitForSeconds( frame / 30f );
	}

	public void PlayAddTestSe()
	{
		PlayAddSE( 0 );
	}

	public void PlayButtonClick()
	{
		PlaySE( 0 );
	}

	public void PlaySeisan()
	{
		PlaySE( 1 );
	}

	public void PlayReizoukoOpen()
	{
		PlaySE( 2);
	}

	public void PlayReizoukoClose()
	{
		PlaySE( 3 );
	}

	public void PlayKemuri()
	{
		PlaySE( 4 );
	}

	public void PlayGetStuffItem()
	{
		PlaySE( 13 );
	}

	public void PlayKamauGokigen()
	{
		PlaySE( 14 );
	}

	public void PlayKamauHukigen()
	{
		PlaySE( 15 );
	}

	public void PlayTatehuda()
	{
		PlaySE( 20 );
	}

	public void PlayRyouriJoushou()
	{
		PlaySE( 21 );
	}

	public void PlayTamagoWipe()
	{
		PlaySE( 23 );
	}

	public void PlayEating()
	{
		PlaySE( 8 );
	}

	public void PlayShutugenStuffItem()
	{
		PlaySE( 12 );
	}

	public void PlayStuffItem()
	{
		PlaySE( 16 );
	}

	public void PlayMoguHaken()
	{
		PlaySE( 17 );
	}

	public void PlayAmbIkusei()
	{
		PlayAMB( 0 );
	}

	public void PlayAmbOmise()
	{
		PlayAMB( 1 );
	}

	public void PlayAmbMap()
	{
		PlayAMB( 2 );
	}

	public void StopAmbIkusei()
	{
		StopAmb( 0 );
	}

	public void StopAmbOmise()
	{
		StopAmb(1);
	}

	public void PlayBgmIkusei()
	{
		PlayBGM( 8 );
	}

	public void PlayBgmOmise()
	{
		PlayBGM( 6 );
	}

	public void PlayBgmMap( UserData userData )
	{
		int i = getMapBgmIndex(userData);
		PlayBGM(i);
	}

	public void PlayBgmHeya()
	{
		PlayBGM(5);
	}


	public void PlayBgmZakka()
	{
		PlayBGM(7);
	}


	public void PlayBgmOpening()
	{
		PlayBGM(9);
	}


	public void StopBgmIkusei()
	{
		StopBGM( 8 );
	}

	public void StopBgmOmise()
	{
		StopBGM( 6 );
	}

	public void StopBgmMap(UserData userData)
	{
		int i = getMapBgmIndex(userData);
		StopBGM(i);
	}

	public void StopBgmHeya()
	{
		StopBGM(5);
	}

	public void StopBgmZakka()
	{
		StopBGM(7);
	}

	public bool IsPlayingBgmNormal()
	{
		return IsPlayingBGM(0);
	}

	public bool IsPlayingBgmOmise()
	{
		return IsPlayingBGM(6);
	}

	public bool IsPlayingBgmMap()
	{
		return IsPlayingMapBGM();
	}

	public bool IsPlayingBgmHeya()
	{
		return IsPlayingBGM(5);
	}
	public bool IsPlayingBgmZakka()
	{
		return IsPlayingBGM(7);
	}

	public void PlayNigasu()
	{
		PlayJNG( 4 );
	}

	public void PlayTamago()
	{
		PlayJNG( 3 );
	}

	public void PlayKikan()
	{
		PlayJNG( 5 );
	}

	public void PlayGunma()
	{
		PlayAddSE ( 0 );
	}

	public void PlayMoguNigasuJump()
	{
		StartCoroutine( moguNigasuJump() );
	}

	/// <summary>
	/// Plays SE 17 three times, at about 1/30 s, 1 s and 2 s after the start.
	/// </summary>
	IEnumerator moguNigasuJump(  )
	{
		yield return wait( 1 );
		PlaySE( 17 );
		yield return wait( 29 );
		PlaySE( 17 );
		yield return wait( 30 );
		PlaySE( 17 );

	}

	public void PlayRyouriRakkaChakuti()
	{
		StartCoroutine( ryouriRakkaChakuti() );
	}

	/// <summary>
	/// Two-part sound: SE 18 at once, SE 19 after 9 frames (0.3 s).
	/// </summary>
	IEnumerator ryouriRakkaChakuti(  )
	{
		PlaySE( 18 );
		yield return wait( 9 );
		PlaySE( 19 );
	}

	public void PlayMoguHunbari()
	{
		StartCoroutine( moguHunbari() );
	}

	/// <summary>
	/// Plays SE 22 four times, 22 frames apart, so the last play starts about 2.2 s after the
	/// first.
	/// </summary>
	IEnumerator moguHunbari(  )
	{
		PlaySE( 22 );
		yield return wait( 22 );
		PlaySE( 22 );
		yield return wait( 22 );
		PlaySE( 22 );
		yield return wait( 22 );
		PlaySE( 22 );
	}

	public void PlayEggBreaking()
	{
		StartCoroutine( eggBreaking() );
	}

	IEnumerator eggBreaking(  )
	{
		PlaySE( 5 );
		yield return wait( 22 );
		PlaySE( 6 );
	}

	public void PlayCracker()
	{
		StartCoroutine( cracker() );
	}

	/// <summary>
	/// Two hits of SE 9, 15 frames apart, then two more sounds 6 frames later.
	/// </summary>
	IEnumerator cracker(  )
	{
		PlaySE( 9 );
		yield return wait( 15 );
		PlaySE( 9 );
		yield return wait( 6 );

		PlaySE( bgmNum );

		// Goes through PlayJNG, so the current BGM is also muted while this jingle plays.
		PlayJNG( 2 );
	}

	public void PlayFoodCancel()
	{
		StartCoroutine( foodCancel() );
	}

	/// <summary>
	/// Waits 14 frames (≈0.47 s) before playing SE 11.
	/// </summary>
	IEnumerator foodCancel(  )
	{
		yield return wait( 14 );
		PlaySE( 11 );
	}

	public void PlayEvolution()
	{
		StartCoroutine( evolution() );
	}

	/// <summary>
	/// The jingle starts 20 frames after SE 4 and mutes the BGM through PlayJNG.
	/// </summary>
	IEnumerator evolution(  )
	{
		PlaySE( 4 );
		yield return wait( 20 );
		PlayJNG( 0 );
	}

	public void PlaySpecialEvolution()
	{
		StartCoroutine( specialEvolution() );
	}

	IEnumerator specialEvolution(  )
	{
		PlaySE( 4 );
		yield return wait( 20 );
		PlayJNG( 1 );
	}

	public void PlayObachanSerihu()
	{
		// Advances the ring index and wraps to 0 after the last slot; with 10 flags, index 9 goes
		// to 0. The claimed flag is cleared first because a stop may have set it during an earlier
		// run.
		if (currentObachanSerihuStopFlag + 1 < obachanSerihuStopFlag.Length) {
			currentObachanSerihuStopFlag ++;
		} else {
			currentObachanSerihuStopFlag = 0;
		}
		obachanSerihuStopFlag[ currentObachanSerihuStopFlag ] = false;
		StartCoroutine( obachanSerihu( currentObachanSerihuStopFlag ) );
	}

	public void StopObachanSerihu()
	{
		obachanSerihuStopFlag[ currentObachanSerihuStopFlag ] = true;
	}

	IEnumerator obachanSerihu( int index )
	{
		// Each step returns either a WaitForSeconds or null; yielding null waits one frame. The
		// four SE 7 plays land at about 4, 10, 14 and 20 frames.
		System.Func< object >[] acts = new System.Func<object>[] {
			()=>wait( 4 ),
			()=>{PlaySE( 7 );return null;} ,
			()=>wait( 6 ),
			()=>{PlaySE( 7 );return null;} ,
			()=>wait( 4 ),
			()=>{PlaySE( 7 );return null;} ,
			()=>wait( 6 ),
			()=>{PlaySE( 7 );return null;} ,
		};

		foreach ( var act in acts ) {
			// The flag is checked before every step, so a stop takes effect at the next step
			// boundary and not in the middle of a wait.
			if( obachanSerihuStopFlag[ index ] ) break;
			yield return act();
		}
	}

	#endregion

	#region Play

	public void PlayJNG( int i )
	{
		if( i < 0 ) { return; }
		if( i >= jngNum ) { return; }
		as_jngs[ i ].Play();

		// Jingles duck the current BGM until they finish; see StartDownBgmVolWhileJng.
		StartDownBgmVolWhileJng( i );
	}

	public void PlaySE( int i )
	{
		if( i < 0 ) {return; }
		if( i >= seNum ){ return; }
		as_ses[ i ].Play();
	}

	public void PlayAddSE( int i )
	{
		UnityEngine.Debug.Log("140217_PlayAddSe_1()");
		if( i < 0 ) {return; }
		UnityEngine.Debug.Log("140217_PlayAddSe_2()");
		if( i >= addSeNum ){ return; }
		UnityEngine.Debug.Log("140217_PlayAddSe_3()");
		if(add_ses[ i ] == null){return;}
		UnityEngine.Debug.Log("140217_PlayAddSe_4()");
		add_ses[ i ].Play();
	}

	#endregion

	#region BGM

	public void PlayBGM( int i )
	{
		if( i < 0 ) { return; }
		if( i >= bgmNum ) { return; }

		// StopBgmAll sets currentBgm to -1 through StopBGM, so the new index has to be stored
		// after it.
		StopBgmAll();

		as_bgms[ i ].Play();
		currentBgm = i;
	}

	#region Change

	public void ChangeBGM(int i) {
		bgmStc.Push(currentBgm);
		PlayBGM(i);
	}

	public void ChangeMapBGM( UserData ud )
	{
		ChangeBGM(getMapBgmIndex(ud));
	}

	public void RestoreBGM()
	{
		// Stack.Pop throws when the stack is empty, so each RestoreBGM needs an earlier ChangeBGM.
		int bgm = bgmStc.Pop();
		PlayBGM(bgm);
	}
	#endregion
	
	public bool IsPlayingBGM( int i )
	{
		if( i < 0 ) { return false; }
		if( i >= bgmNum ) { return false; }
		return as_bgms[ i ].isPlaying;
	}

	public bool IsPlayingMapBGM()
	{
		// Indices 0 to 4 are the map tracks that getMapBgmIndex returns.
		if( currentBgm >= 0 && currentBgm <= 4 ) return true;
		return false;
	}

	#endregion

	#region Stop

	public void StopBGM( int i )
	{
		if( i < 0 ) { return; }
		if( i >= bgmNum ) { return; }
		as_bgms[ i ].Stop();
		// Clears currentBgm even when the stopped index was not the current one.
		currentBgm = -1;
	}

	public void StopBgmAll()
	{
		for( int i = 0 ; i < bgmNum ; i++ ) {
			StopBGM( i );
		}
	}

	#endregion

	#region AMB

	int currentAmb = -1;
	int currentBgm = -1;

	public int GetCurrentAMB()
	{
		return currentAmb;
	}

	public void PlayAMB( int i )
	{
		if( i < 0 ) { return; }
		if( i >= ambNum ) { return; }
		// StopAmb ignores -1, so starting the first ambience stops nothing.
		if( i != currentAmb ) { StopAmb( currentAmb ); }
		as_ambs[ i ].Play();
		currentAmb = i;
	}

	public bool IsPlayingAMB( int i )
	{
		if( i < 0 ) { return false; }
		if( i >= ambNum ) { return false; }
		return as_ambs[ i ].isPlaying;
	}

	public void StopAmb( int i )
	{
		if( i < 0 ) { return; }
		if( i >= ambNum ) { return; }
		as_ambs[ i ].Stop();
		currentAmb = -1;
	}

	#endregion

	public void StopSeAll()
	{
		// Only sets the stop flag of the newest speech run; SE sources that are already playing
		// keep sounding.
		StopObachanSerihu();
	}

	public void StopAmbAll()
	{
		for( int i = 0 ; i < ambNum ; i++ ) {
			StopAmb( i );
		}
	}

	#region Volume

	void setVolume( AudioSource[] ass, float vol )
	{
		if( ass == null ) {return;}

		foreach( AudioSource a in ass ) {
			if( a == null ) {continue;}
			a.volume = vol;
		}
	}

	public void SetBGMVolume(float vol)
	{
		setVolume(as_bgms, vol);
		setVolume(as_ambs, vol);
	}


	public void SetSEVolume(float vol)
	{
		setVolume(as_jngs, vol);
		setVolume(as_ses, vol);
		setVolume(add_ses, vol);
	}

	public void SetVolumeFromConfig( UserData userData )
	{
		ConfigSaveData csd = userData.ConfigSaveDataProp;
		// Config volumes are on a 0 to 5 scale; for example, BgmVol 3 gives 0.6. Ambience follows
		// the BGM volume, and jingles and added effects follow the SE volume.
		SetBGMVolume( csd.BgmVol / 5f );
		SetSEVolume( csd.SeVol / 5f );
	}

	public void SetVolBgm( UserData userData, float vol )
	{
		SetVolBgm(userData, currentBgm, vol);
	}

	public void SetVolBgm( UserData userData, int i, float vol )
	{
		as_bgms[i].volume = vol;
	}

	#endregion

	#region Utility

	/// <summary>
	/// Maps the configured map track Bgm1 to Bgm5 onto BGM slots 0 to 4; any other value falls back
	/// to slot 0.
	/// </summary>
	int getMapBgmIndex(UserData userData)
	{
		int i = 0;
		switch (userData.ConfigSaveDataProp.Bgm) {
		case ConfigSaveData.EnumBgm.Bgm1:
			i = 0;
			break;
		case ConfigSaveData.EnumBgm.Bgm2:
			i = 1;
			break;
		case ConfigSaveData.EnumBgm.Bgm3:
			i = 2;
			break;
		case ConfigSaveData.EnumBgm.Bgm4:
			i = 3;
			break;
		case ConfigSaveData.EnumBgm.Bgm5:
			i = 4;
			break;
		default:
			i = 0;
			break;
		}
		return i;
	}

	public bool IsJngPlaying( int i )
	{
		return as_jngs[ i ].isPlaying;
	}

	public bool IsSePlaying( int i )
	{
		return as_ses[ i ].isPlaying;
	}

	#endregion

	#region Fade JNG

	int jngMuteCount = 0;
	float jngSavedVol = 0f;

	/// <summary>
	/// JNG再生中はBGMの音量を下げ、終わったら戻す
	/// </summary>
	public void StartDownBgmVolWhileJng( int jngNo )
	{
		// A jingle with no valid current BGM has nothing to mute.
		if( currentBgm < 0 ) {return;}
		if( currentBgm >= bgmNum ) {return;}

		// The volume is read before the first jingle mutes it so it can be put back when the jingle ends.
		if( jngMuteCount == 0 ) { jngSavedVol = as_bgms[ currentBgm ].volume; }
		jngMuteCount++;
		as_bgms[ currentBgm ].volume = 0;
		StartCoroutine( downBgmVolWhileJng( jngNo, jngSavedVol ) );
	}

	IEnumerator downBgmVolWhileJng( int jngNo, float vol )
	{
		// Polls once per frame until this jingle's source stops.
		while( IsJngPlaying( jngNo ) ) {
			yield return null;
		}
		jngMuteCount--;
		if( currentBgm < 0 ) {yield break;}
		if( currentBgm >= bgmNum ) {yield break;}

		// Writes the saved volume to whichever BGM is current when the jingle ends, which may
		// differ from the one that was muted.
		as_bgms[ currentBgm ].volume = vol;
	}

	#endregion

	#region PlayHatodokey

	public void StartPlayHatodokey( int h, System.Action onFinish )
	{
		StartCoroutine( playHatodokey( h, onFinish ) );
	}

	IEnumerator playHatodokey( int h, System.Action onFinish )
	{
		// Plays SE 24 h times, 22 frames apart; when h is 0 or less, onFinish runs at once.
		for ( int i = 0; i < h; i++ ){
			PlaySE( 24 );
			yield return wait( 22 );
		}

		onFinish();
	}

	#endregion

	#region マップ画面で会話するとき BGM 消すやつ

	public void PauseBGM()
	{
		// The indices must be saved before stopping, because StopBgmAll and StopAmbAll reset them
		// to -1.
		pausingBgm = currentBgm;
		pausingAmb = currentAmb;
		StopBgmAll();
		StopAmbAll();
	}

	public void CancelPauseBGM()
	{
		// If nothing was playing at pause time, the saved -1 is rejected by the range checks and
		// nothing restarts.
		PlayBGM( pausingBgm );
		PlayAMB( pausingAmb );
	}

	#endregion
}
