/*
 * Drives a tappable item sprite that crosses the screen sideways and can be collected. startMove
 * places it past one edge, requests its icon texture and registers the tap handler. onUpdate stays
 * idle in the Loading state until the texture arrives. It then keeps the sprite moving, plays a
 * sound as the animation passes frame 5, and destroys the sprite once it passes the far edge. A
 * successful tap records the item in the user data and stops sideways motion, after which the
 * sprite accelerates upward until it leaves the top and is removed.
 */
using UnityEngine;
using System;
using LocalExt;

public class StuffItem : MoveSprite
{
	private enum State
	{
		None,
		Loading,
		Update,
	}

	private SimplePolygon collision;
	private SsSprite item;	
	private UserData userData;
	private float outV;
	/// <summary>
	/// Upward acceleration used by moveOut: outV grows by 0.5 each frame, so the first three frames
	/// move 0.5, 1.0 and 1.5 units, 3.0 in total.
	/// </summary>
	private readonly float outA = .5f;
	private readonly float disappearPosY = 240f;

	private ResourceLoader<Texture> texLoader;
	/// <summary>
	/// Starts in Loading so onUpdate does nothing until a texture callback switches to Update.
	/// </summary>
	private State state = State.Loading;
	private float prevFrame;

	private SystemScene systemScene;

	string m_id = System.String.Empty;
	/// <summary>
	/// The start point is 28 units past the left edge of a screen centred on x = 0;
	/// m_DISAPPEAR_POS_X is the mirror point 28 units past the right edge.
	/// </summary>
	Vector2 m_APPEAR_POS = new Vector3(-Define.SCREEN_WIDTH / 2f - 28f, 40f);
	float m_DISAPPEAR_POS_X = Define.SCREEN_WIDTH / 2f + 28f;

	public MapScene MapSceneObj = null;

	int idOfHakensaki    = -1;
	bool isActive      = true;
	bool isVisible     = true;

	public string Id
	{
		get
		{
			return m_id;
		}
	}

	protected override void onAwake ()
	{
		base.onAwake ();

		userData = AppHelper.GetUserData();
		collision  = this.GetComponentFromChildren<SimplePolygon>( "Collision" );
		item       = this.GetComponentFromChildren<SsSprite>( "StuffItemSprite" );

		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		mover = this.gameObject;
		texLoader = new ResourceLoader<UnityEngine.Texture>();
	}

	protected override void onStart ()
	{
		base.onStart ();
	}

	private void remove()
	{
		LocalMono.destroySafety( item );
		LocalMono.destroySafety( this.gameObject );

		// Clearing mover makes later onUpdate calls return before touching the destroyed object.
		mover = null;
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();

		switch( state )
		{
		case StuffItem.State.Loading:
			break;
		case StuffItem.State.Update:
			// bMove turns false after stopMove in the tap handler, so a collected item leaves
			// upward instead of continuing sideways.
			if( !bMove ){
				moveOut();
				return;
			}

			if( mover == null )
			{
				return;
			}

			// The velocity is overwritten every frame with the shared speed, so all items follow
			// that one value.
			m_velocityX = HakenBG.stuffItemSpeed;

			if( m_bDirRight )
			{
				if( mover.transform.localPosition.x > disappearPosX ){
					remove();
				}
			}
			else
			{
				if( mover.transform.localPosition.x < disappearPosX ){
					remove();
				}		
			}

			// The sound plays only on the frame the animation crosses 5 from below; prevFrame
			// keeps last frame's value, so it plays once per crossing.
			if( item.AnimFrame >= 5f && prevFrame < 5f )
			{
				SystemScene.aamc.PlayStuffItem();
			}
			prevFrame = item.AnimFrame;
			break;
		}
	}

	bool setTextureFromId(string id){
		
		string path = "common/SpriteStudio/StuffIcon/" + id;
		setTexture( path );
		
		return true;
	}
	
