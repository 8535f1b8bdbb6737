/*
 * Renders one cell of a food list, in play mode and in the editor. Awake finds the child parts by
 * name, and redraw sets the shortened name text, the background texture region and the new-icon
 * visibility, then starts a thumbnail load. The thumbnail comes from an external asset bundle when
 * ExternalDataLoader reports one, and otherwise from a ResourceLoader. A loading animation shows
 * until the texture arrives. SetFoodThumbnail and SetEmpty are the ways to repoint or blank the
 * cell.
 */
using UnityEngine;
using System;
using LocalExt;

[ExecuteInEditMode]
public class ZukanListCellComponent : LocalMono
{
	public enum ZeukanListCellBGColor
	{
		None = 0,
		DarkColor,
		LightColor,
		BGColor,
	}
	
	public enum ZukanListCellRyoukiKind
	{
		None = 0,
		Normal,
		Recipe	= 2,
		Season1,
		Season2,
		Season3,
		Season4
	}
	
	public ZeukanListCellBGColor BGColor;
	
	private SimplePolygon2 bg;
	private SimplePolygon2 icon;
	private SimplePolygon2 newIcon;
	private TextMesh foodName;
	private ResourceLoader<Texture> texloader;
	private SsSprite loading;
	
	public string FoodId;
	public string FoodName;
	public bool IsNew;
	
	/// <summary>
	/// Appended to the asset bundle load key, so each cell's request is told apart by this number.
	/// </summary>
	public int PlateNo = -1;
	
	protected override void onAwake()
	{
		base.onAwake();
		init();
	}
	
	protected override void onStart()
	{
		base.onStart();
		
		redraw();
	}

	private void init()
	{
		texloader = new ResourceLoader<Texture>();

		bg = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListCellBG");
		
		icon = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListIcon");
		
		foodName = this.GetComponentFromChildren<TextMesh>("ZukanRyouriListName");
		
		loading = this.GetComponentFromChildren<SsSprite>("ZukanRyouriListLoadingAnimation");
		
		newIcon = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListNewIcon");
	}
	
	public void RefreshNewFlag()
	{
		newIcon.visible = IsNew;
		newIcon.DirtyFlag = true;
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
	}

	public void SetFoodThumbnail(string id)
	{
		var argId = id;
		// The id must be non-null. Passing the current id returns without reloading.
		if (argId.Equals(FoodId))
		{
			/* 同じ料理のロード可能性を排除 */
			return;
		}
		FoodId = argId;
		
		redraw();
	}

	private void redraw()
	{
		foodName.text = FoodName.Shouryaku(9, 17);
		// None leaves the background texture region unchanged.
		switch (BGColor)
		{
			case ZeukanListCellBGColor.DarkColor:
				bg.TextureSourceTop = 440;
				bg.TextureSourceLeft = 8;
				break;
			case ZeukanListCellBGColor.LightColor:
				bg.TextureSourceTop = 440;
				bg.TextureSourceLeft = 24;
				break;
			case ZeukanListCellBGColor.BGColor:
				bg.TextureSourceTop = 440;
				bg.TextureSourceLeft = 40;
				break;
		}
		bg.DirtyFlag = true;

		RefreshNewFlag();

		if (texloader == null)
		{
			return;
		}
		// While a load is running no new one starts, so a FoodId set during that time loads only
		// on a later redraw.
		if (texloader.IsLoading)
		{
			return;
		}
		if (!string.IsNullOrEmpty(FoodId))
		{
			/*”Now Loading・・” を表示開始*/
			loading.SetEnable();

			// For FoodId "x" this gives "common/Food/thm/thm_x", and the bundle path becomes
			// "common/Food/thm/thm_x.png.unity3d".
			string str = "common/Food/thm/thm_" + FoodId;

			/*料理ファイル名のパス生成*/
			string path = str + ".png.unity3d";

			/*外部DLファイルが有るか？*/
			if(ExternalDataLoader.GetIsUseExtData(path) == true)
			{

				/*外部DLファイルを使用する*/

				SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
					SystemScene.ForCoroutineObj, 
					path, 
					(arg) =>
					{
						// The callbacks may fire later, so each part is null-checked before use.
						if (icon != null)
						{
							icon.ChangeTexture(arg);
							icon.visible = true;
							icon.DirtyFlag = true;
						}
						if (loading != null)
						{
							loading.SetDisable();
						}
					},"ZukanListCellComponent" + PlateNo);
			}
			else
			{
				texloader.StartLoading(
					this,
					str,
					true,
					arg =>
					{
						if (icon != null)
						{
							// Takes the texture from texloader.Resource instead of the callback
							// argument.
							icon.ChangeTexture(texloader.Resource);
							icon.visible = true;
							icon.DirtyFlag = true;
						}
						if (loading != null)
						{
							loading.SetDisable();
						}
					},
					() =>
					{
						// On failure the icon texture is cleared.
						if (icon != null)
						{
							icon.ChangeTexture(null);
							icon.DirtyFlag = true;
						}
				});
			}
		}
	}

	/// <summary>
	/// Blanks the cell's name, id, icon and new flag and shows the BGColor background region. The
	/// current texture is unloaded and a fresh loader replaces the old one, so a later redraw can
	/// load again.
	/// </summary>
	public void SetEmpty()
	{
		BGColor = ZukanListCellComponent.ZeukanListCellBGColor.BGColor;
		bg.DirtyFlag = true;
		bg.TextureSourceTop = 440;
		bg.TextureSourceLeft = 40;
		FoodId = string.Empty;
		FoodName = string.Empty;
		foodName.text = FoodName;
						loading.SetDisable();
						icon.ChangeTexture(null);
						icon.DirtyFlag = true;
		IsNew = false;

		texloader.UnLoadAsset();
		texloader = new ResourceLoader<Texture>();
	}

	protected override void onEditorUpdate()
	{
		base.onEditorUpdate();
		
		// Because of ExecuteInEditMode, this looks up the children again and redraws on each
		// editor update, so edited fields show at once.
		init();
		
		if (texloader == null)
		{
			texloader = new ResourceLoader<Texture>();
		}
		
		redraw();
	}
}
