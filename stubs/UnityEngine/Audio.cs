// Stand-in for Unity's UnityEngine.AudioSource and AudioClip (Unity 4.x API): no sound is made; a
// source plays for the clip's length (set in the asset form) and then stops, unless it loops.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		internal static readonly List<AudioSource> playing = new List<AudioSource>();

		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] float m_Volume = 1f;
		float playedSeconds;
		bool isPlayingFlag;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return isPlayingFlag; } }

		public void Play()
		{
			if (!m_Clip || !enabled || gameObject == null || !gameObject.activeInHierarchy) return;
			isPlayingFlag = true;
			playedSeconds = 0;
			if (!playing.Contains(this)) playing.Add(this);
		}

		public void Stop()
		{
			isPlayingFlag = false;
			playing.Remove(this);
		}

		internal override void EngineEnable() { if (m_PlayOnAwake) Play(); }
		internal override void EngineDisable() { Stop(); }

		internal override void DestroyNow() { Stop(); base.DestroyNow(); }

		// Called at the start of each frame: a non-looping clip stops once its length has played.
		internal static void Tick(float dt)
		{
			foreach (AudioSource s in playing.ToArray()) {
				if (!s.m_Clip) { s.Stop(); continue; }
				s.playedSeconds += dt;
				if (!s.m_Loop && s.playedSeconds >= s.m_Clip.length) s.Stop();
			}
		}
	}
}
