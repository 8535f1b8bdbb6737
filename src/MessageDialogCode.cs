/*
 * Runs a one-button message dialog. On wake it finds its window, button and text children,
 * registers mouse callbacks on the button under the key "MessageDialog", and fades all three in.
 * On start it hides window and button, loads a language-specific window material and shows them
 * again once it has loaded. Releasing the button fades everything out, destroys the object when
 * the button's fade ends, and calls OnClose.
 */
using UnityEngine;
using System;
using LocalExt;

public class MessageDialogCode : LocalMono
{
    private ResourceLoader<Material> mesWinMatLoader;

    private SimplePolygon bg;
    private SimplePolygon button;
    private TextMesh text;

    /// <summary>
    /// Starts as an empty action so OnBackButtonUp can invoke it without a null check; callers can
    /// replace it to react to closing.
    /// </summary>
    public Action OnClose = () => { };


    private static Action kr;


    protected override void onAwake()
    {
        base.onAwake();

        this.bg = this.GetComponentFromChildren<SimplePolygon>("DialogWindow");
        this.button = this.GetComponentFromChildren<SimplePolygon>("DialogWindowButton");
        this.text = this.GetComponentFromChildren<TextMesh>("DialogText");
        // Each callback returns true. All three are registered under the same name that
        // MouseProcessForDialog later passes to MouseProcess.
        this.button.AddOnMouseDownCallback("MessageDialog", (sub, key) => 
        {
            this.OnBackButtonDown();
            return true;
        });
        this.button.AddOnMouseButtonCallback("MessageDialog", (sub, key) =>
        {
            this.OnBackButtonButton();
            return true;
        });
        this.button.AddOnMouseUpCallback("MessageDialog", (sub, key) =>
        {
            this.OnBackButtonUp();
            return true;
        });

        this.bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        this.button.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        this.text.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
    }

    protected override void onStart()
    {
        base.onStart();

        this.localize();
    }

    public void SetDialogMessage(string message)
    {
        this.text.text = message;
    }

    public void MouseProcessForDialog()
    {
        // (0 / 256) is integer division, so this is 0: the button's normal frame at the texture
        // top, undoing the pressed frame set in OnBackButtonButton.
        this.button.TextureSourceTop = (0 / 256) * 256;
        this.button.DirtyFlag = true;

        this.MouseProcess("MessageDialog");
    }
    /// <summary>
    /// Leaves the text untouched, and returns without changes when either polygon is missing.
    /// </summary>
    private void setVisible(bool bo)
    {
        if (this.bg == null)
        {
            return;
        }
        if (this.button == null)
        {
            return;
        }


        this.bg.visible = bo;
        this.button.visible = bo;
    }


    private void localize()
    {
        this.mesWinMatLoader = new ResourceLoader<Material>();
        string path = string.Empty;

        this.setVisible(false);

        if (LanguageChecker.IsJapanese)
        {
            path = "ja/Images/mes_win/Materials/mes_win_01ja";
        }
        else
        {
            path = "en/Images/mes_win/Materials/mes_win_01en";

        }

        // The callback reads the material from the loader's Resource rather than from its
        // argument. Window and button stay hidden until the material arrives.
        this.mesWinMatLoader.StartLoading(this, path, (matWin) =>
            {
                var res = this.mesWinMatLoader.Resource;
                this.bg.SetMaterial(res);
                this.button.SetMaterial(res);


                this.setVisible(true);
            });
    }

    public void OnBackButtonUp()
    {
        this.text.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        this.bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        // Only the button's fade gets a completion action, so destruction waits for that fade.
        // OnClose runs at once, before any fade finishes.
        this.button.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
            {
                this.DestroyThisOnLastUpdate();
            });

        this.OnClose();
    }

    public void OnBackButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
         
    }

    public void OnBackButtonButton()
    {
        // Moves the button texture down 56 pixels to the pressed frame while the button is held.
        this.button.TextureSourceTop = 56;
        this.button.DirtyFlag = true;

    }
}
