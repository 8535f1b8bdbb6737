/*
 * Shows a sell dialog for one item. It slides in from the right over the item list and shows the
 * item's icon, name, category, text and a clerk line. The player picks a quantity on the scale bar
 * and either sells or goes back. state gates input: None while animating or waiting, Update for
 * the back and sell buttons plus the back key, and UpdateRyoukai for the single confirm button
 * shown after some sales. UrumonoListProp and CurrentItemData must be set right after
 * instantiation, because onStart reads the item and the slide-in completion hides the list.
 */
using UnityEngine;
using System;
using LocalExt;

public class Suuryou : LocalMono
{
	public enum State
	{
		None,
		Update,
		UpdateRyoukai,
	}

	private ResourceLoader<Material> gamen0304MatLoader;
	private ResourceLoader<Material> iconMatLoader;
	
	private State state = State.None;

	
	private UserData userData;

	private TextMesh serihu;
	
	private SystemScene systemScene;
	private ObachanDataList odl;

	private SimplePolygon bg;
	private SimplePolygon icon;
	private SimplePolygon uranai;
	private SimplePolygon ucchau;
	private SimplePolygon ryoukai;
	
	private TextMesh itemName;
	private TextMesh shubetu;
	private TextMesh setumei;
	private SuuryouScaleBarParentComponent scaleBar;

	private NedanDigitCode kosuu;
	private NedanDigitCode goukei;

	/// <summary>
	/// Set true by a sale and false by backing out; startSlideOutAnim uses it to choose between
	/// restarting the list and just sliding it back in.
	/// </summary>
	private bool sellFlg = false;
	
	private TekuCode teku;
	
	public State StateProp
	{
		get
		{
			return state;
		}
	}
	
	public UrumonoList UrumonoListProp { get; set; }
	
	public ItemData CurrentItemData { get; set; }
	
	protected override void onAwake ()
	{
		base.onAwake ();
		userData = AppHelper.GetUserData();
		
		this.bg          = this.GetComponentFromChildren<SimplePolygon>("SuuryouBg");
		this.icon        = this.GetComponentFromChildren<SimplePolygon>("SuuryouIcon");
		this.uranai      = this.GetComponentFromChildren<SimplePolygon>("SuuryouUranai");
		this.ucchau      = this.GetComponentFromChildren<SimplePolygon>("SuuryouUcchau");
		this.ryoukai     = this.GetComponentFromChildren<SimplePolygon>("SuuryouRyoukai");

		this.scaleBar    = this.GetComponentFromChildren<SuuryouScaleBarParentComponent>("ScaleBarParent");

		this.kosuu       = this.GetComponentFromChildren<NedanDigitCode>("Kosuu");
		this.goukei      = this.GetComponentFromChildren<NedanDigitCode>("Goukei");

		this.itemName    = this.GetComponentFromChildren<TextMesh>("SuuryouName");
		this.shubetu     = this.GetComponentFromChildren<TextMesh>("SuuryouType");
		this.setumei     = this.GetComponentFromChildren<TextMesh>("SuuryouSetumei");

		this.serihu      = this.GetComponentFromChildren<TextMesh>("SerihuSuuryou");

		this.teku = this.GetComponentFromChildren<TekuCode>("TekuParentSuuryou");

		// startSlideInAnim shows the parts again right after this.
		this.setVisible( false );		
		
		startSlideInAnim();
	}
	
