/*
 * Base class that routes redraws through one dirty flag: subclasses override onInit and onRedraw.
 * SetDirtyFlag requests a redraw, which runs once during play at the next update or late update.
 * In the editor, onInit and onRedraw run on every editor update regardless of the flag.
 */
using UnityEngine;

public class LocalMono2 : LocalMono
{
    #region ひとつだけdirtyフラグが確認される
    
    private bool _dirtyFlag=false;
    
    virtual protected bool dirtyFlag
    {
        get
        {
            return this._dirtyFlag;
        }
        set
        {
            if (this._dirtyFlag != value)
                this._dirtyFlag = value;
        }
    }
    
    public void SetDirtyFlag()
    {
        this.dirtyFlag = true;
    }
    
    virtual protected void onInit(){}
    
    virtual protected void onRedraw(){}
    #endregion

    protected override void onAwake()
    {
        base.onAwake();
        this.onInit();
    }

    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();
        if( dirtyFlag )
        {
            // The flag is cleared before onRedraw, so calling SetDirtyFlag inside onRedraw
            // schedules exactly one more pass.
            dirtyFlag = false;
            onRedraw();
        }
    }

    protected override void onLateUpdatePlaying()
    {
        base.onLateUpdatePlaying();
        if( dirtyFlag )
        {
            dirtyFlag = false;
            onRedraw();
        }
    }

    protected override void onEditorUpdate()
    {
        base.onEditorUpdate();
        this.onInit();
        onRedraw();
    }
}
