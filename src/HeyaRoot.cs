/*
 * Runs a room screen with a back button, a moyougae toggle and a KaguSprite. state moves from
 * Default to Moyougae through MoyougaeLoading while the picker prefab loads, and goes back to
 * Default when the picker is destroyed. Button callbacks are registered under the HeyaAll group
 * and processed each frame by updateButton. Plate callbacks under the Plate group are processed
 * only in Moyougae. The screen enters with a scale-and-move animation and leaves with the reverse,
 * then calls OnExit and destroys itself.
 */
using System;
using UnityEngine;
using static UserInput;
using LocalExt;

public class HeyaRoot : LocalMono {

	public enum LocalState {
		None,
		Default,
		MoyougaeLoading,
		Moyougae
	}

	SimplePolygon backButton;
	SimplePolygon moyougaeButton;
	SimplePolygon bg;
	KaguSprite kaguSprite;

	HeyaSelectBox selectBoxPlateParent;
	GameObject selectBoxParentGo;

	/// <summary>
	/// Defaults to an empty action so the exit animation can invoke it without a subscriber.
	/// </summary>
	public System.Action OnExit = () => {};
	
	LocalState state = LocalState.Default;

	public AppHelper.KaguType KaguTypeState = AppHelper.KaguType.Kabe;

	protected override void onAwake ()
	{
		
		base.onAwake();

		kaguSprite = this.GetComponentFromChildren<KaguSprite>("KaguSprite");
		

		backButton = this.GetComponentFromChildren<SimplePolygon>("HeyaBack");
		backButton.visible = true;
		backButton.DirtyFlag = true;
		moyougaeButton = this.GetComponentFromChildren<SimplePolygon>("HeyaMoyougae");
		moyougaeButton.visible = true;
		moyougaeButton.DirtyFlag = true;
		bg = this.GetComponentFromChildren<SimplePolygon>("HeyaBg");
		bg.visible = true;
		bg.DirtyFlag = true;
		
		// Mouse-up on back starts the exit animation.
		backButton.AddOnMouseUpCallback("HeyaAll", (arg1, arg2) => {
			startOutAnim();
			return true;
		});
		backButton.AddOnMouseButtonCallback("HeyaAll",(arg1,arg2)=>{
			// Pressed look; updateButton resets the offset to 224 before processing input each
			// frame, so it shows only while the button is held.
			backButton.TextureSourceTop = 280;
			return true;
		});
		moyougaeButton.AddOnMouseUpCallback("HeyaAll", (arg1, arg2) => {
			// Toggles the picker; a tap during MoyougaeLoading has no effect, and updateButton
			// does not run in that state anyway.
			switch (state) {
			case LocalState.Default:
				setStateMoyougae();
				break;
			
			case LocalState.Moyougae:
				setStateDefault();
				break;
			}
			return true;
		});
		moyougaeButton.AddOnMouseButtonCallback("HeyaAll",(arg1,arg2)=>{
			moyougaeButton.TextureSourceTop = 168;
			return true;
		});
	}

	protected override void onStart (){
		base.onStart();
		startInAnim();
	}

	protected override void onUpdate (){
		base.onUpdate();

		switch(state) {
		case LocalState.None:
			break;
			
		case LocalState.Default:

			updateButton();
			break;
			
		case LocalState.MoyougaeLoading:
			break;

		case LocalState.Moyougae:
			updateButton();
			break;
			
		default:
			break;
		}
	}
	
	void updateButton() {

		if(state == LocalState.Moyougae) {
			// Plate taps are handled only while the picker is open.
			MouseProcess("Plate");
		}
		
		backButton.TextureSourceTop = 224;
		moyougaeButton.TextureSourceTop = 112;

		MouseProcess("HeyaAll");
		
		backButton.DirtyFlag = true;
		moyougaeButton.DirtyFlag = true;
	}

