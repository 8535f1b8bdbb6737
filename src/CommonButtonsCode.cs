/*
 * Draws a bar of five navigation buttons plus a background, all child polygons found by name, and
 * turns taps into one ECommonButton callback. The button named by Initial is the current screen:
 * it shows texture row 80 and ignores taps, while the others show 0 at rest and 40 while held.
 * Each CallMouseProcess resets textures and touch flags, dispatches mouse events under the
 * "CommonButton" key, then clears the Start flag of every button not touched that frame. onAwake
 * must run first, since it fills every polygon field the other members use.
 */
using UnityEngine;
using LocalExt;

public enum ECommonButton
{
	Map,
	Omise,
	Asobikata,
	Shiiku,
	Zukan,
}

[ExecuteInEditMode()]
public class CommonButtonsCode :LocalMono
{
	/// <summary>検証用。実行中にInitialに設定されているものをクリックした時の処理をする用</summary>
	public bool InvokeMouseEvent = false;
	
	/// <summary>
	/// Starts as an empty handler, so a release before any registration calls a no-op rather than
	/// null.
	/// </summary>
	System.Action<ECommonButton> commonButtonCallback = (ECommonButton arg)=>{};
	public void AddCommonButtonCallback( System.Action<ECommonButton> cb )
	{
		// Replaces the stored handler, so only the most recently passed callback is kept.
		commonButtonCallback = cb;
	}
	
	
	
	/// <summary>
	/// Looked up once in onAwake and read only for GamenAllMat in onStart.
	/// </summary>
	SystemScene systemScene;
	
	/// <summary>
	/// 最初どれをアクティブにするか。
	/// </summary>
	public ECommonButton Initial;
    
    SimplePolygon asobikata;
    SimplePolygon map;
    SimplePolygon omise;
    SimplePolygon shiiku;
    SimplePolygon zukan;
	/// <summary>
	/// Takes part only in visibility and material changes; no tap callbacks are registered on it.
	/// </summary>
	SimplePolygon bg;
	
	SimplePolygon getButton( ECommonButton b )
	{
		// The switch reads Initial, and every caller here passes Initial, so the result is the
		// current screen's button; any value outside the five cases gives null.
		switch( Initial	)
		{
		case ECommonButton.Asobikata:
			return asobikata;
		case ECommonButton.Map:
			return map;
		case ECommonButton.Omise:
			return omise;
		case ECommonButton.Shiiku:
			return shiiku;
		case ECommonButton.Zukan:
			return zukan;
		}
		
		return null;
	}
	
	private void resetButtons()
	{
		// Every button except the current one goes back to row 0, and the current one keeps
		// whatever row it has.
		SimplePolygon button = getButton(Initial);	

		if( button != asobikata )
		{
			asobikata.TextureSourceTop = 0;
			asobikata.DirtyFlag = true;
		}
		
		if( button != map )
		{
			map.TextureSourceTop = 0;
			map.DirtyFlag = true;
		}
		
		if( button != omise )
		{
			omise.TextureSourceTop = 0;
			omise.DirtyFlag = true;
		}
		
		if( button != shiiku )
		{
			shiiku.TextureSourceTop = 0;
			shiiku.DirtyFlag = true;
		}
		
		if( button != zukan )
		{
			zukan.TextureSourceTop = 0;
			zukan.DirtyFlag = true;
		}
		
		// All five are marked dirty, including the current one, so a texture change made right
		// after this call (as in applyButtonState) is redrawn without setting the flag again.
		asobikata.DirtyFlag = true;
		map.DirtyFlag = true;
		omise.DirtyFlag = true;
		shiiku.DirtyFlag = true;
		zukan.DirtyFlag = true;
	}
	
	/// <summary>
	/// ボタンの画面起動時の表示状態を決める
	/// </summary>
	private void applyButtonState()
	{		
		// resetButtons marks every button dirty, which also covers the row set below.
		resetButtons();

		SimplePolygon button = getButton(Initial);	
	
		if( button != null )
		{
			// Example: with Initial = Map, map shows row 80 and the other four show row 0.
			button.TextureSourceTop = 80;
		}
	}
	
	
	protected override void onStart()
	{
		// Needs the child polygons that onAwake has already filled in.
		Material gamenMat = systemScene.GamenAllMat;
		SetMaterial( gamenMat );
	}
	
