/*
 * Controls a destination marker made of ribbon, text and collision polygons found by child name.
 * Every setter picks a region of a shared texture by setting texture source coordinates or
 * positions, then sets DirtyFlag so the polygon takes the change.
 */
using UnityEngine;
using LocalExt;

public class MokutekichiComponent : LocalMono {
    SimplePolygon ribbon;
    SimplePolygon text;
    SimplePolygon collisionRect;

    public SimplePolygon CollisionRect
    {
        get
        {
            return collisionRect;
        }
    }
    public SimplePolygon Ribbon
    {
        get
        {
            return ribbon;
        }
    }
    protected override void onAwake() {
        base.onAwake();
        ribbon = this.GetComponentFromChildren<SimplePolygon>( "Ribbon" );
        text = this.GetComponentFromChildren<SimplePolygon>( "Text" );
        collisionRect = this.GetComponentFromChildren<SimplePolygon>("Collision");
        setVisible(true);
    }
    protected override void onStart() {
        base.onStart();
    }
    protected override void onUpdate() {
        base.onUpdate();
    }
    /// <summary>
    /// Returns false and changes nothing if either the ribbon or the text is missing, and returns
    /// true otherwise.
    /// </summary>
    public bool setVisible( bool i_b ) {
        if( ribbon == null ){
            return (false);
        }
        if( text == null ){
            return (false);
        }
        ribbon.visible = i_b;
        text.visible = i_b;
        ribbon.DirtyFlag = true;
        text.DirtyFlag = true;
        return (true);
    }
    /// <summary>
    /// true selects the ribbon row at top 200, false the row at top 144.
    /// </summary>
    public void SetRibbonYama(bool b)
    {
        if (b)
        {
            ribbon.TextureSourceTop = 200;
        }
        else
        {
            ribbon.TextureSourceTop = 144;
        }
        ribbon.DirtyFlag = true;
    }
    /// <summary>
    /// Only x and y are replaced and z is kept. The ribbon and the text are moved to the same
    /// point.
    /// </summary>
    public void SetRibbonPos(float x , float y)
    {
        Vector3 p = ribbon.transform.position;
        p.x = x;
        p.y = y;
        ribbon.transform.position = p;
        ribbon.DirtyFlag = true;

        p = text.transform.position;
        p.x = x;
        p.y = y;
        text.transform.position = p;
        text.DirtyFlag = true;
    }
    /// <summary>
    /// Active uses the column at left 0 and inactive the column at left 128. The collision
    /// polygon's IsMeshCollider flag follows b.
    /// </summary>
    public void setMokutekichiActive(bool b)
    {
        if (b)
        {
            ribbon.TextureSourceLeft = 0;
        }
        else
        {
            ribbon.TextureSourceLeft = 128;
        }
        ribbon.DirtyFlag = true;

        collisionRect.IsMeshCollider = b;
        collisionRect.DirtyFlag = true;
    }

    public void SetMokutekichiText(int MokutekichiId)
    {
        // Ids fill columns of four 80x32 cells. For example, id 5 gives left 80 and top 32, and id
        // 3 gives left 0 and top 96.
        text.TextureSourceLeft = 80 * (MokutekichiId / 4);
        text.TextureSourceTop = 32 * (MokutekichiId % 4);
        text.TextureSourceWidth = 80;
        text.TextureSourceHeight = 32;
        text.DirtyFlag = true;
    }

    public void SetMaterial(Material mat)
    {
        text.SetMaterial(mat);
        ribbon.SetMaterial(mat);
    }

    /// <summary>
    /// A null texture is ignored. Only the text polygon gets the new texture.
    /// </summary>
    public void ChangeTexture(Texture tex)
    {
        if (tex == null)
        {
            return;
        }
        text.ChangeTexture(tex);
    }
}
