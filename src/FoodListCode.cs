/*
 * Builds a vertical scrolling list from a small pool of FoodCell prefab instances that is recycled
 * as the user drags. onAwake creates just enough cells to fill ListHeight plus one spare, parents
 * them under a group object and fills them from the dummy string table. Mouse callbacks move the
 * group by the pointer's vertical movement. adjustCell then clamps the scroll and wraps cells that
 * leave the visible band to the other end, refilling their text for the new row.
 */
using UnityEngine;
using System.Collections;

public class FoodListCode : LocalMono
{
    /// <summary>
    /// CellHeight and ListHeight are world units set in the inspector; a CellHeight below 1 makes
    /// the integer modulus in onAwake divide by zero.
    /// </summary>
    public float CellHeight;
    public float ListHeight;

    private GameObject goEmpty;
    private ArrayList listObjects;
    private int cells;
    private float origY;
    private float prevY;

    private string[] dummy = new string[] {
        "01:夢幻コロッケ",
        "02:エリクサー",
        "03:レイピア",
        "04:蜂蜜",
        "05:毒消し",
        "06:ごはん",
        "07:味噌汁",
        "08:焼き芋",
        "09:のど飴",
        "10:ゴブリン"
    };

    protected override void onAwake()
    {
        base.onAwake();

        listObjects = new ArrayList();

        GameObject prefab = (Resources.Load("common/Prefabs/FoodCell") as GameObject);
        goEmpty = new GameObject("FoodListGroup");
        goEmpty.transform.position = this.transform.position;
        goEmpty.transform.parent = this.transform;

        // Example: ListHeight 500 and CellHeight 120 give 4 cells. The remainder of 20 adds a
        // fifth for the partial row, and the spare for wrapping makes 6.
        this.cells = (int)(this.ListHeight / this.CellHeight);
        int gokei = ((int)this.ListHeight) % ((int)this.CellHeight);
        if (gokei != 0)
        {
            this.cells++;
        }
        cells++;//insert and delete idx list

        // Cell i sits at max - CellHeight*(i-1), so cell 1 is the top visible row. Cell 0 sits one
        // row above it and gets no text, because onRequireData ignores index -1.
        float max = (this.ListHeight - this.CellHeight)/2;
        for (int i = 0; i < cells; i++)
        {
            var tmpGo = Instantiate(prefab); 
            GameObject go = (tmpGo as GameObject);
            FoodCellCode cell = go.GetComponent<FoodCellCode>();
            onRequireData(i - 1, cell);

            go.transform.position = goEmpty.transform.position;

            go.transform.parent = goEmpty.transform;

            go.transform.Translate(0, max - this.CellHeight * (i - 1), 0);

            this.listObjects.Add(go);
        }

        this.origY = 0;
        this.prevY = 0;
    }

    /// <summary>
    /// Row indexes outside the dummy table leave the cell's text as it was, which covers the spare
    /// cell above the top and rows past the end.
    /// </summary>
    private void onRequireData(int idx, FoodCellCode fcc)
    {
        if (idx < 0)
        {
            return;
        }

        if (idx >= this.dummy.Length)
        {
            return;
        }

        fcc.CellText = dummy[idx];
    }
    private void adjustCell()
    {
        // The group's local y is the scroll offset: 0 at the top, growing as the list is dragged
        // upward.
        var shiftPos = this.goEmpty.transform.localPosition;

        float shiftY = shiftPos.y;

        //top
        if (shiftY < 0)
        {
            // A negative offset means dragging past the first row, so the group is moved back to
            // offset 0.
            this.goEmpty.transform.Translate( 0, -shiftY, 0);

            return;
        }

        //bottom
        float bottomV = this.CellHeight * this.dummy.Length - this.ListHeight;
        // bottomV is the furthest scroll, the full list height minus the visible height. When all
        // rows fit, it is not positive and no bottom clamp applies.
        if(bottomV > 0)
        {
            if (shiftY > bottomV)
            {
                this.goEmpty.transform.Translate(0, bottomV - shiftY, 0);

                return;
            }
        }

        //listY center
        var centerPos = this.transform.position;

        float localY = centerPos.y;

        // A cell further than half the pool height from the list's centre has left the band;
        // moving it by the whole pool height puts it at the opposite end.
        float minusHalfH = (this.cells * this.CellHeight) / 2;
        float cellMaxY = minusHalfH + localY;
        float cellMinY = -minusHalfH + localY;

        foreach (var value in listObjects)
        {
            GameObject go = value as GameObject;
            var pos = go.transform.position;

            float posY = pos.y;
            if (posY > cellMaxY)
            {
                go.transform.Translate(0, -(this.cells * this.CellHeight), 0);
                // A cell leaving the top reappears at the bottom and shows row (shiftY + pool
                // height)/CellHeight - 1. With CellHeight 120, 6 cells and shiftY 130, that is
                // (130+720)/120 = 7, minus 1, so row 6.
                this.onRequireData((int)((shiftY + (this.cells * this.CellHeight)) / this.CellHeight) - 1, go.GetComponent<FoodCellCode>());
            }//down
            else if (posY < cellMinY)
            {
                go.transform.Translate(0, (this.cells * this.CellHeight), 0);
                // A cell leaving the bottom reappears at the top and shows row shiftY/CellHeight.
                this.onRequireData((int)((shiftY) / this.CellHeight), go.GetComponent<FoodCellCode>());
            }//up
        }
    }

    protected override void MouseCallback(UserInput.KeyState key, string subName)
    {
        base.MouseCallback(key, subName);

        // prevY takes the pointer y of the previous event, so a Button event moves the group only
        // by the change since then.
        this.prevY = this.origY;

        switch (key)
        {
            case UserInput.KeyState.Down:
                {
                    // On press, both values are reset to the press point, so the first drag step
                    // does not jump from where the last drag ended.
                    this.origY = UserInput.MousePositionRay.origin.y;
                    this.prevY = this.origY;

                    break;
                }
            case UserInput.KeyState.Up:
                {
                    break;
                }
            case UserInput.KeyState.Button:
                {
                    this.origY = UserInput.MousePositionRay.origin.y;

                    this.goEmpty.transform.Translate(0, this.origY - this.prevY, 0);

                    break;
                }
            default:
                {
                    break;
                }
        }

        // Runs after every event kind, including Up and unknown keys, so the clamp and wrap are
        // applied even without movement.
        adjustCell();
    }
}
