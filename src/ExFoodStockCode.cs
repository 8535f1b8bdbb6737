/*
 * Shows a row of four stock icons, Stock1 to Stock4, which share one material loaded at start.
 * SetIcon and setIcon choose each icon's atlas region through ImgUtil, offset for the level-4
 * variant. OshidashiIcon slides the row 24 units left, fades slot 0 out, then refills the slots
 * from mogu.ExFoodStock and snaps them back to itemPos.
 */
using UnityEngine;
using LocalExt;

public class ExFoodStockCode : LocalMono {

	SimplePolygon[] item;
	/// <summary>
	/// Resting x positions of the four slots, spaced 24 apart, which matches the slide distance in
	/// OshidashiIcon.
	/// </summary>
	float[] itemPos = {0,24,48,72};//調整

	SystemScene systemScene;
	IkuseiScene ikuseiScene;

	ResourceLoader<Material> texLoader = new ResourceLoader<Material>();


	protected override void onAwake (){
		base.onAwake();
		item = new SimplePolygon[4];
		int p = 0;
		string obName = string.Empty;
		for(int i = 0; i < 4; i++) {
			p = i+1;
			// "{0:0}" formats p as a whole number, giving Stock1 to Stock4.
			obName = string.Format("Stock{0:0}", p);
			item[i] = this.GetComponentFromChildren<SimplePolygon>(obName);
		}
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		// IkuseiSceneRoot(Clone) must already exist when this runs.
		ikuseiScene = GameObject.Find("IkuseiSceneRoot(Clone)").GetComponent<IkuseiScene>();
	}
	
	protected override void onStart (){
		base.onStart();

		string path = "common/Images/food/Materials/oyatuicon.png_mat.unity3d";

		// Both branches apply the loaded material to all four slots and then ask IkuseiScene to
		// set the stock icons.
		if(ExternalDataLoader.GetIsUseExtData(path)) {
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(
				SystemScene.ForCoroutineObj,
				path,
				arg => {
					for(int j = 0; j < 4; j++) {
						item[j].SetMaterial(arg);
						item[j].DirtyFlag = true;
						ikuseiScene.SetStockIcon();
					}
				},
				string.Empty
			);
		}
		else {
			texLoader.StartLoading(
				SystemScene.ForCoroutineObj,
				"common/Images/food/Materials/oyatuicon",
				arg => {
					for(int j = 0; j < 4; j++) {
						item[j].SetMaterial(arg);
						item[j].DirtyFlag = true;
						ikuseiScene.SetStockIcon();
					}
				}
			);
		}
	}
	
	protected override void onUpdate (){
		base.onUpdate();
	}
	
	public bool setVisible(int id,bool i_b) {
		
		if(item == null) {
			return false;
		}
		if(id < 0 || id >= item.Length) {
			return false;
		}
		
		Debug.Log("\t\tsetvisible -> "+i_b);
		
		item[id].visible = i_b;
		item[id].DirtyFlag = true;
		
		return true;
	}
	
	public void SetIcon(int i,string id,int level)
	{
		// Level 4 selects the variant region; every other level selects the normal one.
		if(level == 4) {
			setIcon(i, id, true);
		}
		else {
			setIcon(i, id, false);
		}
	}

	void setIcon(int i,string id,bool isKotei)
	{
		int left = 0;
		int top = 0;
		
		ImgUtil.GetExFoodIconLeftTop(id, out left, out top);
		
		if(isKotei) {
			// The variant icon sits 128 pixels below the normal one in the atlas.
			top += 128;
		}

		item[i].TextureSourceLeft = left;
		item[i].TextureSourceTop = top;
		
		setVisible(i, true);
		item[i].DirtyFlag = true;
	}

	public void OshidashiIcon(MonoBehaviour forCoroutine,SystemScene systemScene,Mogu mogu)
	{
		RecipeExFoodDataList recipeExFoodDataList = systemScene.RecipeExFoodDataListProp;


		for(int i = 0; i < 4; i++) {

			// Before the slide, slot i shows ExFoodStock[i-1], so after moving left it appears
			// where that entry will rest; slot 0 is not refilled and fades out.
			if(i >= 1) {
				ExFoodData exData = recipeExFoodDataList.getData(mogu.ExFoodStock[i-1]);
				setIcon(i, exData.Id,false);
			}

			// p copies i so each closure keeps its own slot index.
			int p = i;
			item[p].startMoveAnimationX(
				forCoroutine,
				new AnimationNumber(itemPos[p],itemPos[p]-24,AnimationNumber.FadingFrame),
			 	() => {
				if(p == 0) {
					
					item[p].StartAlphaFading(
						forCoroutine,
						 AnimationNumber.CreateFadingOutCount(), 
						 ()=> {
						// After the fade, alpha is restored; slots 0 to 2 are refilled from
						// ExFoodStock[0..2], slot 3 keeps its icon, and all four return to
						// itemPos.
						item[p].SetAlpha(0xff);
						item[p].DirtyFlag = true;
						print("setAlpha");

						for(int j = 0; j < 4; j++) {
							
							if(j < 3) {
								ExFoodData exData = recipeExFoodDataList.getData(mogu.ExFoodStock[j]);
								setIcon(j, exData.Id,false);
							}
							item[j].SetLocalPosition(new Vector2(itemPos[j],0));
						}
					});
				}
			});
		}
	}
}
