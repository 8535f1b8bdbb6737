/*
 * A push button that swaps its texture source rectangle while pressed and calls
 * ButtonSubmitCallback on release. Mouse callbacks move it between Default and Pushed.
 * onLateUpdate clears currentMouseFlag each frame, and onUpdate treats a frame with no down or
 * hold callback as the pointer leaving, so it releases the button without submitting. The back key
 * can drive the same press and submit through OnEscapeKeyProc, which holds the LockedByKeyInput
 * state meanwhile so mouse input is ignored.
 */
using UnityEngine;

public class ZukanSwitchButtonComponent : LocalMono
{
    // Callback(s)
    public System.Action ButtonSubmitCallback = () => {};
    
    private enum ButtonState
    {
        None,
        Default,
        Pushed,
        LockedByKeyInput
    };

    private bool mouseFlag = false;
    private bool currentMouseFlag = false;
    private bool initialMouseFlag = false;
    private ButtonState state = ButtonState.Default;
    
    public Vector2 TextureOffsetForMouseDown;
    public string CallbackHookString;
    private SimplePolygon2 sp2;
    
    private int initLeft, initTop;
    private int modifiedLeft, modifiedTop;

    
    /// <summary>
    /// The owner must call this for the back key to act; on key up the submit callback runs before
    /// the normal texture is restored.
    /// </summary>
    public void OnEscapeKeyProc()
    {
        LocalMono.onBackKeyDown(()=>{
            // emulate pressing button
            state = ButtonState.LockedByKeyInput;
            SystemScene.aamc.PlayButtonClick();
            sp2.TextureSourceLeft = modifiedLeft;
            sp2.TextureSourceTop = modifiedTop;
            sp2.DirtyFlag = true;
        });
        LocalMono.onBackKeyUp(()=>{
            // emulate releasing button
            ButtonSubmitCallback();
            sp2.TextureSourceLeft = initLeft;
            sp2.TextureSourceTop = initTop;
            sp2.DirtyFlag = true;
            state = ButtonState.Default;
        });
    }

    private void pushButton()
    {
        // block
        if(state == ButtonState.LockedByKeyInput) return;
        // avoid repeated push
        if(state == ButtonState.Pushed) return;
        // The click sound plays only on the change into Pushed, because repeated hold callbacks
        // return above.
        SystemScene.aamc.PlayButtonClick();
        state = ButtonState.Pushed;
        sp2.TextureSourceLeft = modifiedLeft;
        sp2.TextureSourceTop = modifiedTop;
        sp2.DirtyFlag = true;
    }
    
    private void releaseButton()
    {
        // block
        if(state == ButtonState.LockedByKeyInput) return;
        // avoid repeated release
        if(state == ButtonState.Default) return;
        state = ButtonState.Default;
        sp2.TextureSourceLeft = initLeft;
        sp2.TextureSourceTop = initTop;
        sp2.DirtyFlag = true;
    }
    
    
    protected override void onAwake()
    {
        mouseFlag = false;
        state = ButtonState.Default;
        
        // sp2 is used by every state change, so it is fetched first.
        sp2 = GetComponent<SimplePolygon2>();
        
        base.onAwake(); 
        AddOnMouseDownCallback(CallbackHookString, (string arg1, UserInput.KeyState arg2) => {
            if(state == ButtonState.LockedByKeyInput) return true;
            pushButton();
            mouseFlag = true;
            currentMouseFlag = true;
            // initialMouseFlag records that the press began on this button; the up callback
            // submits only when it is set.
            initialMouseFlag = true;
            return true;
        });
        AddOnMouseButtonCallback(CallbackHookString, (string arg1, UserInput.KeyState arg2) => {
            if(state == ButtonState.LockedByKeyInput) return true;
            pushButton();
            mouseFlag = true;
            currentMouseFlag = true;
            return true;
        });
        AddOnMouseUpCallback(CallbackHookString, (string arg1, UserInput.KeyState arg2) => {
            if(state == ButtonState.LockedByKeyInput) return true;
            releaseButton();
            
            // mouse button released.
            if(initialMouseFlag) ButtonSubmitCallback(); // fake "up" event
            
            initialMouseFlag = false;
            mouseFlag = false;
            return true;
        });
    }
    
    protected override void onStart()
    {
        base.onStart();
        
        // store initial state
        initLeft = sp2.TextureSourceLeft;
        initTop = sp2.TextureSourceTop;
        
        // A source at (0, 0) with TextureOffsetForMouseDown (64, 0) shows (64, 0) while pressed;
        // fractional offsets are truncated.
        modifiedLeft = initLeft + (int)TextureOffsetForMouseDown.x;
        modifiedTop = initTop + (int)TextureOffsetForMouseDown.y;
    }
    
    protected override void onUpdate()
    {
        base.onUpdate();
        if(state == ButtonState.LockedByKeyInput) return;
        
        // mouseFlag without currentMouseFlag means no down or hold callback arrived since the last
        // late update. The press is cancelled and initialMouseFlag is cleared, so a later up does
        // not submit.
        if(mouseFlag && !currentMouseFlag)
        {
            // released
            releaseButton();
            mouseFlag = false;
            initialMouseFlag = false;            
        }
    }
    
    protected override void onLateUpdate()
    {
        base.onLateUpdate();
        if(state == ButtonState.LockedByKeyInput) return;
        
        // DON't use "AddOnMouseButtonCallback", this wrongly set flag as true.
        currentMouseFlag = false;
    }
}