	protected override void onAwake()
	{
		base.onAwake();
		
		// Requires a GameObject named "SystemScene" with a SystemScene component in the loaded
		// scene.
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		
		asobikata = this.GetComponentFromChildren<SimplePolygon>("Asobikata");
		map = this.GetComponentFromChildren<SimplePolygon>("Map");
		omise = this.GetComponentFromChildren<SimplePolygon>("Omise");
		shiiku = this.GetComponentFromChildren<SimplePolygon>("Shiiku");
		zukan = this.GetComponentFromChildren<SimplePolygon>("Zukan");
		bg = this.GetComponentFromChildren<SimplePolygon>("Bg");
		
		#region ---遊び方をタップ---
		
		// Each button gets the same three handlers under the key "CommonButton", the key that
		// CallMouseProcess dispatches; every handler returns true in all cases.
		asobikata.AddOnMouseDownCallback("CommonButton",( string arg1, UserInput.KeyState arg2 )=>{
			// While a fade is running, down, held and up events are all ignored: no sound, no
			// flags and no callback.
			if( SystemScene.fpp.Fading	)
				return true;
			
			// Pressing the button of the current screen does nothing.
			if( Initial == ECommonButton.Asobikata )		return true;
			
			SystemScene.aamc.PlayButtonClick();
			
			// Start records that a press began on this button; Touch keeps it alive through the
			// flag cleanup at the end of this CallMouseProcess.
			isAsoStart = true;
			isAsoTouch = true;
			
			return true;
		});
		
		asobikata.AddOnMouseButtonCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Asobikata )	return true;
			// A hold that did not begin on this button, or whose press was already dropped,
			// neither highlights it nor keeps it alive.
			if( !isAsoStart )							return true;
			
			isAsoTouch = true;
			
			SimplePolygon button = getButton( Initial );
			
			if( button != asobikata )
			{
				// Row 40 is the held look; CallMouseProcess puts row 0 back before each dispatch,
				// so this look lasts only while held events keep arriving. The dirty flag was
				// already set by that reset.
				asobikata.TextureSourceTop = 40;
			}
			