	protected override void onStart ()
	{
		base.onStart ();

		this.gamen0304MatLoader = new ResourceLoader<Material>();

		string path = System.String.Empty;
		if( LanguageChecker.IsJapanese )
		{
			path = "ja/Images/gamen/Materials/gamen_03_04ja";
		}
		else
		{
			path = "en/Images/gamen/Materials/gamen_03_04en";
		}
		gamen0304MatLoader.StartLoading( this, path, delegate (Material arg) 
		{
			// The same material is shared by the background and all three buttons.
			Material mat = this.gamen0304MatLoader.Resource;
			this.bg.SetMaterial(mat);
			this.uranai.SetMaterial(mat);
			this.ucchau.SetMaterial(mat);
			this.ryoukai.SetMaterial(mat);
		});

		this.iconMatLoader = new ResourceLoader<Material>();
		string iconPath = System.String.Empty;
		// The icon material chosen here must match setIcon, which uses the same ExFood test to
		// pick which atlas coordinates to read.
		if( AppHelper.GetUrumonoType( CurrentItemData.ItemId ) == AppHelper.UrumonoType.ExFood )
		{
			iconPath = "common/Images/food/Materials/oyatuicon";
		}
		else
		{
			iconPath = "common/Images/food/Materials/stufficon";
		}

		string aPath = iconPath + ".png_mat.unity3d";
		if ( ExternalDataLoader.GetIsUseExtData(aPath) )
		{
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<UnityEngine.Material>( SystemScene.ForCoroutineObj
			                                                                      , aPath
			                                                                      , delegate(Material arg) 
				{
					icon.SetMaterial( arg );
					setIcon( CurrentItemData.ItemId );
				}
					, string.Empty);
		}
		else
		{
		this.iconMatLoader.StartLoading( this, iconPath, 
		delegate(Material arg) 
		{
			Material mat = this.iconMatLoader.Resource;
			this.icon.SetMaterial(mat);
			setIcon( CurrentItemData.ItemId );
		});
		}
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		this.odl = systemScene.ObachanDataListProp;

		// Needs CurrentItemData already set; the scale bar also computes its starting count of one
		// from it.
		this.scaleBar.SetCurrentItemData( CurrentItemData );

		setName( CurrentItemData.ItemNameJa );

		setShubetu( CurrentItemData.Category );

		setSetumei( CurrentItemData.Text );

		setSerihu( "oba_02_0000" );

		setCallBack();
	}
	
	protected override void onUpdate ()
	{
		base.onUpdate ();

		// Runs in every state, so the shown balance follows the user's Teku even during
		// animations.
		teku.SetTekuValue( userData.Teku );

		switch( state )
		{
		case State.Update:

			// Resets the buttons to their normal frames every frame. The held callbacks from
			// setCallBack then switch them to the pressed frame, 56 pixels lower in the texture
			// (288 to 344, 400 to 456), so a button looks pressed only while held.
			this.uranai.TextureSourceTop = 288;
			this.ucchau.TextureSourceTop = 400;

			// The back key runs the same handlers as the back button, so it also closes the dialog
			// without selling.
			LocalMono.onBackKeyDown(() => 
			{
				onEndButtonDown();
			}
			);

			LocalMono.onBackKeyButton(() => 
			                          {
				onEndButtonButton();
			}
			                          );

			LocalMono.onBackKeyUp(() => 
			                      {
				onEndButtonUp();
			}
			                      );

			// Only callbacks registered under "SuuryouAll" respond here. Once a sale sets state to
			// None or UpdateRyoukai they stop, so the sell button cannot fire a second sale.
			MouseProcess("SuuryouAll");

			this.uranai.DirtyFlag = true;
			this.ucchau.DirtyFlag = true;
			break;
		case State.UpdateRyoukai:

			// Normal frame of the confirm button; its held callback moves it 56 lower to 232.
			this.ryoukai.TextureSourceTop = 176;

			MouseProcess("Ryoukai");

			this.ryoukai.DirtyFlag = true;
			break;
		}
	}

	private void setVisible( bool b )
	{
		// If any part was not found, the method returns before changing anything, including the
		// scale bar.
		if ( this.bg == null  )
		{
			return;
		}
		
		if ( this.icon == null  )
		{
			return;
		}
		
		if ( this.uranai == null )
		{
			return;
		}
		
		if ( this.ucchau == null )
		{
			return;
		}

		if ( this.ryoukai == null )
		{
			return;
		}

		if ( this.scaleBar == null )
		{
			return;
		}

		this.bg.visible     = b;
		this.icon.visible   = b;
		this.uranai.visible = b;
		this.ucchau.visible = b;
		this.ryoukai.visible = b;

		this.bg.DirtyFlag     = true;
		this.icon.DirtyFlag   = true;
		this.uranai.DirtyFlag = true;
		this.ucchau.DirtyFlag = true;
		this.ryoukai.DirtyFlag = true;


		this.scaleBar.setVisible( b );
	}