	void setStateMoyougae() {
		// A new loader is made per call; state becomes Moyougae only when the prefab callback
		// runs.
		state = LocalState.MoyougaeLoading;

		ResourceLoader<GameObject> loader = new ResourceLoader<GameObject>();

		loader.StartLoading(
			SystemScene.ForCoroutineObj,
			"common/Prefabs/HeyaSelectBoxParent",
			arg => {
				state = LocalState.Moyougae;
				selectBoxParentGo = UnityEngine.Object.Instantiate(arg) as GameObject;
				selectBoxParentGo.transform.parent = gameObject.transform;
				selectBoxPlateParent = selectBoxParentGo.GetComponent<HeyaSelectBox>();
				Vector3 localPos = selectBoxParentGo.transform.localPosition;
				// z is zeroed so the picker sits in the same depth plane as this object.
				localPos.z = 0;
				selectBoxParentGo.transform.localPosition = localPos;

			}
		);

	}
	
	void setStateDefault() {
		state = LocalState.Default;
		
		if(selectBoxParentGo != null) {
			// The picker is destroyed only if one was created.
			destroySafety(selectBoxParentGo);
		}
	}
	
	void startInAnim() {

		int movingFrame = 4;

		LocalExt.GameObjectHelper.startScaleAnimation(
			gameObject,
			this,
			new AnimationNumber(0.1f,1.0f,movingFrame));

		// Snaps to (110,120), then over 4 frames moves by (-110,-120) to the origin while scaling
		// from 0.1 to 1.
		Vector3 localRoot = GetComponent<HeyaRoot>().transform.localPosition;
		localRoot.x = 110f;
		localRoot.y = 120f;
		GetComponent<HeyaRoot>().transform.localPosition = localRoot;

		LocalExt.GameObjectHelper.startMoveAnimationXY(
			gameObject,
			this,
			110f,
			120f, 
			AnimationNumber.CreateMovingCountX(gameObject,-110f,movingFrame), 		
			AnimationNumber.CreateMovingCountY(gameObject,-120f,movingFrame),
			() => {
				state = LocalState.Default;
			}
		);
	}
	
	void startOutAnim() {

		int movingFrame = 4;

		LocalExt.GameObjectHelper.startScaleAnimation(
			gameObject,
			this,
			new AnimationNumber(1.0f,0.1f,movingFrame));

		// Snaps to the origin, then moves by (110,120) while shrinking to 0.1; the callback runs
		// OnExit before destroying this object and the picker.
		Vector3 localRoot = GetComponent<HeyaRoot>().transform.localPosition;
		localRoot.x = 0f;
		localRoot.y = 0f;
		GetComponent<HeyaRoot>().transform.localPosition = localRoot;

		LocalExt.GameObjectHelper.startMoveAnimationXY(
			gameObject,
			this,
			110f,
			120f,
			AnimationNumber.CreateMovingCountX(gameObject, 110f,movingFrame), 		
			AnimationNumber.CreateMovingCountY(gameObject, 120f,movingFrame),
			() => {
				OnExit();
				destroySafety(gameObject);
				destroySafety(selectBoxParentGo);
			}
		);
	}
	
	/// <summary>
	/// Needs the picker loaded; each plate captures its own index p, so a tap applies the item the
	/// plate shows (StartId + p) of the current list to the furniture kind in KaguTypeState.
	/// </summary>
	public void SetPlateCallback() {
		for(int i = 0; i < selectBoxPlateParent.PlatesNum; i++) {
			selectBoxPlateParent.GetPlate(i).Id = i;
			int p = i;
			selectBoxPlateParent.GetPlate(i).Bg.AddOnMouseUpCallback("Plate", (arg1, arg2) => {
				
				string id = selectBoxParentGo.GetComponent<HeyaSelectBox>().GetCurrentKaguList()[selectBoxPlateParent.StartId + p].Id;
				switch (KaguTypeState) {
				case AppHelper.KaguType.Tansu:
					kaguSprite.SetTansuTexture(id);
					break;
					
				case AppHelper.KaguType.Kabe:
					kaguSprite.SetKabeTexture(id);
					break;
				}
			
				return true;
			});
		}
	}
	

}
