/*
 * Scrolls a list through a fixed pool of recycled row objects, 44 units per row, with seven rows
 * as the threshold for scrolling at all. Mouse callbacks set up in onAwake turn drag deltas from
 * DelayMouseCounter into a speed. onUpdatePlaying applies that speed to ListSliderOffset with
 * decay and clamping, and mirrors the result to the scroll bar. onRedraw maps the offset to a top
 * data index and assigns pool rows in ring order. SetData installs a new list and resets the
 * scroll state.
 */
using UnityEngine;
using System;
[ExecuteInEditMode]
public class ZukanRyouriListSliderComponent : LocalMono2
{
    /// <summary>
    /// Reports dirty on every read and ignores writes, so the component never becomes clean.
    /// </summary>
    protected override bool dirtyFlag
    {
        get
        {
            return true;
        }
        set
        {
        }
    }
    
    protected override void onAwake()
    {
        base.onAwake();
        ForceUpdateForNewFlag = false;
        // -1 can never equal a computed top index, which is at least 0, so the first redraw fills
        // every cell.
        prevTopIndex = -1;
        
        if(ListEntries != null)
        {
            listCells = new ZukanListCellComponent[ListEntries.Length];
            for(int i = 0; i < ListEntries.Length; i++)
            {
                listCells[i] = ListEntries[i].GetComponent<ZukanListCellComponent>();
            }
        }
        
        // Mouse input
        AddOnMouseDownCallback(mouseKey, (string str, UserInput.KeyState ks) => {
            dc.Reset();
            dc.InitializeYPosition();
            downPoint = new Vector2(UserInput.MousePositionRay.origin.x, UserInput.MousePositionRay.origin.y);
            speed = 0f;
            return true;
        });
        AddOnMouseButtonCallback(mouseKey, (string str, UserInput.KeyState ks) => {
            dc.SaveMouseYPosition();
            speed = dc.Latest;
            mouseState = true;
            return true;
        });
        AddOnMouseUpCallback(mouseKey, (string str, UserInput.KeyState ks) => {
            dc.SaveMouseYPosition();
            speed = dc.MaxAbsValue;
            dc.Reset();
            mouseState = false;
            
            Vector2 up = new Vector2(UserInput.MousePositionRay.origin.x, UserInput.MousePositionRay.origin.y);
            // A press and release less than 5 units apart counts as a tap. The row comes from the
            // scroll offset and the pointer y: with ListSliderOffset 0 and up.y 60, offset is 82
            // and index is 1. Indices outside the data are ignored.
            if(Vector2.Distance(downPoint, up) < 5)
            {
            	float offset = ListSliderOffset - up.y + 142f;
            	int index = (int)offset / 44;
            	if(index < 0 || index >= listdata.data.Count) {
                	return true;
            	}
            	// The tapped entry is set to Open, so it no longer shows as New once its cell is
            	// refilled; its data then goes to OnListClicked.
            	listdata.data[index].rzData.State = RyouriZukanData.RyouriZukanState.Open;
            	OnListClicked(listdata.data[index].data);
            }
            return true;
        });
    }
    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();
        
        // special cases
        if(listdata != null)
        {
            if(listdata.data.Count <= 7)
            {   // none
                speed = 0;
            }
            else
            {   // stop at the bottom edge
                float lackAHalfRatio = 0.36363637f;
                // bottomEdge is the largest allowed offset: 44 × (7 + 0.36363637) is about 324, so
                // 10 entries give 440 − 324 = 116. Testing offset plus speed stops the list at the
                // edge instead of overshooting it.
                float bottomEdge = 44 * listdata.data.Count - 44f * (7+lackAHalfRatio);
                if(bottomEdge <= ListSliderOffset + speed)
                {
                    speed = 0f;
                    ListSliderOffset = bottomEdge;
                }
            }
        }
        
        
        // for scrolling
        if(mouseState)
        {
            ListSliderOffset += speed;
        }
        else
        {
            // While the button is held, speed is the latest drag delta; after release it decays by
            // 0.875 each frame, so a fling of 16 drops below 1 on the 21st frame and is zeroed.
            speed *= 0.875f;
            ListSliderOffset += speed;
        }
        if(Mathf.Abs(speed) < 1f)
        {
            speed = 0;
        }
        if(ListSliderOffset < 0)
        {
            ListSliderOffset = 0;
        }
        
        ScrollBar.MoverOffset = ListSliderOffset;
        ScrollBar.SetDirtyFlag();
        
