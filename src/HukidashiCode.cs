/*
 * Shows a speech-bubble popup. Depending on HukidashiType, it shows a parameter icon on the
 * HukidashiZokusei background or a key icon on the HukidashiKey background. It destroys its own
 * GameObject once five whole seconds have passed since onAwake. Each icon is picked by moving the
 * texture source window across a sprite sheet.
 */
using UnityEngine;
using LocalExt;

public class HukidashiCode : LocalMono
{

	SimplePolygon bgZokusei;

	SimplePolygon bgKey;
	
	SimplePolygon paramIcon;
	SimplePolygon keyIcon;
	
	/// <summary>
	/// The number of key icons in one sheet row, used to split an index into a row and a column.
	/// </summary>
	readonly int keyIconLineNum = 5;

	System.DateTime startTime;

	public enum HukidashiType
	{
		None,
		Ohukuro,
		Hosonaga,
		Stamina,
		Sweet,
		Spicy,
		Rich,
		Tougarashi,
		Tamago,
		Ninniku,
		Cheese,
		Shinamon,
		Kuri,
		Ichigo,
		Okura,
		Unagi,
		Nameko,
		Toryuhu,
		Kyabia,
	}
	
	protected override void onAwake()
	{
		base.onAwake();
		
		bgZokusei = this.GetComponentFromChildren<SimplePolygon>("HukidashiZokusei");
		bgKey = this.GetComponentFromChildren<SimplePolygon>("HukidashiKey");

		paramIcon = this.GetComponentFromChildren<SimplePolygon>("ParamIcon");
		keyIcon = this.GetComponentFromChildren<SimplePolygon>("KeyIcon");

		startTime = System.DateTime.UtcNow;
	}

	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
	{
		base.onUpdate();

		System.DateTime nowTime = System.DateTime.UtcNow;

		System.TimeSpan ts = nowTime - startTime;

		// The seconds are truncated, so 4 < sec first holds when 5.0 seconds have elapsed. The
		// destroy call then repeats every later frame until the object is gone.
		int sec = (int)ts.TotalSeconds;

		if (4 < sec) {
			LocalMono.destroySafety(this.gameObject);
		}
	}
	
	/// <summary>
	/// Ohukuro to Rich use paramIcon at row 224 with 32-pixel columns: Ohukuro is column 0 and Rich
	/// lands at 32 * 5 = 160. Later types use keyIcon with 24-pixel cells, five to a row. For
	/// Kyabia, i = 11, giving top 24 * 2 = 48 and left 24 * 1 = 24.
	/// </summary>
	public void setIcon(HukidashiType type)
	{
		// The None case leaves bgKey's visibility as it was.
		if (type == HukidashiType.None) {
			bgZokusei.visible = false;
			paramIcon.visible = false;
			keyIcon.visible = false;

			bgZokusei.DirtyFlag = true;
			paramIcon.DirtyFlag = true;
			keyIcon.DirtyFlag = true;
		}
		else if (HukidashiType.Ohukuro <= type && type <= HukidashiType.Rich) {
			paramIcon.visible = true;
			keyIcon.visible = false;
			
			bgZokusei.visible = true;
			bgKey.visible = false;
			
			paramIcon.TextureSourceTop = 224;
			paramIcon.TextureSourceLeft = 32 * ((int)type - (int)HukidashiType.Ohukuro);
			
			paramIcon.DirtyFlag = true;
			keyIcon.DirtyFlag = true;
			
			bgZokusei.DirtyFlag = true;
			bgKey.DirtyFlag = true;
		}
		else
		{
			int i = (int)type - (int)HukidashiType.Tougarashi;

			keyIcon.visible = true;
			paramIcon.visible = false;
			
			bgZokusei.visible = false;
			bgKey.visible = true;
			
			keyIcon.TextureSourceTop = 24 * (i / keyIconLineNum);
			keyIcon.TextureSourceLeft = 24 * (i % keyIconLineNum);
			
			keyIcon.DirtyFlag = true;
			paramIcon.DirtyFlag = true;
			
			bgZokusei.DirtyFlag = true;
			bgKey.DirtyFlag = true;
		}
	}
	
	/// <summary>
	/// Both backgrounds share the one material.
	/// </summary>
	public void SetBgMaterial(Material mat)
	{
		bgZokusei.SetMaterial(mat);
		bgKey.SetMaterial(mat);
	}
}