	private void startSlideInAnim()
	{
		this.state = State.None;
		setVisible( true );
		setRyoukaiActive( false );

		int frame = AnimationNumber.FadingFrame;

		// Starts 320 units to the right and moves -320 over FadingFrame frames to x = 0. Only when
		// that finishes does input open and the list underneath get deactivated.
		var pos = this.GetComponent<Suuryou>().transform.localPosition;
		pos.x = 320f;
		this.GetComponent<Suuryou>().transform.localPosition = pos;

		this.GetComponent<Suuryou>().gameObject.startMoveAnimationX( this, 320f, AnimationNumber.CreateMovingCountX( this.GetComponent<Suuryou>().gameObject, -320, frame), delegate { 

			this.state = State.Update;
			UrumonoListProp.gameObject.SetActiveRecursively( false );
		} );		
	}
	

	private void startSlideOutAnim()
	{
		this.state = State.None;

		int frame = AnimationNumber.FadingFrame;

		var pos = this.GetComponent<Suuryou>().transform.localPosition;
		pos.x = 0;
		this.GetComponent<Suuryou>().transform.localPosition = pos;


		UrumonoListProp.gameObject.SetActiveRecursively( true );
		// After a sale the list restarts with the flag. After backing out, it re-enters with its
		// own slide-in and category buttons.
		if( sellFlg )
		{
			UrumonoListProp.Restart( sellFlg );
		}
		else
		{			
			UrumonoListProp.SetPlateActive();
			UrumonoListProp.StartSlideInAnim();

			UrumonoListProp.SetButtonFromCategory();
		}

		// Moves +320 back off to the right; after the move, unused assets are unloaded and this
		// object is destroyed.
		this.GetComponent<Suuryou>().gameObject.startMoveAnimationX( this, 320f, AnimationNumber.CreateMovingCountX( this.GetComponent<Suuryou>().gameObject, 320, frame), delegate {
			Resources.UnloadUnusedAssets();
			this.DestroySafety(); 
		}
		                                               );
	}

	public void SetKosuu( int n )
	{
		kosuu.ThisValue = n;
	}

	public void SetGoukei( int n )
	{
		goukei.ThisValue = n;
	}