        // Cleared each frame, so scrolling counts as held only when the hold callback has set it
        // again since the last update.
        mouseState = false;
    }
        
    protected override void onRedraw()
    {
        base.onRedraw();
        if(ListSliderOffset < 0)
        {
            ListSliderOffset = 0;
        }
        
        if(ListEntries == null || ListEntries.Length == 0)
        {
            return;
        }
        
        // The offset is truncated first and then integer-divided: offset 100 gives top index 2,
        // and with a pool of 9 cells modded is 2, so pool slot 2 shows data index 2.
        int curTopIdx = (int)ListSliderOffset / 44;
        int modded = curTopIdx % ListEntries.Length;
        if(ForceUpdateForNewFlag || prevTopIndex != curTopIdx)
        {
            for(int i = 0; i < listCells.Length; i ++)
            {
                int idx = (i + modded) % ListEntries.Length;
                int dataIdx = curTopIdx + i;
                ZukanListCellComponent cellTar = listCells[idx];
                if(listdata != null)
                {
                    if(listdata.data.Count <= dataIdx)
                    {
                        cellTar.SetEmpty();
                    }
                    else
                    {
                        cellTar.BGColor = dataIdx % 2 == 0 ? ZukanListCellComponent.ZeukanListCellBGColor.LightColor : ZukanListCellComponent.ZeukanListCellBGColor.DarkColor;
                        RyouriData ryoudata = listdata.data[dataIdx].data;
                        cellTar.FoodName = ryoudata.NameJa;
                        cellTar.IsNew = listdata.data[dataIdx].rzData.State == RyouriZukanData.RyouriZukanState.New;
                        cellTar.SetFoodThumbnail(ryoudata.Id);
                        if(ForceUpdateForNewFlag)
                        {
                            cellTar.RefreshNewFlag();
                        }
                    }
                }
            }
            prevTopIndex = curTopIdx;
        }
        
        for(int i = 0; i < ListEntries.Length; i++)
        {
            int idx = (i + modded) % ListEntries.Length;
            Vector3 pos = ListEntries[idx].transform.localPosition;
            // Each slot sits 44 units below the previous one, starting at 120, and is shifted up
            // by the part of a row already scrolled past: offset 100 adds 12, putting the top row
            // at 132.
            pos.y = 120 - 44 * i + (ListSliderOffset % 44);
            ListEntries[idx].transform.localPosition = pos;
        }
    }
    
    // external
    public void SetData(ZukanRyouriListForSort zt)
    {
        speed = 0;
        ListSliderOffset = 0;
        listdata = zt;
        prevTopIndex = -1;
        // Seven or fewer entries hide the scroll bar. Otherwise the track spans the list beyond
        // 7.5 rows plus one bar length: 10 entries give 110 + BGSize, with a mover of BGSize.
        if(listdata.data.Count <= 7)
        {
            ScrollBar.gameObject.SetActiveRecursively(false);
        }
        else
        {
            ScrollBar.TotalAmount = (listdata.data.Count - 7.5f) * 44 + ScrollBar.BGSize;
            ScrollBar.MoverAmount = ScrollBar.BGSize;
            ScrollBar.MoverOffset = 0;
            ScrollBar.gameObject.SetActiveRecursively(true);
        }
        onRedraw();
    }
    
    public System.Action<RyouriData> OnListClicked = (RyouriData arg) => {};
    
    public ZukanScrollBarComponent ScrollBar;
    public float ListSliderOffset;
    public GameObject[] ListEntries;
    private ZukanListCellComponent[] listCells;
    
    private DelayMouseCounter dc = new DelayMouseCounter(6,3);
    
    public bool ForceUpdateForNewFlag;
    
    private float speed;
    private bool mouseState;
    private int prevTopIndex;
    private Vector2 downPoint;
    
    private string mouseKey = "ZukanRyouriListRootMouse";
    
    private ZukanRyouriListForSort listdata;
}



//util
public class DelayMouseCounter : DelayCounter
{
    public DelayMouseCounter(int buffer, int reset)
        : base(buffer, reset)
    { ; }
    private float prevPos;
    private float currPos;
    
    public void InitializeYPosition()
    {
        prevPos = 0;
        currPos = UserInput.MousePositionRay.origin.y;
    }
    
    public void SaveMouseYPosition()
    {
        prevPos = currPos;
        currPos = UserInput.MousePositionRay.origin.y;
        // Saves the movement since the previous sample: a move from 100 to 112 stores 12.
        Save(currPos-prevPos);
    }
    
    public void InitializeXPosition()
    {
        currPos = UserInput.MousePositionRay.origin.x;
        prevPos = currPos;
    }
    
    public void SaveMouseXPosition()
    {
        prevPos = currPos;
        currPos = UserInput.MousePositionRay.origin.x;
        Save(currPos-prevPos);
    }
}
