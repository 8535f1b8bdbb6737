/*
 * Scene behaviour whose overrides only call through to LocalMono and add nothing else.
 */
using UnityEngine;

public class DummyScene: LocalMono {
	public DummyScene():base(){
	}
	protected override void onAwake(){
		base.onAwake();
	}
	protected override void onStart(){
		base.onStart();
	}
	
	
	protected void setupTitle(){

	}
	
	protected override void onUpdate(){

		base.onUpdate();
	}

}
