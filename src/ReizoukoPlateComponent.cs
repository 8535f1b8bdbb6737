/*
 * Shows one row of a scrolling list: on awake it finds its background, icon, two texts and a
 * loading sprite among its children by name. setIconLoading records the wanted id, shows the
 * loading sprite and loads a texture asynchronously. It uses an external asset bundle when one
 * exists for the path and texLoader otherwise. Both callbacks go through setupIcon, which ignores
 * textures whose name lacks the current itemId, so a reused row keeps only its newest request.
 * setupIcon then hands each accepted texture to the parent's cache.
 */
using UnityEngine;
using LocalExt;

public class ReizoukoPlateComponent : LocalMono
{
	private const int m_ICON_ROW_NUM = 8;
	
	//**************************************************
    // enum
	//**************************************************
	private
	enum State
	{
		None,
		Loading,
		Update,
	}

    //**************************************************
    // variable
	//**************************************************

	SystemScene systemScene;
	
	SimplePolygon bg;
	SimplePolygon icon;
	
	TextMesh m_name;
	TextMesh m_itemNum;
	SsSprite loading;

	/// <summary>
	/// Index of this row among its parent's plates. It stays -1 until the parent sets it after
	/// instantiating, and it forms the tag passed with external bundle loads.
	/// </summary>
	public int PlateNo = -1;
	/// <summary>
	/// Latest external bundle request, kept so the next setIconLoading can mark it canceled before
	/// starting another one.
	/// </summary>
	ResourceLoader<Texture> currentExtResourceLoader;

	ResourceLoader<Texture> texLoader;
	/// <summary>
	/// Id of the icon this row currently wants; load callbacks compare texture names against it.
	/// </summary>
	string itemId = string.Empty;
	State state = State.None;

   	//**************************************************
	// method
   	//**************************************************
	
	
	//==================================================
	// get,set
   	//==================================================
	public SimplePolygon Icon
	{
		get{return icon;}
	}
	public SimplePolygon Col
	{
		get{return bg;}
	}
   	//==================================================
	// public
   	//==================================================
	public void SetMaterial(Material mat)
	{
		bg.SetMaterial(mat);
	}
   	//==================================================
	// private
   	//==================================================
	//--------------------------------------------------
    // event
	//--------------------------------------------------
	protected override void onAwake()
	{
		base.onAwake();
		
		// Requires a GameObject named SystemScene to exist at awake; otherwise Find returns null
		// and the GetComponent call throws.
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		
		texLoader = new ResourceLoader<Texture>();
		
		bg = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
		icon = this.GetComponentFromChildren<SimplePolygon>("PlateIcon");
		m_name = this.GetComponentFromChildren<TextMesh>("PlateName");
		m_itemNum = this.GetComponentFromChildren<TextMesh>("PlateItemNum");
		loading = this.GetComponentFromChildren<SsSprite>("LoadingIcon");
		// The loading sprite is hidden, SetVisible shows background and icon, and then the icon is
		// hidden again, so a new row starts with only its background visible.
		setLoadingActive(false);
		SetVisible(true);
		setIconVisible(false);
	}

	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
	{
		base.onUpdate();
	}
	//--------------------------------------------------
	// accesser
	//--------------------------------------------------

	public bool SetVisible(bool i_b)
	{
		if(bg == null)
		{
			return false;
		}
		
		bg.visible = i_b;
		icon.visible = i_b;

		return true;
	}

	public void setPlateName(string i_str)
	{
		m_name.text = i_str;
	}

	public void setItemNum(int i_num)
	{
		// The count replaces every {num} in the message for key gamen03_002; with i_num 3, a
		// template holding {num} gets 3 in its place.
		string pattern = string.Format("{0}", i_num);

		DialogMsgDataList list = systemScene.DialogMsgDataListProp;

		string message = list.getData("gamen03_002").Msg;
		string searchWord = "{num}";
		string result = message.Replace(searchWord, pattern);

		m_itemNum.text = result;
	}

