/*
 * Starts a fade-in, then finds the children RecipePlate1 and RecipePlate2, numbers them 1 and 2,
 * and starts each one's icon load. All lookups finish before any load begins.
 */
using UnityEngine;

using LocalExt;

/// <summary>
/// 外部データキャンセルテスト用クラス
/// </summary>
public class ExtDataCancelTest : LocalMono
{
    // レシピプレートの数
    private const int plateNum = 2;

    // レシピプレートの配列
    ExtDataCancelTestPlate[] plate = new ExtDataCancelTestPlate[plateNum];

    protected override void onAwake()
    {
        base.onAwake();
    }

    protected override void onStart()
    {
        base.onStart();

        // フェードイン開始
        SystemScene.fpp.PrepareFadeInState(() =>
        {
            // フェードイン終了
        }
        );

        // レシピプレートの配列の初期化
        for (int i = 0; i < plateNum; i++)
        {
            int num = i + 1;
            // Child names are 1-based, so index 0 maps to RecipePlate1.
            plate[i] = this.GetComponentFromChildren<ExtDataCancelTestPlate>("RecipePlate" + num);
        }
        for (int i = 0; i < plateNum; i++)
        {
            plate[i].TestNo = i + 1;
            plate[i].StartLoad();

        }

    }

    protected override void onUpdate()
    {
        base.onUpdate();

    }
}
