/*
 * Drives a list screen. On awake it finds the end button, background and stage-name polygons among
 * its children, looks up a ListFrameComponent and a PlateParent in the scene, fades them in and
 * registers the end button's mouse callbacks. Each frame after the plates report loaded, it passes
 * the back key to the same three end-button handlers, processes mouse input and moves the plates
 * by a decaying speed. Releasing the end button clears item counts in the user data, fades every
 * part out and sets the flag IsEnd reports once the button's fade finishes. ListFrameComponent
 * fades and re-materials its frame and name polygon on request.
 */
using LocalExt;
using UnityEngine;
using System.Collections.Generic;

public class List : LocalMono
{
	SimplePolygon m_collision;
	GameObject m_plateParent; //プレートが載る部分
	PlateParent m_plateParentComponent;

	SimplePolygon m_endButton;
	ListFrameComponent frameComponent;
	SimplePolygon listBg;

	/// <summary>
	/// Per-frame offset passed to the plates. onUpdate shrinks it by 10% each frame, for example
	/// 10, 9, 8.1 and so on, until it drops below 0.1 and snaps to 0.
	/// </summary>
	protected float speed;
	private bool isEnd = false;
	private SimplePolygon stageName;

	protected override void onAwake()
	{
		base.onAwake();

		frameComponent = GameObject.Find ("ListFrameParent").GetComponent<ListFrameComponent>();
		m_endButton = this.GetComponentFromChildren<SimplePolygon> ("EndButton");
		// Texture top 400 is the button's resting image; onEndButtonButton switches it to 456
		// while the button is held.
		m_endButton.TextureSourceTop = 400;
		m_endButton.DirtyFlag = true;
		listBg = this.GetComponentFromChildren<SimplePolygon> ("ListBg");

		stageName = this.GetComponentFromChildren<SimplePolygon> ("StageName");

		setVisible (true);

		m_plateParent = GameObject.Find ("PlateParent");
		m_plateParentComponent = m_plateParent.GetComponent<PlateParent>();

		//フェードイン処理
		m_endButton.StartAlphaFading (this, AnimationNumber.CreateFadingInCount ());
		listBg.StartAlphaFading (this, AnimationNumber.CreateFadingInCount ());
		frameComponent.FadeIn ();

		m_endButton.AddOnMouseDownCallback("EndButton", (str, ks) => { onEndButtonDown(); return true; } );
		m_endButton.AddOnMouseButtonCallback("EndButton", (str, ks) => { onEndButtonButton(); return true; } );
		m_endButton.AddOnMouseUpCallback("EndButton", (str, ks) => { onEndButtonUp(); return true; } );

		// The scroll collision is hooked up only when at least PlatesNumMax - 1 plates exist. With
		// a maximum of 10 there must be 9 or more; with fewer, the list gets no scroll callback.
		if( m_plateParentComponent.PlatesNum < m_plateParentComponent.PlatesNumMax - 1 )
		{
			return;
		}

		m_collision = this.GetComponentFromChildren<SimplePolygon> ("ListCollision");
		m_collision.AddMouseCallback ((ket, str) => { 

			// The count is checked again each time the callback fires.
			if( m_plateParentComponent.PlatesNum < m_plateParentComponent.PlatesNumMax - 1 )
			{
				return;
			}

			m_plateParentComponent.ScrollMove(ket);
		
		});

	}
	protected override void onStart()
	{
		base.onStart();

		//操作者名前
		int paramId = AppHelper.GetUserData ().GetCurrentMogu ().HakensakiId;
		// Rows are 32 apart starting from id 1, so id 1 maps to 0 and id 3 to 64.
		this.stageName.TextureSourceTop = (paramId - 1) * 32;
		this.stageName.DirtyFlag = true;
	}

