/*
 * Turns LocalMono mouse callbacks into three button actions, each named by the same hook string. A
 * press plays the click sound and fires OnMouseDown. A release fires OnMouseUp only if the press
 * began here. OnMousePushingLeave fires when a held press stops being reported for a frame.
 */
using UnityEngine;

/// <summary>
/// 図鑑メインメニューのボタンのモニター
/// </summary>
public class ZukanButtonComponent : LocalMono
{
    protected override void onAwake()
    {
        this.mouseFlag = false;

        base.onAwake();

        this.AddOnMouseDownCallback(
            this.CallbackHookString,
            (arg1,arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                this.OnMouseDown();
                // initialMouseFlag marks that the press began on this button. Release and leave
                // both clear it.
                this.mouseFlag = true;
                this.currentMouseFlag = true;
                this.initialMouseFlag = true;
                return true;
            }
        );

        this.AddOnMouseButtonCallback(
            this.CallbackHookString,
            (arg1,arg2) =>
            {
                this.mouseFlag = true;
                this.currentMouseFlag = true;
                return true;
            });

        this.AddOnMouseUpCallback(
            this.CallbackHookString,
            (arg1,arg2) =>
            {
                if (this.initialMouseFlag)
                {
                    this.OnMouseUp();
                }
                this.initialMouseFlag =false;
                this.mouseFlag = false;
                return true;
            }
        );
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        // The held-button callback sets currentMouseFlag during the frame, and onLateUpdate clears
        // it. A frame that has mouseFlag set but no such report therefore means the pointer left
        // while still pressed.
        if (this.mouseFlag && !this.currentMouseFlag)
        {
            this.OnMousePushingLeave();
            this.initialMouseFlag = false;
            this.mouseFlag = false;
        }
    }

    protected override void onLateUpdate()
    {
        base.onLateUpdate();
        this.currentMouseFlag = false;
    }

    public string CallbackHookString;
    /// <summary>
    /// These default to empty actions, so the callbacks can invoke them before anything is
    /// assigned.
    /// </summary>
    public System.Action OnMouseDown = () => { };
    public System.Action OnMouseUp = () => { };
    public System.Action OnMousePushingLeave = () => { };
    private bool mouseFlag;
    private bool currentMouseFlag;
    private bool initialMouseFlag;
}
