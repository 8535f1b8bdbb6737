/*
 * Drives a recycled scrolling list in which a fixed pool of cells shows entries from sliderData,
 * each row 44 units tall. A ZukanSlider, updated every playing frame, tracks the scroll offset,
 * and onRedraw places the cells from it. When the top row changes, the slider's callback rebinds
 * each cell to the entry now in its slot. A click stops the slider updates and hands the index and
 * the whole list to OnListClicked.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using LocalExt;

public class ZukanMogumonListRootComponent : LocalMono2 {
    enum LocalState {
        None,
        Playing,
    };
    LocalState state;


    public ZukanScrollBarComponent ScrollBar;

    public ZukanMogumonListCellComponent[] ListCellEntries;

    public float listScrollOffset;

    ZukanSlider slider;
    public ZukanSlider ZukanSliderProp {
        get { return slider; }
    }


    List<ZukanMogumonRootComponent.ZukanMogumonListEntry> sliderData;


    /// <summary>
    /// Starts as an empty lambda, so it can be invoked without a null check.
    /// </summary>
    public Action<int, List<ZukanMogumonRootComponent.ZukanMogumonListEntry>> OnListClicked
        = (int obj, List<ZukanMogumonRootComponent.ZukanMogumonListEntry> list) => { };

    /// <summary>
    /// Binds the first rows to the cells, blanks cells beyond the data and resets scrolling. The
    /// maximum offset is count * 44 - 368, so 20 entries give 512. The scroll bar is hidden when
    /// the slider reports it cannot move.
    /// </summary>
    public void SetData(List<ZukanMogumonRootComponent.ZukanMogumonListEntry> entries) {
        sliderData = entries;

        for (int i = 0; i < ListCellEntries.Length; i++) {
            ListCellEntries[i].BGColor = (i % 2 == 0) ? ZukanMogumonListCellComponent.ZukanMogumonBGColor.LightColor : ZukanMogumonListCellComponent.ZukanMogumonBGColor.DarkColor;
            if (sliderData.Count > i) {
                ListCellEntries[i].MogumonName = sliderData[i].ShikaData.NameJa;
                ListCellEntries[i].IsNew = sliderData[i].UserZukanData.IsNew;
                ListCellEntries[i].IsUpdate = sliderData[i].UserZukanData.IsUpdate;
                ListCellEntries[i].SetMogumonIcon(sliderData[i]);
            } else {
                ListCellEntries[i].SetEmpty();
            }
            ListCellEntries[i].SetDirtyFlag();
        }

        listScrollOffset = 0;

        slider.Init();
        slider.SetMaxOffset(sliderData.Count * 44.0f - 368);

        if (slider.IsSliderMovable()) {

            // The bar's total covers the scrollable distance plus its background size, and the
            // mover starts at the top.
            ScrollBar.TotalAmount = sliderData.Count * 44.0f - 372.0f + ScrollBar.BGSize;
            ScrollBar.MoverAmount = ScrollBar.BGSize;
            ScrollBar.MoverOffset = 0;

            ScrollBar.gameObject.SetActiveRecursively(true);
        } else {
            ScrollBar.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Entry topIndex + i goes to cell (topIndex + i) % pool size, so cells are reused in rotation.
    /// With 10 cells and topIndex 3, entries 3 to 12 land in cells 3..9, then 0, 1, 2. Stripes
    /// follow the entry index, so a row keeps its colour while scrolling.
    /// </summary>
    void onIndexChanged(int topIndex) {
        for (int i = 0; i < ListCellEntries.Length; i++) {

            int index = i + topIndex;
            int cellIndex = index % ListCellEntries.Length;

            ZukanMogumonListCellComponent cell = ListCellEntries[cellIndex];

            cell.BGColor = (index % 2 == 0) ? ZukanMogumonListCellComponent.ZukanMogumonBGColor.LightColor : ZukanMogumonListCellComponent.ZukanMogumonBGColor.DarkColor;
            if (sliderData.Count > index) {
                ZukanMogumonRootComponent.ZukanMogumonListEntry d = sliderData[index];
                cell.MogumonName = d.ShikaData.NameJa;
                cell.IsNew = d.UserZukanData.IsNew;
                cell.IsUpdate = d.UserZukanData.IsUpdate;
                cell.SetMogumonIcon(d);
            } else {
                cell.SetEmpty();
            }
            cell.SetDirtyFlag();
        }
    }

    void onCellClicked(int cellIndex) {
        // Leaving Playing stops onUpdatePlaying from feeding the slider, so scrolling freezes
        // after a click.
        state = LocalState.None;

        OnListClicked(cellIndex, sliderData);
    }

    protected override void onStart() {
        base.onStart();
    }

    protected override void onInit() {
        base.onInit();

        state = LocalState.Playing;

        slider = new ZukanSlider();

        sliderData = new List<ZukanMogumonRootComponent.ZukanMogumonListEntry>();

        // The callbacks and the 44-unit row height are set before Setup. 44 matches the spacing
        // used in SetData and onRedraw.
        slider.OnChangeTopIndexCallback = onIndexChanged;
        slider.OnCellClickedCallback = onCellClicked;
        slider.ListSliderCellHeightUnit = 44.0f;
        slider.Setup(this, "ZukanMogumonRoot");
    }
    protected override void onUpdatePlaying() {
        base.onUpdatePlaying();
        switch (state) {
            case LocalState.None:
                break;
            case LocalState.Playing:
                slider.OnUpdate();

                listScrollOffset = slider.ListSliderOffset;

                ScrollBar.MoverOffset = slider.ListSliderOffset;
                ScrollBar.SetDirtyFlag();
                // Setting dirtyFlag each playing frame lets the redraw pick up the new offset.
                dirtyFlag = true;
                break;
        }
    }
    protected override void onRedraw() {
        base.onRedraw();

        // The offset is truncated to int before dividing, so an offset of 100 gives topIndex 2.
        int topIndex = (int)listScrollOffset / 44;

        for (int i = 0; i < ListCellEntries.Length; i++) {
            int index = (topIndex + i) % ListCellEntries.Length;
            // Slot i sits 44 below slot i-1, starting from y 164, and is shifted up by the part of
            // a row already scrolled. An offset of 100 adds 12, putting the top cell at 176. The
            // cell for slot i uses the same modulo mapping as onIndexChanged.
            ListCellEntries[index].transform.SetLocalPosY(164 - 44 * i + listScrollOffset % 44.0f);
        }
    }
}
