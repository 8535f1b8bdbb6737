// Stand-in for the SpriteStudio player's SsSprite (SpriteStudio 4 era, for Unity): plays an
// SsAnimation by advancing AnimFrame at the animation's FPS, counts plays (PlayCount 0 = loop for
// ever) and calls AnimationFinished when the last play ends. Parts come from the animation's
// PartList. Nothing is drawn.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class SsSprite : MonoBehaviour
{
	public delegate void AnimationCallback(SsSprite sprite);

	public AnimationCallback AnimationFinished;
	public bool _uvChanged;
	public bool PlayAtStart = true;
	[SerializeField] SsAnimation _animation;
	[SerializeField] int _playCount;
	[SerializeField] float _startFrame;

	SsPart[] parts;
	float animFrame;
	bool isPlaying, isFinished, initialized;
	int playedCount;

	void Awake() { Init(); }

	void Init()
	{
		if (initialized) return;
		initialized = true;
		BuildParts();
		animFrame = _startFrame;
		isPlaying = PlayAtStart && _animation != null;
	}

	void BuildParts()
	{
		if (_animation == null || _animation.PartList == null) { parts = null; return; }
		Material mat = renderer != null ? renderer.sharedMaterial : null;
		parts = new SsPart[_animation.PartList.Length];
		for (int i = 0; i < parts.Length; i++) parts[i] = new SsPart(_animation.PartList[i], mat);
	}

	public SsAnimation Animation {
		get { return _animation; }
		set {
			Init();
			_animation = value;
			BuildParts();
			ResetAnimationStatus();
			if (PlayAtStart && value != null) isPlaying = true;
		}
	}

	public void ReplaceAnimation(SsAnimation anm) { Animation = anm; }

	public SsPart[] Parts { get { Init(); return parts; } }

	public float AnimFrame {
		get { return animFrame; }
		set { animFrame = _animation == null ? value : Mathf.Clamp(value, 0, _animation.EndFrame); }
	}

	public float StartFrame { get { return _startFrame; } set { _startFrame = value; } }

	public int PlayCount { get { return _playCount; } set { _playCount = value; } }

	public void Play()
	{
		Init();
		if (isFinished) ResetAnimationStatus();
		isPlaying = _animation != null;
	}

	public void Pause() { isPlaying = false; }

	public void ResetAnimationStatus()
	{
		playedCount = 0;
		isFinished = false;
		animFrame = _startFrame;
	}

	public SsPart GetPart(int index)
	{
		SsPart[] all = Parts;
		return all != null && index >= 0 && index < all.Length ? all[index] : null;
	}

	public SsPart GetPart(string name)
	{
		SsPart[] all = Parts;
		if (all == null) return null;
		foreach (SsPart p in all)
			if (p._res.Name == name) return p;
		return null;
	}

	// One play covers frames StartFrame..EndFrame, each shown for 1/FPS seconds.
	void Update()
	{
		if (!isPlaying || _animation == null || _animation.FPS <= 0) return;
		float end = _animation.EndFrame + 1;
		float span = end - _startFrame;
		animFrame += Time.deltaTime * _animation.FPS;
		while (isPlaying && animFrame >= end) {
			if (span <= 0) { animFrame = _startFrame; break; }
			if (_playCount > 0 && ++playedCount >= _playCount) {
				animFrame = _animation.EndFrame;
				isPlaying = false;
				isFinished = true;
				if (AnimationFinished != null) AnimationFinished(this);
				break;
			}
			animFrame -= span;
		}
	}

	// Rebuilds the parts' vertices from their picture areas and origins.
	public void UpdateVertex()
	{
		SsPart[] all = Parts;
		if (all == null) return;
		foreach (SsPart p in all) p.CalcVertices();
	}

	// Applies pending changes now, whether or not the sprite is playing.
	public void UpdateAlways()
	{
		SsPart[] all = Parts;
		if (all == null) return;
		if (_uvChanged) {
			foreach (SsPart p in all) p.CopyUVs();
			_uvChanged = false;
		}
	}
}
