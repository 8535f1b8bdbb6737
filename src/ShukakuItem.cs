/*
 * Drives one item row made of an icon, a name and a teku text; each part is set on its own, and
 * all three fade together.
 */
using UnityEngine;
using LocalExt;

/**
 * アイテム.簡易版.
 */
public class ShukakuItem : LocalMono
{
	SimplePolygon icon;
	TextMesh itemName;
	TextMesh teku;

	
	//------------------------------------------------------------------------
	//初期化
	//------------------------------------------------------------------------
	protected override void onAwake()
	{
		base.onAwake();
		
		icon = this.GetComponentFromChildren<SimplePolygon>("Icon");
		itemName = this.GetComponentFromChildren<TextMesh>("Name");
		teku = this.GetComponentFromChildren<TextMesh>("Teku");
		// The icon stays hidden from awake until setIcon gives it a texture area and a material.
		icon.visible = false;
        icon.DirtyFlag = true;
	}
	
	protected override void onStart() {
		base.onStart();
	}
	
	protected override void onUpdate() {
		base.onUpdate();
	}
	
	public void setName(string str)
	{
		itemName.text = str;
	}
	
	public void setTeku(int i)
	{
		// e.g. 12 becomes "12T".
		string tekuStr = string.Format("{0}T",i);
		teku.text = tekuStr;
	}
	
	/**
	 * アイコンを切り替える
	 */
	public bool setIcon(string id , Material mat)
	{
		int left = 0;
		int top = 0;
		// The texture corner is looked up from the id through ImgUtil; after applying it the
		// method shows the icon and returns true in every case.
		ImgUtil.GetStuffIconLeftTop(id ,out left,out top);
		icon.TextureSourceTop  = top;
		icon.TextureSourceLeft = left;
		icon.SetMaterial(mat);
		icon.visible = true;
        icon.DirtyFlag = true;
		return true;
	}
	
	public void FadeIn()
	{
		// Each of the three parts gets its own count object from AnimationNumber rather than one
		// shared instance.
		icon.StartAlphaFading(this , AnimationNumber.CreateFadingInCount());
		itemName.StartAlphaFading(this , AnimationNumber.CreateFadingInCount());
		teku.StartAlphaFading(this , AnimationNumber.CreateFadingInCount());
	}
	
	public void FadeOut()
	{
		icon.StartAlphaFading(this , AnimationNumber.CreateFadingOutCount());
		itemName.StartAlphaFading(this , AnimationNumber.CreateFadingOutCount());
		teku.StartAlphaFading(this , AnimationNumber.CreateFadingOutCount());
	}
}
