/*
 * Drives one plate of the selection strip. On wake it finds the BG and Icon polygons, and SetIcon
 * loads the furniture thumbnail for an Id as an external asset bundle and puts it on Icon. A new
 * request cancels the previous external load, so only the latest thumbnail is applied. When no
 * external data exists for the path, nothing is loaded and the icon keeps its old texture.
 */
using UnityEngine;
using LocalExt;

public class HeyaSelectBoxPlateComponent : LocalMono {

	enum State
	{
		None,
		Loading,
		Update
	}

	/// <summary>
	/// Kept only so the next request can cancel it.
	/// </summary>
	ResourceLoader<UnityEngine.Texture> currentExtResourceLoader;

	SimplePolygon bg;
	SimplePolygon icon;
	
	public SimplePolygon Bg {
		get {
			return bg;
		}
	}
	public SimplePolygon Icon {
		get {
			return icon;
		}
	}

	public int Id { get; set; }

	ResourceLoader<Texture> texLoader;

	State state;
	
	protected override void onAwake()
	{
		base.onAwake();
		
		bg = this.GetComponentFromChildren<SimplePolygon>("BG");
		icon = this.GetComponentFromChildren<SimplePolygon>("Icon");
		texLoader = new ResourceLoader<Texture>();
		setVisible(true);
	}

	protected override void onStart()
	{
		base.onStart();
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();

		switch (state)
		{
			case State.Loading:
			break;
			case State.Update:
			break;
			default:
			break;
		}
	}

	/// <summary>
	/// Returns false and changes nothing if either polygon was not found.
	/// </summary>
	public bool setVisible(bool i_b)
	{
		if (bg == null) {
			return false;
		}
		
		if (icon == null) {
			return false;
		}
		
		bg.visible = i_b;
		icon.visible = i_b;
		
		return true;
	}
	
	public void SetIcon(string id)
	{
		startLoading(id);
		state = State.Loading;
	}

	void startLoading(string id)
	{
		// An Id of 0123 gives common/Kagu/thm/thm_0123, and the bundle path adds .png.unity3d.
		string path = "common/Kagu/thm/thm_" + id;
		
		string extPath = path + ".png.unity3d";
		
		if (ExternalDataLoader.GetIsUseExtData(extPath))
		{
			if( currentExtResourceLoader != null )
			{
				currentExtResourceLoader.IsCanceled = true;
			}
			
			currentExtResourceLoader = SystemScene.ExtAssetBundleMaster.LoadAssetBundle<UnityEngine.Texture>(
				SystemScene.ForCoroutineObj, extPath, 
				(arg) => { setup(arg); state = State.Update; }, string.Empty);			
		}
	}
	
	void setup(Texture tex)
	{
		icon.ChangeTexture(tex);
		icon.visible = true;
		icon.DirtyFlag = true;
	}
	
	public void DestroySafety()
	{
		texLoader.UnLoadAsset();
	}
}
