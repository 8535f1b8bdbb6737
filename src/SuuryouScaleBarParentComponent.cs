/*
 * Quantity slider for the sell dialog. While ScaleBarActive is set, holding the pointer on its
 * collision maps the pointer's x along a 212-unit bar to a rate from 0 to 1. The bar then
 * stretches a white fill and moves a knob to match, converts the rate into a count between 1 and
 * the number owned, and pushes the count and total price to the Suuryou dialog. SetCurrentItemData
 * must be called before any input, since the count needs the item; it also resets the bar to one
 * item.
 */
using UnityEngine;
using System;
using LocalExt;

public class SuuryouScaleBarParentComponent : LocalMono 
{
	/// <summary>
	/// The bar runs from zeroPos -106 to maxPos 106.
	/// </summary>
	private const float barRange = 212f;
	private const float zeroPos = -106f;
	private const float maxPos = 106f;

	private Suuryou suuryou;

	private SystemScene systemScene;

	private SimplePolygon scaleBarCol;
	private SimplePolygon scaleBarMiddle;
	private SimplePolygon scaleBarLeft;
	private SimplePolygon scaleBarRight;
	private SimplePolygon mover;
	private SimplePolygon bgWhite;
	private SimplePolygon bgBlack;

	private UserData userData;

	private float scale;
	private int sellNum;

	private ItemData currentItemData;

	public int SellNum
	{
		get
		{
			return sellNum;
		}
	}

	public bool ScaleBarActive { get; set; }

	protected override void onAwake ()
	{
		base.onAwake ();

		this.sellNum = 1;

		userData = AppHelper.GetUserData();
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		this.scaleBarCol    = this.GetComponentFromChildren<SimplePolygon>("ScaleBarCollision");
		this.scaleBarMiddle = this.GetComponentFromChildren<SimplePolygon>("ScaleBarMiddle");
		this.scaleBarLeft   = this.GetComponentFromChildren<SimplePolygon>("ScaleBarLeft");
		this.scaleBarRight  = this.GetComponentFromChildren<SimplePolygon>("ScaleBarRight");
		this.mover          = this.GetComponentFromChildren<SimplePolygon>("Mover");
		this.bgBlack        = this.GetComponentFromChildren<SimplePolygon>("BGBlack");
		this.bgWhite        = this.GetComponentFromChildren<SimplePolygon>("BGWhite");

		// Depends on the dialog instance existing under this clone name when this component
		// awakes.
		this.suuryou        = GameObject.Find("Suuryou(Clone)").GetComponent<Suuryou>();

		this.setVisible( true );

		this.scaleBarCol.AddMouseCallback
		(
			(ket, str) => 
			{
				// Only input from this component's own MouseProcess group is handled, and only
				// while the pointer is held; down and up do nothing.
				if( str.CompareTo("SuuryouScaleBarParentComponent") != 0 )
				{
					return;
				}

				switch( ket )
				{
				case UserInput.KeyState.Button:

				Vector3 v = UserInput.MousePositionRay.origin;
				// Treats the ray origin's x as a coordinate on the bar's scale; for example, x = 0
				// gives (0 + 106) / 212 = 0.5.
				float rate = ( v.x - zeroPos ) / barRange;

				SetScaleBarFromRate( rate );
				setDispDigitFromSellNum();
					break;
				case UserInput.KeyState.Up:

					break;
				case UserInput.KeyState.Down:

					break;
				}
			}
		);
	}

	public void SetScaleBarFromSellNum()
	{
		// Ignores the current sellNum and returns the bar to rate 0, which is one item.
		SetScaleBarFromRate( 0 );
	}

	public void SetScaleBarFromRate( float rate )
	{
print("rate = " + rate);
		if( rate < 0 )
		{
			rate = 0;
		}
		else if( rate > 1 )
		{
			rate = 1;
		}

		var pos1 = this.bgWhite.transform.localScale;
		// The fill grows from the left end: at rate 0.5 it is 106 wide and centred at -53,
		// spanning -106 to 0, and the knob sits at 0.
		pos1.x = rate * barRange;
		this.bgWhite.transform.localScale = pos1;

		var pos2 = this.bgWhite.transform.localPosition;
		pos2.x = barRange * rate * 0.5f + zeroPos;
		this.bgWhite.transform.localPosition = pos2;

		// With 5 owned, max is 4 and rate 0.5 gives scale 3.0. setDispDigitFromSellNum truncates,
		// so rate 0.99 gives 4, and selling all needs the right end.
		float max = userData.GetItemNum( currentItemData.ItemId, systemScene.ItemDataListProp ) - 1;

		float f = max * rate;

		scale = 1.0f + f;

		float posx = zeroPos + rate * barRange;
		var pos3 = this.mover.transform.localPosition;
		pos3.x = posx;
		this.mover.transform.localPosition = pos3;
	}

	protected override void onStart ()
	{
		base.onStart ();

		Material mat = systemScene.GamenAllMat;
		SetMaterial( mat );
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();

		if( ScaleBarActive )
		{
			MouseProcess( "SuuryouScaleBarParentComponent" );
		}
	}

	public bool setVisible(bool i_b){
	
		if ( this.scaleBarMiddle == null  )
		{	
			return false;
		}
		
		if ( this.scaleBarLeft == null )
		{	
			return false;
		}
		
		if ( this.scaleBarRight == null )
		{	
			return false;
		}
		
		if ( this.mover == null )
		{	
			return false;
		}
		
		if ( this.bgBlack == null )
		{	
			return false;
		}
		
		if ( this.bgWhite == null )
		{	
			return false;
		}

		this.scaleBarMiddle.visible = i_b;
		this.scaleBarLeft.visible = i_b;
		this.scaleBarRight.visible = i_b;
		this.mover.visible = i_b;
		this.bgBlack.visible = i_b;
		this.bgWhite.visible = i_b;
	
		return true;
	}

	private void setDispDigitFromSellNum()
	{
		sellNum = (int)scale;

		suuryou.SetKosuu( sellNum );
		// The total shown is the count times the item's Teku price.
		suuryou.SetGoukei( sellNum * currentItemData.Teku );
	}

	public void SetCurrentItemData( ItemData data )
	{
		currentItemData = data;

		// With exactly one owned, the bar stays frozen showing 1.
		if( userData.GetItemNum( currentItemData.ItemId, systemScene.ItemDataListProp ) == 1 )
		{
			ScaleBarActive = false;
		}
		else
		{
			ScaleBarActive = true;
		}

		SetScaleBarFromSellNum();
		setDispDigitFromSellNum();
	}

	public void SetMaterial( Material mat )
	{
		this.scaleBarMiddle.SetMaterial( mat );
		this.scaleBarLeft.SetMaterial( mat );
		this.scaleBarRight.SetMaterial( mat );
		this.mover.SetMaterial( mat );

		this.bgWhite.SetMaterial( mat );
		this.bgBlack.SetMaterial( mat );
	}
}
