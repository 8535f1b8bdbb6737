/*
 * Lays out up to 35 creature thumbnails in four level tiers, plus an egg icon picked by page
 * number, and reports which thumbnail a point falls on. SetZukanData copies the per-level counts
 * and cell data into fixed slots and then calls onRedraw. onRedraw picks the egg's sprite cell,
 * shows only the occupied slots, positions them and rebuilds the hit rectangles that JudgeHitIcon
 * reads. icons is created in onInit, so both methods depend on it having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanMogumonGraphSheetComponent : LocalMono2 {
    public bool IsActive = true;

    /// <summary>
    /// Slot ranges are fixed: 0-4 for level 1, 5-9 for level 2, 10-19 for level 3 and 20-34 for
    /// level 4.
    /// </summary>
    public ZukanMogumonGraphThumComponent[] Thumbnails;

    public int Lv1Mogumons;
    public int Lv2Mogumons;
    public int Lv3Mogumons;
    public int Lv4Mogumons;

    /// <summary>
    /// Maps each occupied slot to a 40x40 hit rectangle, in the same local coordinates as the
    /// thumbnail positions.
    /// </summary>
    private Dictionary<int, Rect> icons;

    /// <summary>
    /// Returns the slot of the first rectangle, in dictionary order, that contains pos, or -1 when
    /// none does.
    /// </summary>
    public int JudgeHitIcon(Vector2 pos) {
        foreach (int i in icons.Keys) {
            Rect r = icons[i];

            bool b = r.Contains(pos);

            if (b) {
                return i;
            }
        }

        return -1;
    }

    private int pageNo;
    private SimplePolygon3 eggIcon;


    /// <summary>
    /// A null entry leaves everything unchanged. SetIconData ignores null cells, so a slot whose
    /// cell comes back null keeps its earlier icon data.
    /// </summary>
    public void SetZukanData(ZukanMogumonGraphRootComponent.ZukanMogumonDisplayData.ZukanMoguDisplayEntry ent) {
        if (ent == null) {
            return;
        }

        pageNo = ent.PageNo;
        Lv1Mogumons = ent.GetMogumonAmount(1);
        Lv2Mogumons = ent.GetMogumonAmount(2);
        Lv3Mogumons = ent.GetMogumonAmount(3);
        Lv4Mogumons = ent.GetMogumonAmount(4);

        for (int i = 0; i < 5; i++) {
            Thumbnails[i].SetIconData(ent.GetMogumonData(1, i));
        }
        for (int i = 0; i < 5; i++) {
            Thumbnails[i + 5].SetIconData(ent.GetMogumonData(2, i));
        }
        for (int i = 0; i < 10; i++) {
            Thumbnails[i + 10].SetIconData(ent.GetMogumonData(3, i));
        }
        for (int i = 0; i < 15; i++) {
            Thumbnails[i + 20].SetIconData(ent.GetMogumonData(4, i));
        }


        onRedraw();
    }


    public void SetEggIconVisible(bool b) {
        eggIcon.Visible = b;
        eggIcon.DirtyFlag = true;
    }


    public void SetEggIconMaterial(Material mat) {
        eggIcon.SetMaterial(mat);
        SetEggIconVisible(true);
    }


    // Use this for initialization
    protected override void onInit() {
        base.onInit();

        eggIcon = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonGraphEgg");

        icons = new Dictionary<int, Rect>();
    }


    protected override void onRedraw() {
        Debug.Log("pageNo = " + pageNo);

        if (IsActive == false) {
            return;
        }

        base.onRedraw();

        // All 35 slots are indexed below, so a shorter array skips the whole layout.
        if (Thumbnails.Length < 35) {

            return;
        }

        // たまごの位置計算
        int eggI_y = (pageNo - 1) / 5;
        int eggJ_x = (pageNo - 1) % 5;

        // The egg texture is a grid five cells wide, with cells 22x24, read row by row from pageNo
        // 1. For example, pageNo 7 gives row 1, column 1, so the source starts at top 24, left 22.
        eggIcon.TextureSourceTop = 24 * eggI_y;
        eggIcon.TextureSourceLeft = 22 * eggJ_x;
        eggIcon.TextureSourceWidth = 22;
        eggIcon.TextureSourceHeight = 24;
        eggIcon.DirtyFlag = true;

        setThumbVisible();

        setupThumbPositions();

        foreach (ZukanMogumonGraphThumComponent tc in Thumbnails) {
            tc.SetDirtyFlag();
        }
    }

    /// <summary>
    /// Each tier is centred on x 0 with icons 48 apart, from x = (n-1)*-24 + 48*i. For example,
    /// three icons sit at -48, 0 and 48.
    /// </summary>
    private void setupThumbPositions() {
        icons.Clear();

        for (int i = 0; i < Lv1Mogumons; i++) {
            float pos_x = (Lv1Mogumons - 1) * -24 + 48 * i;
            float pos_y = -118;

            Thumbnails[i].transform.SetLocalPosX(pos_x);
            Thumbnails[i].transform.SetLocalPosY(-118);

            icons.Add(i, new Rect(pos_x - 20, pos_y - 20, 40, 40));
        }

        for (int i = 0; i < Lv2Mogumons; i++) {
            float pos_x = (Lv2Mogumons - 1) * -24 + 48 * i;
            float pos_y = -67;

            Thumbnails[i + 5].transform.SetLocalPosX(pos_x);
            Thumbnails[i + 5].transform.SetLocalPosY(-67);

            icons.Add(i + 5, new Rect(pos_x - 20, pos_y - 20, 40, 40));
        }

        {
            // Integer division truncates toward zero, so a count of 0 still yields one row. That
            // row's slots get positions but no hit rectangles.
            int lineCount_t = (Lv3Mogumons - 1) / 5 + 1;

            int[] Lv3Lines;

            // Holds the number of icons in each row; two entries, so the layout covers up to two
            // rows. For example, a count of 7 gives {5, 2}.
            if (lineCount_t < 2) {
                Lv3Lines = new int[] { Lv3Mogumons, 0 };
            } else {
                Lv3Lines = new int[]{ 
					5,
					Lv3Mogumons - 5
				};
            }

            for (int i = 0; i < lineCount_t; i++) {
                for (int j = 0; j < 5; j++) {
                    int index = i * 5 + j + 10;

                    float pos_x = (Lv3Lines[i] - 1) * -24 + 48 * j;
                    // Rows are 40 apart and centred on y 4, so with two rows the first sits at 24
                    // and the second at -16.
                    float pos_y = 4 - (lineCount_t - 1) * -20 + i * (-40);

                    Thumbnails[index].transform.SetLocalPosX(pos_x);
                    Thumbnails[index].transform.SetLocalPosY(pos_y);

                    // All five slots of a row are positioned, but only occupied slots become
                    // clickable.
                    if (index < Lv3Mogumons + 10) {
                        icons.Add(index, new Rect(pos_x - 20, pos_y - 20, 40, 40));
                    }
                }
            }
        }


        {
            int lineCount_t = (Lv4Mogumons - 1) / 5 + 1;

            // Per-row counts for up to three rows. For example, 12 gives {5, 5, 2}, with rows at y
            // 155, 115 and 75 around 115.
            int[] Lv3Lines = new int[]{ 
				Lv4Mogumons > 5 ? 5 : Lv4Mogumons,
				Lv4Mogumons > 10 ? 5 : (Lv4Mogumons > 5 ? Lv4Mogumons - 5 : 0),
				Lv4Mogumons > 15 ? 5 : (Lv4Mogumons > 10 ? Lv4Mogumons - 10 : 0)
			};

            for (int i = 0; i < lineCount_t; i++) {
                for (int j = 0; j < 5; j++) {
                    float pos_x = (Lv3Lines[i] - 1) * -24 + 48 * j;
                    float pos_y = 115 - (lineCount_t - 1) * -20 + i * (-40);

                    int index = i * 5 + j + 20;
                    Thumbnails[index].transform.SetLocalPosX(pos_x);
                    Thumbnails[index].transform.SetLocalPosY(pos_y);


                    if (index < Lv4Mogumons + 20) {
                        icons.Add(index, new Rect(pos_x - 20, pos_y - 20, 40, 40));
                    }
                }
            }
        }
    }

    /// <summary>
    /// A slot is active only when its position within its tier is below that tier's count. For
    /// example, Lv2Mogumons 3 activates slots 5, 6 and 7.
    /// </summary>
    private void setThumbVisible() {
        for (int i = 0; i < 5; i++) {
            Thumbnails[i].gameObject.SetActiveRecursively(Lv1Mogumons > i);
        }
        for (int i = 5; i < 10; i++) {
            Thumbnails[i].gameObject.SetActiveRecursively(Lv2Mogumons > i - 5);
        }
        for (int i = 10; i < 20; i++) {
            Thumbnails[i].gameObject.SetActiveRecursively(Lv3Mogumons > i - 10);
        }
        for (int i = 20; i < 35; i++) {
            Thumbnails[i].gameObject.SetActiveRecursively(Lv4Mogumons > i - 20);
        }
    }
}