	//アイコンの読み込みを開始する
	public bool setIconLoading(string id)
	{
		string fileName = string.Format("common/Food/thm/thm_" + id);
		
		Debug.Log ("@@@@@@@@@@@ ReizoukoIcon fileName = " + fileName);
		string externalPath = fileName+ ".png.unity3d";
		
		// itemId is updated before the load starts, so any earlier request still in flight fails
		// the name check in setupIcon.
		itemId = id;
		setLoadingActive(true);
		setIconVisible(false);
		
		//externalがある場合
		if( ExternalDataLoader.GetIsUseExtData(externalPath) )
		{
			//ロードをキャンセル
			if(currentExtResourceLoader != null)
				currentExtResourceLoader.IsCanceled = true;
			
			currentExtResourceLoader = SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, externalPath, (arg) => {
				
				Debug.Log ("\t\t\t\t((((((((((((((( itemId = " + itemId + " arg.name = " + arg.name);
				setupIcon(arg);
				state = State.Update;
			},"ReizoukoPlateComponent" + PlateNo);
		}
		else
		{
			// texLoader requests are not canceled here; a stale result is dropped only by the name
			// check in setupIcon.
			texLoader.StartLoading(this, fileName, delegate(Texture arg){
				setupIcon(arg);
				state = State.Update;
			});
		}
		state = State.Loading;
		return true;
	}
	
	public void setLoadingActive(bool b)
	{
		if(loading == null)
		{
			return;
		}
		
		loading.renderer.enabled = b;
	}

	/// <summary>
	/// Returns false and changes nothing for a null texture. Unlike setupIcon, it does no id check,
	/// leaves the loading sprite alone and does not add to the parent's cache.
	/// </summary>
	public bool setIcon(Texture t)
	{
		if(t == null)
		{
			return false;
		}
		icon.ChangeTexture(t);
			
		icon.visible = true;
		icon.DirtyFlag = true;
		
		return true;
		
	}

	private void setupIcon(Texture tex)
	{
		print("\t\t\t***********************texName = " + tex.name + " itemId = " + itemId);
		// The check is a substring test on the texture name: itemId 12 matches a texture named
		// thm_12, and a row reassigned to 34 rejects it.
		if (!tex.name.Contains(itemId))
		{
			Debug.Log("################# Reload ################## itemId = " + itemId);
			//このプレートが欲しい画像ではなかったので、反映させない
			return;
		}

		icon.ChangeTexture(tex);
		
		setIconVisible(true);
		setLoadingActive(false);
		
		// Needs the parent transform to carry ReizoukoPlateParent; adjustCell reparents every
		// plate to that component's transform.
		transform.parent.GetComponent<ReizoukoPlateParent>().addTexList(tex, itemId);
	}
	
	public void setIconVisible( bool b)
	{
		if(icon == null)
		{
			return;
		}
		icon.visible = b;
		icon.DirtyFlag = true;
	}

	public void setPlateBg(bool i_bWhite)
	{
		if (i_bWhite)
		{
			// Rows alternate by shifting the background's texture source left edge: 25 when
			// i_bWhite is true, 9 otherwise.
			bg.TextureSourceLeft = 25;
		}
		else
		{
			bg.TextureSourceLeft = 9;
		}
		bg.DirtyFlag = true;
	}

	public void FadeOut()
	{
		bg.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
		icon.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
		m_name.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
		m_itemNum.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
	}
	
	public void FadeIn()
	{
		bg.StartAlphaFading(this,AnimationNumber.CreateFadingInCount());
		icon.StartAlphaFading(this,AnimationNumber.CreateFadingInCount());
		m_name.StartAlphaFading(this,AnimationNumber.CreateFadingInCount());
		m_itemNum.StartAlphaFading(this,AnimationNumber.CreateFadingInCount());
	}
	
	public void UnloadTexture()
	{
		texLoader.UnLoadAsset();
	}

	public void destroySafety()
	{
		UnloadTexture();
		LocalMono.destroySafety(this);
	}

	public void SetCollidorActive(bool b)
	{
		bg.IsMeshCollider = b;		
	}
}
