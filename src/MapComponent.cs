/*
 * Looks up the child "MapField" polygon on awake and shows it; setVisible toggles it and returns
 * false when the child was not found.
 */
using LocalExt;
using UnityEngine;


public class MapComponent : LocalMono
{
	SlideSimplePolygon m_mapField;

	
	protected override void onAwake()
	{
		base.onAwake();
		m_mapField = this.GetComponentFromChildren<SlideSimplePolygon>("MapField");

		setVisible (true);
	}
	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
	{
		base.onUpdate();
	}
	public bool setVisible( bool i_b )
	{
		if (m_mapField == null) {
			return false;
		}
		
		m_mapField.visible = i_b;

		return true;
	}
}
