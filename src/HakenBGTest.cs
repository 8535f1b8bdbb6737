/*
 * Test component that lays out up to eight horizontal strips, Rane1 to Rane8, each showing its own
 * vertical slice of one shared material. The strips are stacked downward and scroll left at speeds
 * that rise with their index. A child named Button cycles through eight materials when clicked.
 */
using System;
using LocalExt;
using UnityEngine;

public class HakenBGTest : LocalMono {
    const int RANE_MAX = 8;
    SsSprite m_currentBg;
    SsSprite[] m_currentBgArray;
    GameObject m_currentPrefav;
    UnityEngine.Object m_sp;
    UnityEngine.Material m_mat;

    SlideSimpleAnimationPolygon[] m_bgRanes;

    int[] m_raneNum;
    int[,] m_raneRange;

    string[] m_fileName;
    int m_fileNumber;


    protected override void onAwake() {
        base.onAwake();
        m_bgRanes = new SlideSimpleAnimationPolygon[RANE_MAX];
        m_fileName = new string[] {
            "sh_bg01_01_Mat_NonColorMixAlpha",
            "sh_bg01_02_Mat_NonColorMixAlpha",
            "sh_bg01_03_Mat_NonColorMixAlpha",
            "sh_bg01_04_Mat_NonColorMixAlpha",
            "sh_bg01_05_Mat_NonColorMixAlpha",
            "sh_bg01_06_Mat_NonColorMixAlpha",
            "sh_bg01_07_Mat_NonColorMixAlpha",
            "sh_bg01_08_Mat_NonColorMixAlpha"
        };

        // Strip counts per material, with strip heights per material in the rows of m_raneRange
        // below.
        m_raneNum = new int[] { 7, 7, 7, 8, 7, 8, 8, 8 };

        m_raneRange = new int[,]{{52, 33, 18, 26, 35, 36, 36}
                                ,{52, 33, 18, 26, 35, 36, 36}
                                ,{52, 33, 18, 26, 35, 36, 36}
                                ,{30, 52, 12, 20, 38, 17, 30}
                                ,{42, 52, 33, 18, 26, 35, 36}
                                ,{36, 30, 52, 12, 20, 38, 17}
                                ,{30, 42, 30, 52, 12, 20, 38}
                                ,{17, 30, 42, 30, 52, 12, 20}
                                };

        // Only the first material is loaded here; m_fileNumber is still 0 at this point.
        Material mat = (Material)Resources.Load("common/SpriteStudio/HakenBG/assets/" + m_fileName[0], typeof(Material));

        int textureSouceTop = 0;
        var pos = new UnityEngine.Vector3(0f, 100f, 100f);
        // The start y is 100 minus half the first strip height; for material 0 that gives 100 -
        // 52/2 = 74.
        pos.y -= m_raneRange[m_fileNumber, 0] / 2f;
        for (int rane = 0; rane < RANE_MAX; ++rane) {
            int rane_Number = rane + 1;
            m_bgRanes[rane] = this.GetComponentFromChildren<SlideSimpleAnimationPolygon>("Rane" + rane_Number);
            // For material 0 the count is 7, so Rane8 is hidden and the loop ends there.
            if (rane >= m_raneNum[m_fileNumber]) {
                m_bgRanes[rane].renderer.enabled = false;
                m_bgRanes[rane].visible = false;
                break;
            }
             m_bgRanes[rane].renderer.enabled = true;
            m_bgRanes[rane].visible = true;

            int raneRange = m_raneRange[m_fileNumber, rane];


            // Each strip reads the next slice of the texture: for material 0 the slice tops are 0,
            // 52, 85, 103 and so on.
            m_bgRanes[rane].TextureSourceTop = textureSouceTop;
            m_bgRanes[rane].TextureSourceHeight = raneRange;
            textureSouceTop += raneRange;
            // Velocities run -1, -2, -3 and so on, so strips with a higher index scroll faster.
            m_bgRanes[rane].velocityX = -(1f+rane);
            m_bgRanes[rane].transform.localPosition = pos;
            // The y step is half of each neighbouring height: for material 0 the second strip sits
            // at 74 - (52 + 33) / 2 = 31.5.
            if(rane + 1 < m_raneNum[m_fileNumber])
            {
	            pos.y -= (m_raneRange[m_fileNumber, rane] + m_raneRange[m_fileNumber, rane + 1]) / 2f;
            }
            //以下差し替えた時のテスト
             m_bgRanes[rane].SetMaterial( mat );
        }

        //以下は素材差し替えテスト用ボタン
        SimplePolygon button = this.GetComponentFromChildren<SimplePolygon>("Button");
        // The index wraps from the last material back to 0; only materials are swapped, while
        // heights, slices, positions and visibility stay as onAwake set them.
        button.AddOnMouseDownCallback("ChangeBg", (s, state) => {
									    if (m_fileNumber < m_fileName.Length - 1) {
										    ++m_fileNumber;
									    } else{
										    m_fileNumber = 0;
										}
									    for (int rane = 0; rane < m_raneNum[m_fileNumber]; ++rane) {
                                            mat = (Material)Resources.Load("common/SpriteStudio/HakenBG/assets/" + m_fileName[m_fileNumber], typeof(Material));
                                            m_bgRanes[rane].SetMaterial( mat );
									    }
									    return true;
								    });
    }

    protected override void onUpdate() {
        base.onUpdate();

        // Uses the same name the click callback was registered under in onAwake.
        MouseProcess("ChangeBg");

    }

}