	protected override void onUpdate()
	{
		base.onUpdate();

		// Until the plates have loaded, no input, back key or scrolling is processed.
		if( m_plateParentComponent.IsLoaded() == false )
		{
			return;
		}

		// The button is reset to the resting image every frame before input runs, so the pressed
		// image only shows on frames where onEndButtonButton fires.
		m_endButton.TextureSourceTop = 400;
		m_endButton.DirtyFlag = true;
		
		// The back key goes through the same down, held and up handlers as the end button, so it
		// also plays the click and closes the screen.
		LocalMono.onBackKeyDown ( () => { onEndButtonDown(); } );
		LocalMono.onBackKeyButton ( () => { onEndButtonButton(); } );
		LocalMono.onBackKeyUp ( () => { onEndButtonUp(); } );

		MouseProcess ("EndButton");
		m_plateParentComponent.movePositionY (speed);
		speed *= 0.9f;
		if (Mathf.Abs(speed) < 0.1) {
			speed = 0;
		}
	}

	/// <summary>
	/// Returns false and changes nothing if either polygon was not found. The frame component's
	/// visibility is handled separately.
	/// </summary>
	public bool setVisible( bool i_b )
	{
		if (m_endButton == null) {
			return false;
		}

		if (listBg == null) {
			return false;
		}

		m_endButton.visible = i_b;
		listBg.visible = i_b;

		m_endButton.DirtyFlag = true;
		listBg.DirtyFlag = true;

		return true;
	}

	public void DestroySafety(){
		m_plateParentComponent.DestroySafety();
	}

	/// <summary>
	/// Turns true only once the end button's fade-out, started by onEndButtonUp, has finished.
	/// </summary>
	public bool IsEnd(){
		return isEnd;
	}	

	public void SetMaterial(Material mat)
	{
		m_endButton.SetMaterial(mat);
		listBg.SetMaterial(mat);
		frameComponent.SetMaterial(mat);
	}

	void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
	void onEndButtonButton()
	{
		m_endButton.TextureSourceTop = 456;
		m_endButton.DirtyFlag = true;
	}

	void onEndButtonUp()
	{
		var uData = AppHelper.GetUserData();
		// Closing the results ends the trip: the carried items are cleared and the mogu waits at home.
		uData.ClearGetHakenItemNum();
		uData.ClearGetStuffItemNum();
		uData.ClearGetZokuseiItemNum();
		uData.GetCurrentMogu().HakenState = Mogu.EnumHakenState.Taiki;
		// Only the button's fade carries the completion action, so isEnd follows its timing and
		// not the timing of the other fades.
		m_endButton.StartAlphaFading (this, AnimationNumber.CreateFadingOutCount (), () => { isEnd = true;} );
		listBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		m_plateParentComponent.FadeOut();
		frameComponent.FadeOut (); //操作者名前
	}

}

public class ListFrameComponent : LocalMono
{
	SimplePolygon m_listFrame;
	SimplePolygon paramName;

	/// <summary>
	/// The null checks keep lookups already done by FadeIn from being repeated.
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();

		if (m_listFrame == null) {
			m_listFrame = this.GetComponentFromChildren<SimplePolygon> ("ListFrame");
		}

		if (paramName == null) {
			paramName = this.GetComponentFromChildren<SimplePolygon>("StageName");
		}

		setVisible (true);
	}
	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
	{
		base.onUpdate();
	}

	public bool setVisible( bool i_b )
	{
		if (m_listFrame == null) {
			return false;
		}

		if (paramName == null) {
			return false;
		}

		m_listFrame.visible = i_b;
		paramName.visible = i_b;
		m_listFrame.DirtyFlag = true;
		paramName.DirtyFlag = true;
		return true;
	}

	public void FadeOut(){
		m_listFrame.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		paramName.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());

	}

	/// <summary>
	/// Looks the polygons up itself so the fade-in works even if this component's onAwake has not
	/// run yet.
	/// </summary>
	public void FadeIn(){
		if (m_listFrame == null) {
			m_listFrame = this.GetComponentFromChildren<SimplePolygon> ("ListFrame");
		}
		
		if (paramName == null) {
			paramName = this.GetComponentFromChildren<SimplePolygon>("StageName");
		}
		m_listFrame.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		paramName.StartAlphaFading (this, AnimationNumber.CreateFadingInCount ());
	}

	public void SetMaterial(Material mat)
	{
		m_listFrame.SetMaterial(mat);
		paramName.SetMaterial(mat);
	}

}