	private void setCallBack()
	{
		uranai.AddOnMouseDownCallback
		(
			"SuuryouAll",
			(arg1, arg2) => 
			{
				onEndButtonDown();
				return true;
			}
		);

		uranai.AddOnMouseButtonCallback
		(
			"SuuryouAll",
			(arg1, arg2) =>
			{
				onEndButtonButton();
				return true;
			}
		);

		uranai.AddOnMouseUpCallback
		(
			"SuuryouAll",
			(arg1, arg2) =>
			{
				onEndButtonUp();
				return true;
			}
		);

		ucchau.AddOnMouseDownCallback
		(
			"SuuryouAll",
			(arg1, arg2) =>
			{
				SystemScene.aamc.PlayButtonClick();
				return true;
			}
		);

		ucchau.AddOnMouseButtonCallback
		(
			"SuuryouAll",
			(arg1, arg2) =>
			{
				ucchau.TextureSourceTop = 456;
				ucchau.DirtyFlag = true;
				return true;
			}
		);

		ucchau.AddOnMouseUpCallback
		(
			"SuuryouAll",
			(arg1, arg2) =>
			{
				this.sellFlg = true;
				// Freezing the bar keeps the count read next from changing.
				scaleBar.ScaleBarActive = false;

				int n = scaleBar.SellNum;

				userData.SellItem( CurrentItemData, n, systemScene.ItemDataListProp );

				SystemScene.aamc.PlaySeisan( );

				// Items of type Zokusei need confirmation: only the confirm button stays visible
				// and the dialog waits in UpdateRyoukai. Other items show a line, block input, and
				// slide out after one second.
				if( AppHelper.GetItemType( CurrentItemData.ItemId ) == AppHelper.ItemType.Zokusei )
				{
					setRyoukaiActive( true );
					state = State.UpdateRyoukai;
					setSerihu( "oba_02_0001" );

					// Maps the six attribute item ids to a parameter; any other id stores None.
					var e = UserData.EnumParam.None;
					if( CurrentItemData.ItemId.CompareTo( "at_stuff_001" ) == 0)
					{	e = UserData.EnumParam.Ohukuro;
					}
					else if( CurrentItemData.ItemId.CompareTo( "at_stuff_002" ) == 0)
					{	e = UserData.EnumParam.Hosonaga;
					}
					else if( CurrentItemData.ItemId.CompareTo( "at_stuff_003" ) == 0)
					{	e = UserData.EnumParam.Stamina;
					}
					else if( CurrentItemData.ItemId.CompareTo( "at_stuff_004" ) == 0)
					{	e = UserData.EnumParam.Sweet;
					}
					else if( CurrentItemData.ItemId.CompareTo( "at_stuff_005" ) == 0)
					{	e = UserData.EnumParam.Spicy;
					}
					else if( CurrentItemData.ItemId.CompareTo( "at_stuff_006" ) == 0)
					{	e = UserData.EnumParam.Rich;
					}

					userData.OmiseZokusei = e;
				}
				else
				{
					setSerihu( "oba_00_0013" );
					state = State.None;
					Local.MonoBehaviourHelper.Wait( this, 1.0f, () => {
						startSlideOutAnim();} );
				}

				// Sold-count achievements are keyed by UrumonoType, a separate classification from
				// the ItemType test above, and add n, the full quantity sold. Each check passes a
				// threshold; for example, reaching 10 normal ingredients in total meets both the 1
				// and 10 thresholds (ids 30 and 31).
				AppHelper.UrumonoType ut = AppHelper.GetUrumonoType( CurrentItemData.ItemId );

				if( ut == AppHelper.UrumonoType.NormalShokuzai )
				{
					userData.AddBaikyakuTuujouShokuzaiCount( n );

					AchievementCode.AchievementCheck( userData, 30, () => userData.BaikyakuTuujouShokuzaiCount >= 1 );
					AchievementCode.AchievementCheck( userData, 31, () => userData.BaikyakuTuujouShokuzaiCount >= 10 );
					AchievementCode.AchievementCheck( userData, 32, () => userData.BaikyakuTuujouShokuzaiCount >= 40 );
					AchievementCode.AchievementCheck( userData, 33, () => userData.BaikyakuTuujouShokuzaiCount >= 100 );
					AchievementCode.AchievementCheck( userData, 34, () => userData.BaikyakuTuujouShokuzaiCount >= 200 );
					AchievementCode.AchievementCheck( userData, 35, () => userData.BaikyakuTuujouShokuzaiCount >= 500 );
				}
				else if( ut == AppHelper.UrumonoType.ZokuseiShokuzai )
				{
					userData.AddBaikyakuZokuseiShokuzaiCount( n );

					AchievementCode.AchievementCheck( userData, 36, () => userData.BaikyakuZokuseiShokuzaiCount >= 1 );
					AchievementCode.AchievementCheck( userData, 37, () => userData.BaikyakuZokuseiShokuzaiCount >= 10 );
					AchievementCode.AchievementCheck( userData, 38, () => userData.BaikyakuZokuseiShokuzaiCount >= 20 );
					AchievementCode.AchievementCheck( userData, 39, () => userData.BaikyakuZokuseiShokuzaiCount >= 40 );
					AchievementCode.AchievementCheck( userData, 40, () => userData.BaikyakuZokuseiShokuzaiCount >= 100 );
					AchievementCode.AchievementCheck( userData, 41, () => userData.BaikyakuZokuseiShokuzaiCount >= 200 );
				}
				else if( ut == AppHelper.UrumonoType.Drink )
				{
					userData.AddBaikyakuDrinkCount( n );

					AchievementCode.AchievementCheck( userData, 42, () => userData.BaikyakuDrinkCount >= 1 );
					AchievementCode.AchievementCheck( userData, 43, () => userData.BaikyakuDrinkCount >= 10 );
					AchievementCode.AchievementCheck( userData, 44, () => userData.BaikyakuDrinkCount >= 20 );
					AchievementCode.AchievementCheck( userData, 45, () => userData.BaikyakuDrinkCount >= 40 );
					AchievementCode.AchievementCheck( userData, 46, () => userData.BaikyakuDrinkCount >= 100 );
				}
				else if( ut == AppHelper.UrumonoType.ExFood )
				{
					userData.AddBaikyakuExFoodCount( n );

					AchievementCode.AchievementCheck( userData, 47, () => userData.BaikyakuExFoodCount >= 1 );
					AchievementCode.AchievementCheck( userData, 48, () => userData.BaikyakuExFoodCount >= 10 );
					AchievementCode.AchievementCheck( userData, 49, () => userData.BaikyakuExFoodCount >= 20 );
					AchievementCode.AchievementCheck( userData, 50, () => userData.BaikyakuExFoodCount >= 40 );
					AchievementCode.AchievementCheck( userData, 51, () => userData.BaikyakuExFoodCount >= 100 );
					AchievementCode.AchievementCheck( userData, 52, () => userData.BaikyakuExFoodCount >= 200 );
				}
				return true;
			}
		);

		// The confirm button is processed only in UpdateRyoukai; releasing it starts the slide-out
		// with sellFlg still true.
		ryoukai.AddOnMouseDownCallback
		(
			"Ryoukai",
			(arg1, arg2) =>
			{
				SystemScene.aamc.PlayButtonClick();
				return true;
			}
		);	

		ryoukai.AddOnMouseButtonCallback
		(
			"Ryoukai",
			(arg1, arg2) =>
			{
				ryoukai.TextureSourceTop = 232;
				ryoukai.DirtyFlag = true;
				return true;
			}
		);

		ryoukai.AddOnMouseUpCallback
		(
			"Ryoukai",
			(arg1, arg2) =>
			{
				startSlideOutAnim();
				return true;
			}
		);
	}



	
	public void DestroySafety()
	{
		LocalMono.destroySafety( this.gameObject );
	}

