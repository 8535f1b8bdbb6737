/*
 * Handles one plate of the recipe list: a background that also serves as its touch collision, an
 * icon, a name and a new marker. SetPlateInfo sets the name, starts the icon load and stores the
 * new flag. The icon texture comes from an external asset bundle when ExternalDataLoader reports
 * one for the file, otherwise from resources. Either way setupIcon shows the icon, hides the
 * loading sprite and passes the texture with its recipe id to the parent RecipePlateParent. The
 * new marker shows the stored flag only when DispNewIcon is called.
 */
using UnityEngine;
using LocalExt;


public class RecipePlateComponent : LocalMono
{
	private enum State
	{
		None = 0,
		Loading,
		Update
	}

	// アイコンの列数
	const int m_ICON_ROW_NUM = 8;

	/// <summary>
	/// Stays -1 until set from outside; it is used in the log lines and in the key passed with each
	/// bundle load.
	/// </summary>
	public int PlateNo = -1;
	
	/// <summary>
	/// Holds only a pending bundle load; it is null when no load is pending and is cleared again
	/// when the bundle callback runs.
	/// </summary>
	ResourceLoader<Texture> currentExtResourceLoader = null;
	bool isTexLoaded = false;

	State state;
	
	SsSprite loading;
	
	ResourceLoader<Texture> texLoader;
	
	SimplePolygon bg;
	
	SimplePolygon icon;
	
	SimplePolygon newIcon;

	TextMesh m_name;
	
	string itemId = string.Empty;
	
	bool isNew = false;
	
	OmiseScene omiseScene;
	
	SystemScene systemScene;
	
	// コリジョン
	public SimplePolygon Col
	{
		get { return bg; }
	}
	
	public SimplePolygon Icon
	{
		get { return icon; }
	}
	
	/// <summary>
	/// All parts start hidden, and the icon appears only once a texture has loaded.
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();
	
		texLoader = new ResourceLoader<Texture>();
		
		bg = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
		icon = this.GetComponentFromChildren<SimplePolygon>("PlateIcon");
		newIcon = this.GetComponentFromChildren<SimplePolygon>("NewIcon");
		
		m_name = this.GetComponentFromChildren<TextMesh>("PlateName");
		loading = this.GetComponentFromChildren<SsSprite>("LoadingIcon");
		
		omiseScene = GameObject.Find("OmiseSceneRoot(Clone)").GetComponent<OmiseScene>();
		
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		
		setLoadingActive(false);

		setVisible(false);
		setIconVisible(false);
	}
	
	protected override void onStart()
	{
		base.onStart();
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
		
		// Keeps the icon hidden on every frame until the current load finishes, so an icon left
		// from an earlier recipe does not show in the meantime.
		if(state == State.Loading && !isTexLoaded)
		{
			setIconVisible(false);

			return;
		}
	}
	
	/// <summary>
	/// Only bg is checked for null. The new marker is left alone; DispNewIcon controls it.
	/// </summary>
	public bool setVisible(bool b)
	{
		if(bg == null)
			return false;

		bg.visible = b;
		icon.visible = b;

		m_name.gameObject.SetActiveRecursively(b);

		return true;
	}
	
	public void SetPlateInfo(CRecipe r)
	{
		setPlateName(r.name);
		setIconLoading(r.id);
		setNewIcon(r.IsNew);
	}

	private void setPlateName(string i_str)
	{
		m_name.text = i_str.Shouryaku(9,17);
	}

	/// <summary>
	/// The two values select different horizontal offsets in the background texture.
	/// </summary>
	public void setPlateBg(bool i_bWhite)
	{
		if (i_bWhite)
		{
			bg.TextureSourceLeft = 2;
		}
		else
		{
			bg.TextureSourceLeft = 10;
		}
		bg.DirtyFlag = true;
	}
	
	public void FadeOut()
	{
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		icon.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		m_name.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
	}
	
	public void FadeIn()
	{
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		icon.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		m_name.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
	}

	public void DestroySafety()
	{
		destroySafety(this.gameObject);
	}

	public void SetMaterial(Material mat)
	{
		bg.SetMaterial(mat);
		newIcon.SetMaterial(mat);
	}
	
	/// <summary>
	/// itemId is stored before the load starts, so the completion callback passes the id of the
	/// recipe it was started for.
	/// </summary>
	private bool setIconLoading(string id)
	{
		string iconPath = string.Format("common/Food/thm/thm_" + id);
        string sFilePath = iconPath + ".png.unity3d";
		itemId = id;
		
		isTexLoaded = false;
		
		// A pending bundle load for an earlier recipe is canceled so its texture cannot land
		// on this plate after a reuse, also when the new icon loads from resources.
		if(currentExtResourceLoader != null)
		{
            currentExtResourceLoader.IsCanceled = true;
			currentExtResourceLoader = null;
		}
		
		// The bundle check uses the ".png.unity3d" file name, while the resources load uses the
		// path without that suffix.
		if ( ExternalDataLoader.GetIsUseExtData(sFilePath))
		{
			//Idが入ってくるがお構いなしにロードする
			Debug.Log("131118_StartLoading/"+ sFilePath + " PlateY/" + this.gameObject.transform.localPosition.y + " No/" + this.PlateNo);
			
			currentExtResourceLoader = SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, sFilePath,
				delegate(Texture arg) {
				
				setupIcon(arg);
				
				state = State.Update;
				isTexLoaded = true;
				currentExtResourceLoader = null;
			},"RecipePlateComponent" + PlateNo);
		}else{
			texLoader.StartLoading(this, iconPath, delegate (Texture arg) {
				
				setupIcon(arg);
				
				state = State.Update;
				isTexLoaded = true;

			});
		}
		
		// The callbacks set Update when the texture arrives; until then onUpdate hides the icon.
		state = State.Loading;

		return true;
	}

	public void setIconVisible(bool b)
	{
		if(icon == null)
			return;
		
		icon.visible = b;
		icon.DirtyFlag = true;
	}
	
	/// <summary>
	/// Stores the flag only; it becomes visible through DispNewIcon.
	/// </summary>
	public void setNewIcon(bool b)
	{
		isNew = b;
	}
	
	public void DispNewIcon()
	{
		if(newIcon == null)
			return;
		
		newIcon.visible = isNew;
		newIcon.DirtyFlag = true;
		
		Debug.Log("\t\tisNew = " + isNew);
	}
	
	public void setupIcon(Texture tex)
	{
		Debug.Log("131118_Loaded/TexName = " + tex.name  + " PlateY/" + this.gameObject.transform.localPosition.y + " No/" + this.PlateNo);
		
		icon.ChangeTexture(tex);
		
		setIconVisible(true);
		
		setLoadingActive(false);

		// The texture is handed to the parent with the recipe id, also when it came from a bundle.
		this.transform.parent.GetComponent<RecipePlateParent>().addTexList(tex, itemId);
	}

	public void setLoadingActive(bool b)
	{
		if(loading == null)
			return;
		
		// Turns only the renderer on or off; the sprite's object stays active.
		loading.GetComponent<Renderer>().enabled = b;
	}
}