	public void startMove( float i_vX, string id )
	{
		m_id = id;

		Vector3 start = this.transform.localPosition;
		start.x = m_APPEAR_POS.x;
		start.y = m_APPEAR_POS.y;
		
		startMove( start, m_DISAPPEAR_POS_X, i_vX );
		setTextureFromId( m_id );

		collision.AddOnMouseDownCallback
		(
			"StuffItem",
			(arg1, arg2 ) => 
			{
				// Taps are swallowed while hidden, and collection also needs the item to be moving
				// and active, so an item that is leaving or was disabled by setActive gives
				// nothing.
				if( ! isVisible )
				{
					return true;
				}
				if( bMove && isActive )
				{
					Mogu mogu = userData.GetCurrentMogu();
					if( mogu.HakensakiId == 10 )
					{	SystemScene.aamc.PlayGunma();
					}
					else{
						SystemScene.aamc.PlayGetStuffItem();
					}

					var si = systemScene.ItemDataListProp;
					userData.AddItem(id, 1, si);
					
					var i = si.getData(id);
					if(i != null && MapSceneObj != null)
					{
						MapSceneObj.SetStuffItemName(i.ItemNameJa);
					}
			
					// The count is raised further down, so this sees the total before this pickup.
					// The first collection marks both info flags done instead of opening the
					// dialog; later ones open it.
					if(userData.StuffItemGetCount >= 1)
					{			
						Debug.Log("131225_DialogCheckStart");
						if( MapSceneObj != null )
						{
							MapSceneObj.OpenStuffItemInfoDialog();
						}
						Debug.Log("131225_DialogCheckEnd");
					}
					else
					{
						Debug.Log("131225_FirstStuffItem");
						userData.IsStuffItemInfo_1_Done = true;
						userData.IsStuffItemInfo_2_Done = true;
					}

					// Stopping here routes the next onUpdate into moveOut.
					stopMove();
					SystemScene.aamc.PlayButtonClick();
					
					userData.AddStuffItemGetCount();

					AchievementCode.AchievementCheck( userData, 8, () => userData.StuffItemGetCount >= 1 );
				}
				return true;
			}
		);
	}

	public void setTexture( string i_str )
	{
		// Returning to Loading pauses movement and removal checks until the new texture is
		// applied.
		state = State.Loading;
		startLoading( i_str );
	}

	private void moveOut()
	{
		if( mover.transform.localPosition.y > disappearPosY )
		{
			remove();
			return;
		}

		outV += outA;
		this.transform.Translate( 0f, outV, 0f );
	}

	public void setActive( bool b ){

		this.item.gameObject.renderer.enabled = b;
		isActive = b;
	}

	private void startLoading( string path )
	{
		print("\t\t\t\t\t???????????? path = " + path);
		// The external bundle name adds ".png.unity3d" to the path; when that bundle is not in
		// use, the plain path goes to the local loader. Both callbacks apply the texture and only
		// then enable Update.
		string aPath = path + ".png.unity3d";
		if ( ExternalDataLoader.GetIsUseExtData(aPath) )
		{
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<UnityEngine.Texture>(SystemScene.ForCoroutineObj, aPath, delegate(Texture arg) 
				{
					setup( arg );
					state = State.Update;
				}
				, string.Empty);
		}
		else
		{
			texLoader.StartLoading( this, path,
		                   delegate (Texture arg)
			               {
			setup( arg );
			state = State.Update;
		}
			               );
		}
	}
	
	private void setup( Texture tex )
	{
		// The icon is the main texture of sprite part 1.
		item.GetPart( 1 ).GetMaterial().SetTexture( "_MainTex", tex );
	}

	public void SetMaterial( Material mat )
	{
		item.GetPart( 1 ).ChangeMaterial( mat );
	}

	public void DestroySafety()
	{
		// Releases only what texLoader loaded; a texture taken from the external bundle is not
		// released here.
		texLoader.UnLoadAsset();
	}

	public void SetVisible( bool b )
	{
		if( b )
		{
			item.SetEnable();
		}
		else
		{
			item.SetDisable();
		}
		isVisible = b;
	}
}