	private void setRyoukaiActive( bool b )
	{
		// The confirm button and the two main buttons are shown as alternatives, never together.
		this.ryoukai.visible = b;
		this.ucchau.visible  = !b;
		this.uranai.visible  = !b;

		this.ryoukai.DirtyFlag = true;
		this.ucchau.DirtyFlag = true;
		this.uranai.DirtyFlag = true;
	}

	private void setName( string str )
	{
		// The name is passed through Shouryaku(10, 18) before display, and setSetumei passes the
		// description through Kaigyou(22, 44).
		itemName.text = str.Shouryaku(10, 18);
	}

	private void setShubetu( string str )
	{
		shubetu.text = str;
	}

	private void setSetumei( string str )
	{
		setumei.text = str.Kaigyou(22, 44);
	}

	private void setSerihu( string id )
	{
		// Looks up clerk lines by id in the list fetched in onStart, so it cannot run before
		// onStart.
		this.serihu.text = odl.getData(id).Msg;
	}

	private void setIcon( string id )
	{
		int leftX = 0;
		int topY  = 0;
		
		if( AppHelper.GetUrumonoType( CurrentItemData.ItemId ) == AppHelper.UrumonoType.ExFood )
		{
			// ImgUtil returns the top-left texture coordinates of the item's icon in the atlas
			// that matches the material loaded in onStart.
			ImgUtil.GetExFoodIconLeftTop( id, out leftX, out topY );
		}
		else
		{
			ImgUtil.GetStuffIconLeftTop( id, out leftX, out topY );
		}

		this.icon.TextureSourceLeft = leftX;
		this.icon.TextureSourceTop  = topY;

		this.icon.visible = true;
		this.icon.DirtyFlag = true;
	}

	/// <summary>
	/// Release of the back button or back key clears sellFlg, so the list resumes without
	/// restarting.
	/// </summary>
	private void onEndButtonUp()
	{
		this.sellFlg = false;

		startSlideOutAnim();
	}
	
	private void onEndButtonButton()
	{			
		this.uranai.TextureSourceTop = 344;
		this.uranai.DirtyFlag = true;
	}

	private void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
}
