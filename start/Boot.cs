using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What the Unity player and the boot scene did for the game: points the engine stand-in at the
/// assets and the save folder, and creates the scene's root objects that SystemScene looks up by
/// name, each with the component the lookup asks for, and the scene's camera.
/// </summary>
public static class Boot
{
	public static string RepositoryRoot
	{
		get
		{
			foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() }) {
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
					if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "src"))) {
						return d.FullName;
					}
				}
			}
			return Directory.GetCurrentDirectory();
		}
	}

	public static void Setup(string saveDir)
	{
		Player.Reset();
		Resources.RootPath = Path.Combine(RepositoryRoot, "Resources");
		Directory.CreateDirectory(saveDir);
		Application.persistentDataPath = Path.GetFullPath(saveDir);
		Player.LevelLoader = name => {
			if (name == "MainGame") {
				CreateScene();
			} else {
				Debug.Log("Application.LoadLevel(\"" + name + "\"): no scene of that name");
			}
		};
	}

	/// <summary>
	/// The English launcher scene: its one object loads the boot scene.
	/// </summary>
	public static void CreateEnglishScene()
	{
		new GameObject("EnglishMainGameScene").AddComponent<EnglishMainGameScene>();
	}

	/// <summary>
	/// SystemScene's component comes last: its Awake finds the others and starts the title. Its
	/// object comes first, so it updates first, as in the scene. A development build's SystemScene
	/// object also carries the debug menu, whose Awake already finds the SystemScene component on
	/// it, as in a loaded scene: the object wakes once both are on it.
	/// </summary>
	public static SystemScene CreateScene()
	{
		GameObject system = new GameObject("SystemScene");
		system.SetActive(false);
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AdjustCamera>();
		new GameObject("BeeConnectMekakushi").AddComponent<SimplePolygon>();
		new GameObject("ForCoroutine").AddComponent<ForCoroutine>();
		// The fader's inspector values: black, the project's fade length; set before its Awake.
		GameObject fader = new GameObject("GlobalFader");
		fader.SetActive(false);
		FadingPlainPolygon fpp = fader.AddComponent<FadingPlainPolygon>();
		fpp.BaseColor = Color.black;
		fpp.FadingFrames = AnimationNumber.FadingFrame;
		fader.SetActive(true);
		GameObject audio = new GameObject("AppAudioMaster");
		addAudioSources(audio, "AudioAMB", AppAudioMasterComponent.ambNum);
		addAudioSources(audio, "AudioJNG", AppAudioMasterComponent.jngNum);
		addAudioSources(audio, "AudioSE", AppAudioMasterComponent.seNum);
		addAudioSources(audio, "AudioBGM", AppAudioMasterComponent.bgmNum);
		audio.AddComponent<AppAudioMasterComponent>();
		new GameObject("NativeMsgReceiver").AddComponent<NativeMessageReceiver>();
		if (Debug.isDebugBuild) {
			system.AddComponent<DebugDisplay>();
		}
		system.AddComponent<SystemScene>();
		system.SetActive(true);
		return SystemScene.sys;
	}

	static void addAudioSources(GameObject parent, string prefix, int num)
	{
		for (int i = 0; i < num; i++) {
			GameObject go = new GameObject(string.Format("{0}{1:D2}", prefix, i));
			go.AddComponent<AudioSource>();
			go.transform.parent = parent.transform;
		}
	}
}
