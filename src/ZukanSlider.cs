/*
 * Holds scrolling logic for a list of fixed-height cells that is not tied to a component. Setup
 * hooks the mouse callbacks on a LocalMono under a process id. The owner calls Init, sets the cell
 * height and SetMaxOffset, then calls OnUpdate every frame. OnUpdate moves ListSliderOffset by the
 * drag or by the decaying fling speed, clamps it to [0, max] and reports changes of the top row. A
 * short press and release reports the index of the tapped cell.
 */
using UnityEngine;

public class ZukanSlider
{
    public bool IsSliderMovable()
    {
        return sliderMaxOffset > 0f;
    }

    public void SetMaxOffset(float maxOffset)
    {
        // A negative maximum is clamped to 0, which makes IsSliderMovable false and pins the
        // offset at 0.
        if (maxOffset < 0)
        {
            sliderMaxOffset = 0f;
            return;
        }

        sliderMaxOffset = maxOffset;
    }

    public void Init()
    {
        dc.Reset();
        downPoint = Vector2.zero;
        speed = 0f;
        // -1 makes the next OnUpdate report the top index even when it is 0.
        currentTopIndex = -1;
        mouseState = false;
    }

    #region // Callback(s) //
    public System.Action<int> OnChangeTopIndexCallback = (int idx) => {};
    public System.Action<int> OnCellClickedCallback = (int idx) => {};
    #endregion



    #region // For initialization //
    public void Setup(LocalMono handler, string mouseProcessId)
    {
        handler.AddOnMouseDownCallback(mouseProcessId, (string arg1, UserInput.KeyState arg2) =>
        {
            onMouseDown();
            return true;
        });
        handler.AddOnMouseButtonCallback(mouseProcessId, (string arg1, UserInput.KeyState arg2) =>
        {
            onMouse();
            return true;
        });
        handler.AddOnMouseUpCallback(mouseProcessId, (string arg1, UserInput.KeyState arg2) =>
        {
            onMouseUp();
            return true;
        });
    }
    #endregion



    #region // For updating //
    public void OnUpdate()
    {
        // scrolling
        if (mouseState)
        {
            ListSliderOffset += speed;
        }
        else
        {
            speed *= 0.875f;
            ListSliderOffset += speed;
        }

        if (Mathf.Abs(speed) < 1f)
        {
            speed = 0;
        }

        // special cases
        if (ListSliderOffset < 0)
        {
            ListSliderOffset = 0;
        }
        else if (ListSliderOffset > sliderMaxOffset)
        {
            ListSliderOffset = sliderMaxOffset;
        }
        // With cell height 44, offset 100 gives top index 2; the callback fires only when this
        // value changes.
        int curTopIdx = (int)(ListSliderOffset / ListSliderCellHeightUnit);
        if (curTopIdx != currentTopIndex)
        {
            currentTopIndex = curTopIdx;
            OnChangeTopIndexCallback(currentTopIndex);
        }

        mouseState = false;
    }
    #endregion



    #region // mouse callbacks //
    private void onMouseDown()
    {
        dc.Reset();
        dc.InitializeYPosition();
        downPoint = new Vector2(UserInput.MousePositionRay.origin.x, UserInput.MousePositionRay.origin.y);
        speed = 0f;
    }

    private void onMouse()
    {
        dc.SaveMouseYPosition();
        speed = dc.Latest;
        mouseState = true;
    }

    private void onMouseUp()
    {
        dc.SaveMouseYPosition();
        speed = dc.MaxAbsValue;
        dc.Reset();
        mouseState = false;

        Vector2 up = new Vector2(UserInput.MousePositionRay.origin.x, UserInput.MousePositionRay.origin.y);
        if (Vector2.Distance(downPoint, up) < 5)
        {
            // A tap moves less than 5 units. With ListSliderOffset 0, up.y 100 and cell height 44,
            // offset is 86 and index is 1. The index is passed on without a range check, so it can
            // exceed the data count.
            float offset = ListSliderOffset - up.y + 186f;
            int index = (int)(offset / ListSliderCellHeightUnit);

            OnCellClickedCallback(index);
        }
    }
    #endregion
    
    
    // External Data
    public float ListSliderOffset;
    public float ListSliderCellHeightUnit;

    // Inner variables
    private DelayMouseCounter dc = new DelayMouseCounter(6,3);
    private float speed;
    private bool mouseState;
    private int currentTopIndex;
    private Vector2 downPoint;
    
    private float sliderMaxOffset;
}