			return true;
		});
		
		asobikata.AddOnMouseUpCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Asobikata ) 	return true;
			if( !isAsoStart )							return true;
			
			// Returns the non-current buttons to row 0 before the handler runs, so the held look
			// is not left behind.
			resetButtons();
			
			// Fires only for a press that began here and was kept alive by touch events in every
			// frame up to this release.
			commonButtonCallback( ECommonButton.Asobikata );
			return true;
		});
		
		#endregion
		
		#region ---マップをタップ---
		
		// Same pattern as the Asobikata handlers, using the Map flags and key.
		map.AddOnMouseDownCallback( "CommonButton",( string arg1, UserInput.KeyState arg2 )=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Map )		return true;
			
			SystemScene.aamc.PlayButtonClick();
			
			isMapStart = true;
			isMapTouch = true;
			
			return true;
		});
		
		map.AddOnMouseButtonCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Map )	return true;
			if( !isMapStart )							return true;
			
			isMapTouch = true;
			
			SimplePolygon button = getButton( Initial );
			
			if( button != map )
			{
				map.TextureSourceTop = 40;
			}
			
			return true;
		});
		
		map.AddOnMouseUpCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Map )	return true;
			if( !isMapStart )							return true;
			
			resetButtons();
			
			commonButtonCallback( ECommonButton.Map );
			return true;
		});
		
		#endregion
		
		#region ---お店をタップ---
		
		omise.AddOnMouseDownCallback( "CommonButton",( string arg1, UserInput.KeyState arg2 )=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Omise )		return true;
			
			SystemScene.aamc.PlayButtonClick();
			
			isOmiStart = true;
			isOmiTouch = true;
			
			return true;
		});
		
		omise.AddOnMouseButtonCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Omise )	return true;
			if( !isOmiStart )						return true;
			
			isOmiTouch = true;
			
			SimplePolygon button = getButton( Initial );
			
			if( button != omise )
			{
				omise.TextureSourceTop = 40;
			}
			
			return true;
		});
		
		omise.AddOnMouseUpCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Omise )	return true;
			if( !isOmiStart )						return true;
			
			resetButtons();
			
			commonButtonCallback( ECommonButton.Omise );
			return true;
		});
		
		#endregion
		
		#region ---飼育をタップ---
		
		shiiku.AddOnMouseDownCallback( "CommonButton",( string arg1, UserInput.KeyState arg2 )=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Shiiku )		return true;
			
			SystemScene.aamc.PlayButtonClick();
			isShiStart = true;
			isShiTouch = true;
			
			return true;
		});
		
		shiiku.AddOnMouseButtonCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Shiiku )	return true;
			if( !isShiStart )						return true;
			
			isShiTouch = true;
			
			SimplePolygon button = getButton( Initial );
			
			if( button != shiiku )
			{
				shiiku.TextureSourceTop = 40;
			}
			
			return true;
		});
		
		shiiku.AddOnMouseUpCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Shiiku )	return true;
			if( !isShiStart )						return true;
			
			resetButtons();
			
			commonButtonCallback( ECommonButton.Shiiku );
			return true;
		});
		
		#endregion
		
		#region ---図鑑をタップ---
		
		zukan.AddOnMouseDownCallback( "CommonButton",( string arg1, UserInput.KeyState arg2 )=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Zukan )		return true;
			
			SystemScene.aamc.PlayButtonClick();
			isZukStart = true;
			isZukTouch = true;
			
			return true;
		});
		
		zukan.AddOnMouseButtonCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Zukan )	return true;
			
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( !isZukStart )						return true;
			
			isZukTouch = true;
			
			SimplePolygon button = getButton( Initial );
			
			if( button != zukan )
			{
				zukan.TextureSourceTop = 40;
			}
			
			return true;
		});
		
		zukan.AddOnMouseUpCallback( "CommonButton", (string arg1, UserInput.KeyState arg2)=>{
			if( SystemScene.fpp.Fading	)
				return true;
			
			if( Initial == ECommonButton.Zukan )	return true;
			if( !isZukStart )						return true;
			
			resetButtons();
			
			commonButtonCallback( ECommonButton.Zukan );
			return true;
		});
		
		#endregion
		
		// Runs after all children are found, because applyButtonState dereferences every button.
		applyButtonState();

		setVisible( true );
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
	}
	
	protected override void onEditorUpdate()
	{
		base.onEditorUpdate();
		
		//PlayingじゃなくてもinitialがCommonButtonごとに違うので、画像が変わるのでここにも書いておく必要がある。
		applyButtonState();
	}

	protected override void onUpdatePlaying()
	{
		base.onUpdatePlaying();
		
		// Runs only in play mode; in the editor, onEditorUpdate applies the textures instead.
		if( InvokeMouseEvent )
			CallMouseProcess();
	}
	
	#region ---oo---
	/// <summary>
	/// One Start/Touch pair per button: Start means a press is in progress, and Touch means that
	/// button got a down or held event during the current dispatch.
	/// </summary>
	bool isAsoStart;
	bool isAsoTouch;
	
	bool isMapStart;
	bool isMapTouch;
	
	bool isOmiStart;
	bool isOmiTouch;
	
	bool isShiStart;
	bool isShiTouch;
	
	bool isZukStart;
	bool isZukTouch;
	#endregion
	
	/// <summary>
	/// マウスを使ったインプットに対する反応を実際にマウスを使わないで動かす用。
	/// </summary>
	public void CallMouseProcess()
	{
		// Clears any held look (row 40) left from the previous frame before the new events are
		// processed.
		SimplePolygon button = getButton( Initial );
		
		if( button != asobikata )
		{
			asobikata.TextureSourceTop = 0;
			asobikata.DirtyFlag = true;
		}
		
		if( button != map )
		{
			map.TextureSourceTop = 0;
			map.DirtyFlag = true;
		}
		
		if( button != omise )
		{
			omise.TextureSourceTop = 0;
			omise.DirtyFlag = true;
		}
		
		if( button != shiiku )
		{
			shiiku.TextureSourceTop = 0;
			shiiku.DirtyFlag = true;
		}
		
		if( button != zukan )
		{
			zukan.TextureSourceTop = 0;
			zukan.DirtyFlag = true;
		}
		
		// Cleared before dispatch so that only this frame's down or held callbacks can set them.
		isAsoTouch = false;
		isShiTouch = false;
		isMapTouch = false;
		isOmiTouch = false;
		isZukTouch = false;
		
		MouseProcess( "CommonButton" );
		
		// Example: Map is pressed in frame 1, which sets Start and Touch. It is held in frame 2,
		// so Touch is set again. It is released in frame 3: the up handler still sees Start and
		// fires, Touch stays false, and Start is cleared here.
		if( isAsoTouch == false )	isAsoStart = false;
		if( isShiTouch == false )	isShiStart = false;
		if( isMapTouch == false )	isMapStart = false;
		if( isOmiTouch == false )	isOmiStart = false;
		if( isZukTouch == false )	isZukStart = false;
	}
	
	public bool setVisible( bool b )
	{
		// Returns false and changes nothing if any of the six children was not found, for example
		// before onAwake has run.
		if( asobikata == null )		return false;
		if( map == null )			return false;
		if( omise == null )			return false;
		if( shiiku == null )		return false;
		if( zukan == null )			return false;
		if( bg == null )			return false;
		
		asobikata.visible = b;
		map.visible = b;
		omise.visible = b;
		shiiku.visible = b;
		zukan.visible = b;
		bg.visible = b;
		
		asobikata.DirtyFlag = true;
		map.DirtyFlag = true;
		omise.DirtyFlag = true;
		shiiku.DirtyFlag = true;
		zukan.DirtyFlag = true;
		bg.DirtyFlag = true;
		
		return true;
	}
	
	public void SetMaterial( Material mat )
	{
		// All six polygons share the one material; every field must already be set, or this
		// throws.
		asobikata.SetMaterial( mat );
		map.SetMaterial( mat );
		omise.SetMaterial( mat );
		shiiku.SetMaterial( mat );
		zukan.SetMaterial( mat );
		bg.SetMaterial( mat );
	}
}
