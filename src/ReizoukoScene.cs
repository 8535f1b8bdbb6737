/*
 * On awake, prepares the shared global fader's fade-in state with an empty callback.
 */
using UnityEngine;

public class ReizoukoScene : LocalMono
{
	public ReizoukoScene()
	{
	}

	protected override void onAwake()
	{
		base.onAwake();
		SystemScene.fpp.PrepareFadeInState(delegate
		{
		});
	}

	protected override void onUpdate()
	{
		base.onUpdate();
	}
}
