/*
 * Partial UserData members that apply gameplay actions to the saved play state. They cover selling
 * and moving items between per-category count arrays, feeding and hatching the mogu, the cooking
 * pot, currency, story and memory selection, and quest clearing. Item ids are routed by their
 * prefix: two characters (fd, dr, at) or four (r_dr, r_ex). Most state changes take the shared
 * GameDataInstance.instanceForLock, which is re-entrant for the same thread, so helpers that lock
 * again can be called from inside a locked block. Many actions end by passing threshold predicates
 * to AchievementCode.AchievementCheck or by posting counters to BCUtility leaderboards.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// ゲームプレイ中に管理したいパラメータ、リストを定義したデータクラス
/// ゲームプレイデータとしてセーブ/ロード可能
/// </summary>
public partial class UserData : AppSerializable
{
    // 余った食材を売る
    public void SellItem(ItemData itemData, int num,
                         ItemDataList idl)
    {
        // Sale value is the per-unit Teku times the count, e.g. 30 × 4 gives 120; large values can
        // overflow int.
        int getTeku = itemData.Teku * num;

        // The running earnings total is raised before posting, so leaderboard 2 receives the total
        // that already includes this sale.
        AddTekuKasegi(getTeku); // 合計値加算
        Debug.Log("getTeku = " + getTeku);
        Debug.Log("sum = " + TekuKasegi);
        // The earnings total (TekuKasegi) is posted here, not the current balance; AddTeku below
        // caps only the balance at maxTeku.
        BCUtility.PostLeaderboardScore(2, TekuKasegi);

        AddTeku(getTeku);       // テク加算
        // Stock is removed last through UseItem, which resolves the id with idl and dispatches on
        // its prefix. Counts of zero or less are ignored there.
        UseItem(itemData.ItemId, num, idl);
    }

    // アイテムをまとめて売る
    public int SellAllShokuzaiItem(ItemDataList idl)
    {
        // Sums the pieces sold across all food slots; this is the return value, not the Teku
        // earned.
        int soldItemNum = 0;
        // Each slot count is read before SellItem runs, so the amount passed is the full stock of
        // that slot.
        for (int i = 0; i < shokuzaiItemKindMax; i++) {
            if (shokuzaiItem[i] == 0){
                continue;
            }
            // The loop stops at the first slot with no food master data, so slots after that gap
            // are not sold even if they hold stock.
            if (idl.getDataFood(i) == null) {
                break;
            }
            soldItemNum += shokuzaiItem[i];
            Debug.Log( idl.getDataFood(i).ItemNameJa );
            SellItem(idl.getDataFood(i), shokuzaiItem[i], idl);
        }
        // Returns 0 when every food slot was empty or the first non-empty slot has no master data.
        return soldItemNum;
    }

    // データ中に引数食材アイテムが何個あるか取得
    public int GetItemNum(string id, ItemDataList itemDataList)
    {
        int ret = 0;

        // The index comes from the generic item list whatever the prefix, so the id must exist in
        // itemDataList; a null result would fail on the dereference.
        int itemNo = -1;
        itemNo = itemDataList.getData(id).ItemNo;

        Debug.Log("id = " + id);
        // The two-letter prefixes are tested first. An id must have at least two characters, and
        // at least four if it does not start with fd, dr or at. A recipe id such as r_dr... fails
        // the two-letter tests because it starts with "r_".
        if (id.Substring(0,2).CompareTo("fd") == 0) {
            ret = shokuzaiItem[itemNo];
        }
        else if(id.Substring(0,2).CompareTo("dr") == 0) {
            ret = Drink[itemNo];
        }
        else if(id.Substring(0,2).CompareTo("at") == 0) {
            ret = zokuseiItem[itemNo];
        }
        else if(id.Substring(0,4).CompareTo("r_dr") == 0) {
            ret = DrinkRecipe[itemNo];
        }
        else if(id.Substring(0,4).CompareTo("r_ex") == 0) {
            ret = ExFoodRecipe[itemNo];
        }
        // Ids with an unrecognised prefix return 0.
        return ret;
    }

    //
    // 処理
    //
    public void AddItem(string id, int num, ItemDataList itemDataList)
    {
        // Keeps callers that pass a zero or negative stack, such as empty expedition slots, from
        // changing anything.
        if (num <= 0) {
            // 0以下は追加しない
            return;
        }

        int itemNo = -1;
        // The id is looked up in three lists in order: the item list, then recipe drinks, then
        // recipe extra foods. The first match supplies the array index, and an id found in none of
        // them is silently dropped.
        ItemData data = itemDataList.getData(id);
        if (data == null) {
            DrinkData ddata = systemScene.RecipeDrinkDataListProp.getData(id);
            if (ddata == null) {
                ExFoodData edata
                    = systemScene.RecipeExFoodDataListProp.getData(id);
                if ( edata == null ) {
                    return;
                }
                itemNo = edata.No;
            } else {
                itemNo = ddata.No;
            }
        } else {
            itemNo = data.ItemNo;
        }

        // The array is chosen by prefix, separately from which list gave the index. An id matched
        // in one list but carrying another prefix updates the prefix's array at that list's index.
        // An unknown prefix adds nothing.
        if (id.Substring(0,2).CompareTo("fd") == 0) {
            AddShokuzaiItem(itemNo, num);
        }
        else if(id.Substring(0,2).CompareTo("dr") == 0) {
            addDrink(itemNo, num);
        }
        else if(id.Substring(0,2).CompareTo("at") == 0) {
            AddZokuseiItem(itemNo, num);
        }
        else if(id.Substring(0,4).CompareTo("r_dr") == 0) {
            AddRecipeDrink(itemNo, num);
        }
        else if(id.Substring(0,4).CompareTo("r_ex") == 0) {
            AddExFood(itemNo, num);
        }
    }

    /// <summary>
    /// Mirror of AddItem for removal, but it resolves the index only through itemDataList and has
    /// no fallback to the recipe drink or extra-food lists.
    /// </summary>
    public void UseItem(string id, int num, ItemDataList itemDataList)
    {
        if (num <= 0) {
            // 0以下は減らさない
            return;
        }

        int itemNo = -1;
        ItemData data = itemDataList.getData(id);
        // data is dereferenced without a null check, so the id must exist in itemDataList.
        itemNo = data.ItemNo;

        if (id.Substring(0,2).CompareTo("fd") == 0) {
            UseShokuzaiItem(itemNo, num);
        }
        else if(id.Substring(0,2).CompareTo("dr") == 0) {
            UseDrink(itemNo, num);
        }
        else if(id.Substring(0,2).CompareTo("at") == 0) {
            UseZokuseiItem(itemNo, num);
        }
        else if(id.Substring(0,4).CompareTo("r_dr") == 0) {
            UseRecipeDrink(itemNo, num);
        }
        else if(id.Substring(0,4).CompareTo("r_ex") == 0) {
            UseRecipeExFood(itemNo, num);
        }
    }

    /// <summary>
    /// Runs the check on every save slot up to moguNumMaxSave, including slots beyond MogumonNum
    /// that hold no hatched mogu.
    /// </summary>
    public void MakimodoriCheck()
    {
        lock (GameDataInstance.instanceForLock) {
            // 全部のもぐもぐをチェック
            for (int i = 0; i < moguNumMaxSave; i++) {
                // Each mogu receives this UserData so its own check can read or change shared
                // state.
                mogu[i].MakimodoriCheck(this);
            }
        }
    }

    // もぐもぐが探検から帰ってきているか確認して、帰ってきていたら帰宅
    public bool HakenEndCheck()
    {
        // Only the current mogu is checked; other mogu are not examined here.
        bool ret = false;
        lock (GameDataInstance.instanceForLock) {
            ret = GetCurrentMogu().HakenEndCheck(this);
        }

        // The achievement and leaderboard calls happen after the lock is released.
        if (ret) {
            // 実績判定条件を満たしていたら判定
            AchievementCode.AchievementCheck(this, 112, () => {
                            // Achievement 112 is checked with a condition that HakenSeconds
                            // exceeds 86400; leaderboard 4 then receives HakenSeconds as a time
                            // score.
                            return HakenSeconds > 86400;
                        });

            // ランキング送信
            BCUtility.PostLeaderboardTimeScore(4, HakenSeconds);
        }

        return ret;
    }

    // もぐもぐが探検で持ち帰った食材配列の値をクリア
    public void ClearGetHakenItemNum()
    {
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().ClearGetHakenItemNum();
        }
    }

    // もぐもぐが探検で持ち帰った属性アイテム配列の値をクリア
    public void ClearGetStuffItemNum()
    {
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().ClearGetStuffItemNum();
        }
    }

    // もぐもぐが探検で持ち帰った属性アイテム配列の値をクリア
    public void ClearGetZokuseiItemNum()
    {
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().ClearGetZokuseiItemNo();
        }
    }

    /// <summary>
    /// Evolves the current mogu into nextId and may check a no-growth achievement; the whole
    /// sequence runs under the shared lock.
    /// </summary>
    public void ShinkaMogu(int nextId)
    {
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().Shinka(nextId, this);

            // Re-fetched after Shinka so that IntId is the evolved form, which is the form whose
            // ShinkaData level is tested.
            Mogu mogu = GetCurrentMogu();
            int currentIntId = mogu.IntId;
            ShinkaData data
                = systemScene.ShinkaDataListProp.getData(currentIntId);
            // Level 4 combined with all six ShinkaParam stats still at zero triggers achievement
            // 120.
            if (data.Lv == 4) {
                // 進化先Lvが進化限界なら
                // かつ現在のステータスが1Pも伸びていなかったら
                if (mogu.ShinkaParam.Ohukuro  == 0 &&
                    mogu.ShinkaParam.Hosonaga == 0 &&
                    mogu.ShinkaParam.Stamina  == 0 &&
                    mogu.ShinkaParam.Sweet    == 0 &&
                    mogu.ShinkaParam.Spicy    == 0 &&
                    mogu.ShinkaParam.Rich     == 0)
                {
                    // 探検せんと実績
                    AchievementCode.AchievementCheck(this, 120, () => {
                                    // The predicate is always true because the surrounding if has
                                    // already decided the condition.
                                    return true;
                                });
                }
            }
        }
    }

    // 進化するかどうか判定
    public int ShinkaCheck()
    {
        // Returns whatever the current mogu's ShinkaCheck reports, without taking the lock.
        int retShinkaId = GetCurrentMogu().ShinkaCheck();
        return retShinkaId;
    }

    /// <summary>
    /// Hatches a child from the current mogu. The new mogu takes the next free slot and becomes
    /// current, while the parent's satiety is reset and its egg counter raised.
    /// </summary>
    public void BornMogu(UserData userData, EventDataParentList edpl)
    {
        lock (GameDataInstance.instanceForLock) {
            // もぐもぐ実体数が最大数超えている場合は孵化できない
            if (MogumonNum >= moguNumMax) {
                // A full roster (MogumonNum at moguNumMax) stops hatching before the parent is
                // changed.
                return;
            }
            int intId = 0;
            // BornCheck returns the child's id, and 0 means no egg is due; in that case nothing
            // below runs.
            intId = GetCurrentMogu().BornCheck(userData, edpl);
            // 産むもぐ判定
            if (intId == 0) {
                // 産むもぐが無かった時はここでreturn
                return;
            }
            // These GetCurrentMogu calls still refer to the parent, because currentMogu is
            // switched only after Born.
            GetCurrentMogu().Manzoku = 0;
            // こんだけ産んだ記録
            GetCurrentMogu().AddTamagoCount();
            // 卵孵化実績判定 : もぐもぐ1匹で10回孵化
            AchievementCode.AchievementCheck(this, 122, () => {
                                // The lambda calls GetCurrentMogu() itself, so it reads whichever
                                // mogu is current when it is evaluated.
                                return GetCurrentMogu().TamagoCount >= 10;
                            });
            // もぐもぐ作成
            MogumonNum++;
            // Example: with 2 mogu in slots 0 and 1, MogumonNum becomes 3, slot 2 is initialised
            // by Born, and currentMogu becomes 2.
            mogu[MogumonNum - 1].Born(intId, this);
            currentMogu = MogumonNum - 1;
            // こんだけ産んだ記録
            AddTamagoCount();

            // 卵孵化回数トロフィー
            AchievementCode.AchievementCheck(userData, 29, () => {
                                // The check is given the userData parameter, while the predicate
                                // reads this instance's tamagoCount.
                                return tamagoCount >= 1;
                            });
            // Leaderboard 3 receives the account-wide hatch count, not the parent's count.
            BCUtility.PostLeaderboardScore(3, tamagoCount);
        }
    }

    // もぐもぐに料理を与える
    public void Feed(RyouriData r)
    {
        // Feeding, stock removal and counting all happen in one locked block, so the achievement
        // checks see the incremented count.
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().FeedRyouri(r, this);
            // Removes one dish through addRyouri(no, -1). r.No carries the encoded category and
            // index that addRyouri splits apart, and the count is clamped at 0.
            subRyouri(r.No);
            AddRyouriAgetaCount();

            // 料理を与えた回数の実績判定
            AchievementCode.AchievementCheck(this, 1, () => {
                            // The thresholds step through 1, 10, QuestNumMax, 40, MoguEggOffset
                            // and 200, each with its own achievement id from 1 to 6.
                            return RyouriAgetaCount >= 1;
                        });
            AchievementCode.AchievementCheck(this, 2, () => {
                            return RyouriAgetaCount >= 10;
                        });
            AchievementCode.AchievementCheck(this, 3, () => {
                            return RyouriAgetaCount >= QuestNumMax;
                        });
            AchievementCode.AchievementCheck(this, 4, () => {
                            return RyouriAgetaCount >= 40;
                        });
            AchievementCode.AchievementCheck(this, 5, () => {
                            return RyouriAgetaCount >= MoguEggOffset;
                        });
            AchievementCode.AchievementCheck(this, 6, () => {
                            return RyouriAgetaCount >= 200;
                        });

            // The dish type is derived from its Id string. Only Recipe dishes also advance
            // RecipeRyouriAgetaCount and achievements 79 to 84.
            AppHelper.RyouriType ryouriType
                = AppHelper.GetRyouriType(r.Id);
            if (ryouriType == AppHelper.RyouriType.Recipe) {
                // レシピ料理のカウント
                AddRecipeRyouriAgetaCount();
                // レシピ料理を与えた実績を開放
                AchievementCode.AchievementCheck(this, 79, () => {
                                return RecipeRyouriAgetaCount >= 1;
                            });
                AchievementCode.AchievementCheck(this, 80, () => {
                                return RecipeRyouriAgetaCount >= 10;
                            });
                AchievementCode.AchievementCheck(this, 81, () => {
                                return RecipeRyouriAgetaCount >= QuestNumMax;
                            });
                AchievementCode.AchievementCheck(this, 82, () => {
                                return RecipeRyouriAgetaCount >= 40;
                            });
                AchievementCode.AchievementCheck(this, 83, () => {
                                return RecipeRyouriAgetaCount >= MoguEggOffset;
                            });
                AchievementCode.AchievementCheck(this, 84, () => {
                                return RecipeRyouriAgetaCount >= 200;
                            });
            }

            // 食べ旺スコア送信
            BCUtility.PostLeaderboardScore(6, RyouriAgetaCount);
        }
    }

    // もぐもぐに飲み物を与える
    public void Feed(DrinkData d)
    {
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().FeedDrink(d, this);
            // subDrink takes the whole DrinkData, because the Id decides whether the normal or the
            // recipe drink array is reduced.
            subDrink(d);
            AddDrinkAgetaCount();

            // 飲み物を与えた回数の実績判定
            AchievementCode.AchievementCheck(this, 24, () => {
                            // Drink achievements 24 to 28 start at 10 feedings; there is no
                            // 1-feeding tier.
                            return DrinkAgetaCount >= 10;
                        });
            AchievementCode.AchievementCheck(this, 25, () => {
                            return DrinkAgetaCount >= QuestNumMax;
                        });
            AchievementCode.AchievementCheck(this, 26, () => {
                            return DrinkAgetaCount >= 40;
                        });
            AchievementCode.AchievementCheck(this, 27, () => {
                            return DrinkAgetaCount >= MoguEggOffset;
                        });
            AchievementCode.AchievementCheck(this, 28, () => {
                            return DrinkAgetaCount >= 200;
                        });

            // Recipe drinks also count toward achievements 85 to 90. Unlike feeding a dish, no
            // leaderboard score is posted.
            AppHelper.DrinkType drinkType
                = AppHelper.GetDrinkType(d.Id);
            if (drinkType == AppHelper.DrinkType.Recipe) {
                // レシピ料理のカウント
                AddRecipeDrinkAgetaCount();
                // レシピ飲み物を与えた実績を開放
                AchievementCode.AchievementCheck(this, 85, () => {
                                return RecipeDrinkAgetaCount >= 1;
                            });
                AchievementCode.AchievementCheck(this, 86, () => {
                                return RecipeDrinkAgetaCount >= 10;
                            });
                AchievementCode.AchievementCheck(this, 87, () => {
                                return RecipeDrinkAgetaCount >= QuestNumMax;
                            });
                AchievementCode.AchievementCheck(this, 88, () => {
                                return RecipeDrinkAgetaCount >= 40;
                            });
                AchievementCode.AchievementCheck(this, 89, () => {
                                return RecipeDrinkAgetaCount >= MoguEggOffset;
                            });
                AchievementCode.AchievementCheck(this, 90, () => {
                                return RecipeDrinkAgetaCount >= 200;
                            });
            }
        }
    }

    // もぐもぐに追加ごはん(おまけ料理)を与える
    public void Feed(ExFoodData e)
    {
        // Extra foods are fed without passing this, and they have a single recipe-based counter
        // feeding achievements 91 to 96.
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().FeedExFood(e);
            subExFood(e.No);
            // Every extra food counts as a recipe extra food, so no type test is made.
            AddRecipeExFoodAgetaCount();
            // 追加ごはんを食べさせた実績を開放
            AchievementCode.AchievementCheck(this, 91, () => {
                            return RecipeExFoodAgetaCount >= 1;
                        });
            AchievementCode.AchievementCheck(this, 92, () => {
                            return RecipeExFoodAgetaCount >= 10;
                        });
            AchievementCode.AchievementCheck(this, 93, () => {
                            return RecipeExFoodAgetaCount >= QuestNumMax;
                        });
            AchievementCode.AchievementCheck(this, 94, () => {
                            return RecipeExFoodAgetaCount >= 40;
                        });
            AchievementCode.AchievementCheck(this, 95, () => {
                            return RecipeExFoodAgetaCount >= MoguEggOffset;
                        });
            AchievementCode.AchievementCheck(this, 96, () => {
                            return RecipeExFoodAgetaCount >= 200;
                        });
        }
    }

    // 料理を減らす処理
    private void subRyouri(int no)
    {
        // Reuses addRyouri with -1 so the encoded number is decoded and the count cannot go below
        // zero.
        addRyouri(no, -1);
    }

    // ドリンクを減らす処理
    private void subDrink(DrinkData d)
    {
        // Nested inside Feed's lock, this inner lock is re-entered by the same thread.
        int no = d.No;
        lock (GameDataInstance.instanceForLock) {
            //通常ドリンクなら
            if (AppHelper.GetDrinkType(d.Id) == AppHelper.DrinkType.Normal) {
                // A count of zero stays zero rather than going negative.
                if (Drink[no] > 0) {
                    Drink[no]--;
                }
            } else {
                if (DrinkRecipe[no] > 0) {
                    DrinkRecipe[no]--;
                }
            }
        }
    }

    // 追加ごはんを減らす処理(おまけメニュー)
    private void subExFood(int no)
    {
        // Delegates to AddExFood with -1, the same way subRyouri delegates.
        AddExFood(no, -1);
    }

    /// <summary>
    /// Adds num (positive or negative) to the dish count selected by the encoded number n, clamping
    /// the result to the range 0 to itemMax.
    /// </summary>
    public void addRyouri(int n, int num)
    {
        // The ten-thousands part selects the array: 0 is regular dishes, 1 to 4 the seasonal
        // arrays ryouriS1 to ryouriS4, and 5 the recipe dishes. Any other value changes nothing.
        int DekiagariNo = n / 10000;

        // The remainder is the index within that array, e.g. n = 20003 gives DekiagariNo 2 and No
        // 3, so ryouriS2[3] changes.
        int No = n % 10000;

        lock (GameDataInstance.instanceForLock) {
            if (DekiagariNo == 0) {
                if ( No >= ryouriKindMax ) {
                    // 範囲外は無効化する
                    return;
                }
                // Example: a count of itemMax - 1 plus 5 is cut back to itemMax, and a count of 0
                // minus 1 is raised back to 0.
                this.ryouri[No] += num;

                if (this.ryouri[No] > itemMax)//料理が最大数を超えないように
                    this.ryouri[No] = itemMax;

                if (this.ryouri[No] < 0)//料理が負の値にならないように
                    this.ryouri[No] = 0;
            } else if (DekiagariNo == 1) {
                if ( No >= seasonRyouriKindMax ) {
                    // 範囲外は無効化する
                    return;
                }
                this.ryouriS1[No] += num;

                if (this.ryouriS1[No] > itemMax)//料理が最大数を超えないように
                    this.ryouriS1[No] = itemMax;

                if (this.ryouriS1[No] < 0)//料理が負の値にならないように
                    this.ryouriS1[No] = 0;
            } else if (DekiagariNo == 2) {
                if ( No >= seasonRyouriKindMax ) {
                    // 範囲外は無効化する
                    return;
                }
                this.ryouriS2[No] += num;

                if (this.ryouriS2[No] > itemMax)//料理が最大数を超えないように
                    this.ryouriS2[No] = itemMax;

                if (this.ryouriS2[No] < 0)//料理が負の値にならないように
                    this.ryouriS2[No] = 0;
            } else if (DekiagariNo == 3) {
                if ( No >= seasonRyouriKindMax ) {
                    // 範囲外は無効化する
                    return;
                }
                this.ryouriS3[No] += num;

                if (this.ryouriS3[No] > itemMax)//料理が最大数を超えないように
                    this.ryouriS3[No] = itemMax;

                if (this.ryouriS3[No] < 0)//料理が負の値にならないように
                    this.ryouriS3[No] = 0;
            } else if (DekiagariNo == 4) {
                if ( No >= seasonRyouriKindMax ) {
                    // 範囲外は無効化する
                    return;
                }
                this.ryouriS4[No] += num;

                if (this.ryouriS4[No] > itemMax)//料理が最大数を超えないように
                    this.ryouriS4[No] = itemMax;

                if (this.ryouriS4[No] < 0)//料理が負の値にならないように
                    this.ryouriS4[No] = 0;
            } else if (DekiagariNo == 5) {
                // Recipe dishes are bounded by recipeKindMax rather than the seasonal limit.
                if ( No >= recipeKindMax ) {
                    // 範囲外は無効化する
                    return;
                }
                this.ryouriRecipe[No] += num;

                if (this.ryouriRecipe[No] > itemMax)//料理が最大数を超えないように
                    this.ryouriRecipe[No] = itemMax;

                if (this.ryouriRecipe[No] < 0)//料理が負の値にならないように
                    this.ryouriRecipe[No] = 0;
            }
        }
    }

    // デバッグ用
    public void DbgRyouriDrinkMax()
    {
        lock (GameDataInstance.instanceForLock) {
            for (int i = 0; i < ryouriKindMax; i++) {
                this.ryouri[i] = itemMax;
            }
            // Only the first seven recipe dish slots are filled, regardless of recipeKindMax.
            for (int i = 0; i < 7; i++) {
                this.ryouriRecipe[i] = itemMax;
            }
            for (int i = 0; i < seasonRyouriKindMax; i++) {
                this.ryouriS1[i] = itemMax;
            }
            for (int i = 0; i < seasonRyouriKindMax; i++) {
                this.ryouriS2[i] = itemMax;
            }
            for (int i = 0; i < seasonRyouriKindMax; i++) {
                this.ryouriS3[i] = itemMax;
            }
            for (int i = 0; i < seasonRyouriKindMax; i++) {
                this.ryouriS4[i] = itemMax;
            }
            for (int i = 0; i < drinkKindMax; i++) {
                this.drink[i] = itemMax;
            }
            for (int i = 0; i < exFoodKindMax; i++) {
                this.exFoodRecipe[i] = itemMax;
            }
        }
    }
    /// <summary>
    /// The caller supplies how many food and attribute slots to fill; both counts must stay within
    /// the array sizes.
    /// </summary>
    public void DbgShokuzaiMax(int shokuzaiMax, int zokuseiMax)
    {
        lock (GameDataInstance.instanceForLock) {
            for (int i = 0; i < shokuzaiMax; i++) {
                this.shokuzaiItem[i] = itemMax;
            }
            for (int i = 0; i < zokuseiMax; i++) {
                this.zokuseiItem[i] = itemMax;
            }
        }
    }

    /// <summary>
    /// 殿堂入り上限に設定
    /// </summary>
    public void DbgTekuMax()
    {
        lock (GameDataInstance.instanceForLock) {
            this.Teku = maxTeku;
        }
    }

    /// <summary>
    /// レシピ全公開デバッグ用
    /// </summary>
    public void DbgRecipekMax(RecipeDataList rdl)
    {
        lock (GameDataInstance.instanceForLock) {
            // Opens recipes for as many entries as rdl reports, so the info arrays must be at
            // least that long.
            for (int i = 0; i < rdl.RyouriNum; i++) {
                this.recipeRyouriInfo[i].IsOpen = true;
            }
            for (int i = 0; i < rdl.ExFoodNum; i++) {
                this.recipeExFoodInfo[i].IsOpen = true;
            }
        }
    }
    // もぐもぐにどのような吹き出しを出させるか決める
    public HukidashiCode.HukidashiType SelectHukidashiType()
    {
        // Returning from inside the lock releases it when the method exits.
        lock (GameDataInstance.instanceForLock) {
            return GetCurrentMogu().SelectHukidashiType(this);
        }
    }
    // もぐもぐの満腹度を常に変化させる
    public void updateManpuku()
    {
        lock (GameDataInstance.instanceForLock) {
            // Only hatched mogu (indices below MogumonNum) are updated, unlike MakimodoriCheck,
            // which walks every save slot.
            for (int i = 0; i < MogumonNum; i++) {
                mogu[i].updateManpuku(this);
            }
        }
    }
    // もぐもぐの近くにいすぎてないか？
    public void ManpukuCheck()
    {
        lock (GameDataInstance.instanceForLock) {
            // Runs each live mogu's own check with access to this UserData.
            for (int i = 0; i < MogumonNum; i++) {
                mogu[i].ManpukuCheck(this);
            }
        }
    }

    // 機関のボタンを押したらもぐもぐが健康度を増減
    public void AddKenkou(int i)
    {
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().AddKenkou(i);
        }
    }

    // もぐもぐ釜に表示する進化先能力値をもらう
    public ShinkaParamClass GetAfterParam(RyouriData r)
    {
        // Reads a preview for the pot display without taking the lock and without changing the
        // mogu.
        return GetCurrentMogu().GetAfterParam(r);
    }

    // もぐもぐ釜に表示する進化先満腹度をもらう
    public int GetAfterManzoku(RyouriData r)
    {
        return GetCurrentMogu().GetAfterManzoku(r);
    }

    // もぐもぐにさよならして孵化に戻る
    public void Nigasu()
    {
        // もぐもぐが1匹もいない時は無効化する
        if (MogumonNum <= 1) {
            // This test runs before the lock, and it leaves the last remaining mogu in place.
            return;
        }

        lock (GameDataInstance.instanceForLock) {
            // The mogu's No doubles as its list index, which holds because the loop at the end
            // renumbers every entry.
            int index = GetCurrentMogu().No;

            // もぐもぐ情報削除
            mogu.RemoveAt(index);
            // もぐもぐ追加
            Mogu m = new Mogu();
            // A freshly initialised mogu is appended so that the list keeps its length after
            // RemoveAt.
            m.InitData();
            mogu.Add(m);

            MogumonNum--;
            // Example: with 3 mogu and index 1 released, the list becomes old 0, old 2, blank, and
            // current moves to 0. If index 0 is released, currentMogu stays 0 and now points at
            // the former second mogu.
            if (index != 0) {
                SetCurrentMogu(index - 1);
            }

            // もぐもぐ番号を振り直すために全部チェック
            for (int i = 0; i < mogu.Count; i++) {
                // Renumbering makes each No equal its new position, so later GetCurrentMogu().No
                // lookups stay valid.
                mogu[i].No = i;
            }
        }
    }
    //------------------テクノを加算するメソッド----------
    public void AddTeku(int t)
    {
        //与えるテクノが負の数じゃないか確認
        if (t <= 0) {
            return;
        }

        // Example: with Teku at maxTeku - 10, adding 50 leaves Teku at maxTeku.
        lock (GameDataInstance.instanceForLock) {
            this.Teku += t;
            //テクノが最大値を超えないように
            if (this.Teku > maxTeku) {
                this.Teku = maxTeku;
            }
        }
    }

    //------------------テクノを減らすメソッド----------
    public void UseTeku(int t)
    {
        // Zero or negative amounts are ignored, so this cannot be used to add Teku.
        if (t <= 0) {
            return;
        }

        lock (GameDataInstance.instanceForLock) {
            this.Teku -= t;
            // Spending more than the balance leaves Teku at 0 instead of a negative value.
            if (this.Teku < 0) {
                // そんな馬鹿な
                this.Teku = 0;
            }
        }
    }

    // もぐもぐずかん
    public int GetMoguZukanNum()
    {
        // Counts opened entries over every egg × child cell of the collection grid.
        int numMoguzukan = 0;
        for (int i = 0; i < EggNumMax; i++) {
            for (int j = 0; j < EggMoguNumMax; j++) {
                if (moguZukanDataList.egg[i].mogu[j].IsMoguOpen()) {
                    numMoguzukan++;
                }
            }
        }
        return numMoguzukan;
    }

    // もぐもんずかんGUIを開く時に確認する
    public bool CheckCanSellCategory(UrumonoList.Category cate)
    {
        // データ未ロード時用
        if (systemScene.DrinkDataListProp == null) {
            // Returns false until all three master lists are loaded, because their counts bound
            // the loops below.
            return false;
        }
        if (systemScene.ItemDataListProp == null) {
            return false;
        }
        if (systemScene.RecipeExFoodDataListProp == null) {
            return false;
        }

        // Each branch returns true on the first non-zero stock in its category.
        if (cate == UrumonoList.Category.Drink) {
            for (int i = 0;
                 i < systemScene.DrinkDataListProp.Data.Count;
                 i++)
            {
                if (Drink[i] != 0) {
                    return true;
                }
            }
        } else if (cate == UrumonoList.Category.Zokusei) {
            for (int i = 0;
                 i < systemScene.ItemDataListProp.ZokuseiItemNum;
                 i++)
            {
                if (ZokuseiItem[i] != 0) {
                    return true;
                }
            }
        } else if(cate == UrumonoList.Category.ExFood) {
            for (int i = 0;
                 i < systemScene.RecipeExFoodDataListProp.Data.Count;
                 i++)
            {
                if (ExFoodRecipe[i] != 0) {
                    return true;
                }
            }
        } else {
            // Any category other than Drink, Zokusei or ExFood, including food, falls through to
            // the food array check.
            for (int i = 0;
                 i < systemScene.ItemDataListProp.ShokuzaiItemNum;
                 i++)
            {
                if (shokuzaiItem[i] != 0) {
                    return true;
                }
            }
        }
        return false;
    }

    // もぐもんずかん(売ることができるかどうか確認する)
    public bool CheckCanSell()
    {
        // データ未ロード時用
        if (systemScene.DrinkDataListProp == null) {
            return false;
        }
        if (systemScene.ItemDataListProp == null) {
            return false;
        }
        if (systemScene.RecipeExFoodDataListProp == null) {
            return false;
        }

        // Scans drinks, attribute items, food and extra foods in turn, stopping at the first held
        // item; recipe drinks are not scanned.
        for (int i = 0; i < systemScene.DrinkDataListProp.Data.Count; i++) {
            if (Drink[i] != 0) {
                return true;
            }
        }
        for (int i = 0;
             i < systemScene.ItemDataListProp.ZokuseiItemNum;
             i++)
        {
            if (ZokuseiItem[i] != 0) {
                return true;
            }
        }
        for (int i = 0;
             i < systemScene.ItemDataListProp.ShokuzaiItemNum;
             i++)
        {
            if (shokuzaiItem[i] != 0) {
                return true;
            }
        }
        for (int i = 0;
             i < systemScene.RecipeExFoodDataListProp.Data.Count;
             i++)
        {
            if (ExFoodRecipe[i] != 0) {
                return true;
            }
        }
        return false;
    }

    // ストーリーを開始する
    public bool SetStoryId(string storyId)
    {
        // The character after the last underscore marks an external bundle when it is "e". Without
        // an underscore p is -1, so the first character is tested instead. Example: "abcdef012_e"
        // gives isExt true.
        int p = storyId.LastIndexOf('_');
        string fileName = storyId;
        // The storyId must have at least one character after its last underscore.
        string isExtStr = storyId.Substring((p + 1), 1);

        bool isExt = false;
        if (isExtStr.CompareTo("e") == 0) {
            isExt = true;
        }
        Debug.Log("fileName = " + fileName);
        Debug.Log("isExtStr = " + isExtStr);
        string s = string.Empty;

        // マルチスレッドの場所なのでロックする
        lock (GameDataInstance.instanceForLock) {
            // The language folder is ja or en. External stories get the .xml.unity3d suffix, while
            // built-in ones use the bare id.
            if (!isExt) {
                if (LanguageChecker.IsJapanese) {
                    s = "ja/XML/" + fileName;
                } else {
                    s = "en/XML/" + fileName;
                }
            } else {
                if (LanguageChecker.IsJapanese) {
                    s = "ja/XML/" + fileName + ".xml.unity3d";
                } else {
                    s = "en/XML/" + fileName + ".xml.unity3d";
                }
            }

            // The length check comes after the path is built but before storyInfo is written, so a
            // short id returns false and leaves the current story untouched.
            if (fileName.Length < 9) {
                return false;
            }
            // Characters at indices 6 to 8 select the image data, e.g. "abcdef012_e" gives "012".
            string storyNo = fileName.Substring(6, 3); // 7~9文字目
            string s2 = string.Empty;
            if (!isExt) {
                // Built-in stories read image data from EventData, and external ones from an XML
                // bundle.
                s2 = "common/EventData/storyImgData_" + storyNo;
            } else {
                s2 = "common/XML/storyImgData_" + storyNo + ".xml.unity3d";
            }
            Debug.Log("SetStoryId "
                      + " eventPath : " + fileName
                      + "  eventCgsPath : " + s2
                      + "  isExt : " + isExt);
            // isEmpty is cleared only after every field is set, all inside the lock.
            storyInfo.eventId = fileName;
            storyInfo.isExt = isExt;
            storyInfo.eventPath = s;
            storyInfo.eventCgsPath = s2;
            storyInfo.isEmpty = false;
            // The memory gallery is updated from the story just stored in storyInfo.
            SetOmoide();
        }

        return true;
    }

    // 思い出ギャラリーが引数に応じて更新される
    public void SetOmoide()
    {
        // Compares the current story id with the last story of each memory entry, so a memory
        // opens only when its final story is started.
        MemoryDataList mdl = systemScene.MemoryDataListProp;
        CStory ev = GetEventInfo();
        Debug.Log("ev.eventId = " + ev.eventId);
        for (int i = 0; i < mdl.Data.Count; i++) {
            if (ev.eventId.CompareTo(mdl.Data[i].GetLastStoryId()) == 0) {
                int MomoideNo = mdl.Data[i].No;
                // Only an entry still in the Unkwown state changes, so replaying a story neither
                // counts again nor re-checks achievements.
                if (MemorySaveDataList[MomoideNo].State ==
                        MemorySaveData.MemoryState.Unkwown) {
                    // New marks a memory as unseen in the gallery. OmoideCount then feeds
                    // achievements 107 to 110 at 3, 5, 10 and QuestNumMax.
                    MemorySaveDataList[MomoideNo].State =
                        MemorySaveData.MemoryState.New;
                    Debug.Log("MemorySaveDataList[" + MomoideNo + "]"
                              + " -> New");
                    // 思い出ギャラリー実績判定
                    AddOmoideCount();
                    // 思い出閲覧回数実績判定
                    AchievementCode.AchievementCheck(this, 107, () => {
                                        return OmoideCount >= 3;
                                    });
                    // 思い出閲覧回数実績判定
                    AchievementCode.AchievementCheck(this, 108, () => {
                                        return OmoideCount >= 5;
                                    });
                    // 思い出閲覧回数実績判定
                    AchievementCode.AchievementCheck(this, 109, () => {
                                        return OmoideCount >= 10;
                                    });
                    // 思い出閲覧回数実績判定
                    AchievementCode.AchievementCheck(this, 110, () => {
                                        return OmoideCount >= QuestNumMax;
                                    });
                }
            }
        }
    }
    // 現在のストーリー情報を取得する
    public CStory GetEventInfo()
    {
        // Returns the storyInfo field that SetStoryId fills and SetOmoide reads.
        return this.storyInfo;
    }

    // 満腹度消費
    public void UseManpuku(int i)
    {
        lock (GameDataInstance.instanceForLock) {
            GetCurrentMogu().UseManpuku(i);
        }
    }

    /// <summary>
    /// Maps the debug flag to an exploration time in seconds. -1 means no override, and any flag
    /// other than Default, _1Sec or _30Sec gives 360.
    /// </summary>
    public int DbgGetTansakuSec()
    {
        // デフォルト
        if (DbgTansakuFlg == EnumDbgTansakuTime.Default) {
            return -1;
        }

        // 1秒
        if (DbgTansakuFlg == EnumDbgTansakuTime._1Sec) {
            return 1;
        }
        // 30秒
        if (DbgTansakuFlg == EnumDbgTansakuTime._30Sec) {
            return 30;
        }
        // 6分
        return 360;
    }

    // 鍋に具材を入れる
    // レシピに必要なだけ、所持数の範囲で入れる
    public void ShokuzaiTounyuu(string recipeId, RecipeDataList rdl,
                                ItemDataList idl)
    {
        // レシピデータを取得
        RecipeData rd = rdl.getData(recipeId);
        // num is the count the recipe asks for in the current slot and is reassigned on each pass.
        int num = 0;           // レシピの指定してある食材の個数

        string shokuzaiId = string.Empty;

        lock (GameDataInstance.instanceForLock) {
            // The pot has six slots, matched one to one with the recipe's six ingredient entries.
            for (int i = 0; i < 6; i++) {
                shokuzaiId = rd.shokuzaiData[i].id;
                // Slots whose ids are not in the item list, such as empty recipe entries, are
                // skipped.
                ItemData itemData = idl.getData(shokuzaiId);
                if (itemData == null) {
                    // アイテムのid配列に食材がないので飛ばす
                    continue;
                }

                // Holdings are read from the food array, so recipe ingredients are treated as food
                // items.
                int itemNo = itemData.ItemNo;
                // 食材アイテムをもらう
                int holdNum = shokuzaiItem[itemNo];

                // Shortfall is the required count minus what the slot already holds. Example:
                // recipe needs 3, pot has 1, player holds 5, so 2 are moved; holding only 1 moves
                // 1.
                num = rd.shokuzaiData[i].num;
                // レシピから何個投入を要求されているかにより、
                // 不足分を計算する
                int dekiagariNoMitushiNum
                    = num - GetNakamiNum(rd, i);

                // 要求値もしくは所持数のどっちか少ない方に合わせる
                int usingNum
                    = Mathf.Min(holdNum, dekiagariNoMitushiNum);

                // 食材を減らす
                UseItem(shokuzaiId, usingNum, idl);
                // 食材を入れる
                tounyuu(rd, i, usingNum);
            }
        }
    }

    // 鍋の中の食材の数を取得
    public int GetNakamiNum(RecipeData rd, int nakamiNo)
    {
        // Out-of-range slots return -1; rd does not affect the result.
        if (nakamiNo < 0 || nakamiNo >= 6) {
            return -1;
        }
        return nabe.nakami[nakamiNo];
    }
    /// <summary>
    /// Adds to one pot slot and caps it at nabeNakamiMax.
    /// </summary>
    private void tounyuu(RecipeData rd, int nakamiNo, int num)
    {
        lock (GameDataInstance.instanceForLock) {
            nabe.nakami[nakamiNo] += num;
            if (nabe.nakami[nakamiNo] > nabeNakamiMax) {
                nabe.nakami[nakamiNo] = nabeNakamiMax;
            }
        }
    }

    /// <summary>
    /// Resets the selected recipe to -1 and empties the pot. The ingredients already put in are
    /// discarded, not returned to stock.
    /// </summary>
    public void CancelNabe(RecipeData rd)
    {
        CurrentRecipe = -1;
        ClearNabe();
    }

    public void ClearNabe()
    {
        lock (GameDataInstance.instanceForLock) {
            for (int i = 0; i < 6; i++) {
                nabe.nakami[i] = 0;
            }
        }
    }

    /// <summary>
    /// Reads the pot without locking; true only when all six slots are zero or less.
    /// </summary>
    public bool IsNabeEmpty()
    {
        for(int i = 0; i < 6; i++){
            if(nabe.nakami[i] > 0){
                return false;
            }
        }
        return true;
    }

    public bool IsCanTounyuu(RecipeData rd, ItemDataList idl)
    {
        for (int i = 0; i < 6; i++) {
            RecipeShokuzaiData sd = rd.shokuzaiData[i];
            // Slots whose required count is zero or less do not need filling.
            if (sd.num <= 0) {
                // 入れるものないので飛ばす
                continue;
            }

            // レシピで指定した投入要求数
            int num = sd.num;
            // 現在すでに鍋に投入されている数
            int nakamiNum = GetNakamiNum(rd, i);
            // 選択肢に出てきている具材を現在どれぐらい持っているか
            int hasNum = GetItemNum(sd.id, idl);

            // 不足数と所持数の少ない方
            int sabun = Mathf.Min(num - nakamiNum, hasNum);
            // True as soon as one slot both lacks ingredients and has stock available, matching
            // the amount ShokuzaiTounyuu would move.
            if (sabun > 0) {
                return true;
            }
        }
        return false;
    }
    private bool isCanCreateRecipeMenu(RecipeData rd)
    {
        // Every slot must hold at least its required count; extra ingredients are allowed.
        for (int i = 0; i < 6; i++) {
            if (rd.shokuzaiData[i].num > nabe.nakami[i]) {
                return false;
            }
        }
        return true;
    }

    // 鍋の中に要求分の食材が入っているかチェックして作る
    public bool TryCreateRecipeMenu(RecipeData rd)
    {	
        // The readiness test runs before the lock is taken.
        if (!isCanCreateRecipeMenu(rd)) {
            return false;
        }

        lock (GameDataInstance.instanceForLock) {
            // The pot is emptied first, so the ingredients are consumed before the product is
            // added.
            ClearNabe();
            // Dish recipes add through the encoded DekiagariNo, while other recipe types go
            // through AddItem, whose fallback lookups resolve r_dr and r_ex ids.
            if (RecipeDataList.GetRecipeType(rd.Id)
                    == RecipeDataList.RecipeType.Ryouri)
            {
                addRyouri(rd.DekiagariNo, 1);
            } else {
                AddItem(rd.Id, 1, systemScene.ItemDataListProp);
            }
            return true;
        }
    }

    // レシピ登場クエストをチェック
    public void EventClearCheckRecipe(EventDataParentList edlp, string recipeId)
    {
        // Checks each quest in the Doing state against a recipe that has just been cooked.
        lock (GameDataInstance.instanceForLock) {
            for (int i = 0; i < EventNumMax; i++) {
                for (int j = 0; j < QuestNumMax; j++) {
                    //現在挑戦中のクエストのみチェック
                    if (eventSaveData[i].Quest[j].State
                            == CQuest.OpenState.Doing)
                    {
                        EventDataList edl = edlp.GetData(i);
                        if (edl == null) {
                            continue;
                        }
                        EventData e = edl.getData(j);
                        if (e == null) {
                            continue;
                        }

                        // ClearConditions has the form type:argument; the type string before the
                        // colon selects the condition kind.
                        string[] str = e.ClearConditions.Split(new char[] { ':' });
                        AppHelper.EventClearConditionType type
                            = AppHelper.GetEventClearConditionType(str[0]);

                        if (type == AppHelper.EventClearConditionType.Recipe) {
                            // For Recipe conditions the argument must equal the cooked recipe id
                            // exactly.
                            if (str[1].CompareTo(recipeId) == 0) {
                                eventSaveData[i].Quest[j].SetClear();
                                // Index 1 of the comma-separated Story list is the story played on
                                // clearing.
                                SetStoryFromEventData(e.Story, 1);
                                Debug.Log("CLEAR???????????????("
                                          + i + ")-(" + j + ")"
                                          );
                                // メインクエストを全クリすれば次のステージへ行ける
                                if (e.IsKey) {
                                    // A cleared key quest marks the whole event as cleared.
                                    eventSaveData[i].IsClear = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    // もぐもぐを機関に預ける
    public void Kikan(ItemDataList itemDataList)
    {
        // もぐもぐが持ち帰った手に入れたアイテムを帰宅時に追加
        Mogu m = GetCurrentMogu();

        // The four goods of the expedition map are added with the counts the mogu brought back.
        // Empty slots have count 0, which AddItem ignores.
        AddItem(systemScene.MapDataListProp.getData(
                    m.HakensakiId).get1 ,
                m.GetHakenItemNum[0],
                itemDataList);
        AddItem(systemScene.MapDataListProp.getData(
                        m.HakensakiId).get2 ,
                m.GetHakenItemNum[1],
                itemDataList);
        AddItem(systemScene.MapDataListProp.getData(
                        m.HakensakiId).get3 ,
                m.GetHakenItemNum[2],
                itemDataList);
        AddItem(systemScene.MapDataListProp.getData(
                        m.HakensakiId).get4 ,
                m.GetHakenItemNum[3],
                itemDataList);

        // A negative value means no attribute item was found.
        if (m.GetZokuseiItem >= 0) {
            int geidNo = m.GetZokuseiItem + 1;
            // The zero-based index becomes a one-based, three-digit id, e.g. 4 becomes
            // "at_stuff_005".
            string geidStr = string.Format("at_stuff_{0:000}", geidNo);
            AddItem(geidStr,
                    1,
                    itemDataList);
        }
    }

    // クエストクリア条件判定
    public void EventClearCheck(EventDataParentList edlp)
    {
        lock (GameDataInstance.instanceForLock) {
            for (int i = 0; i < EventNumMax; i++) {
                for (int j = 0; j < QuestNumMax; j++) {
                    //現在挑戦中のクエストのみチェック
                    if (eventSaveData[i].Quest[j].State
                        == CQuest.OpenState.Doing) {

                        EventDataList edl = edlp.GetData(i);
                        if (edl == null) {
                            continue;
                        }
                        EventData e = edl.getData(j);
                        if (e == null) {
                            continue;
                        }

                        string[] str = e.ClearConditions.Split(new char[] { ':' });
                        AppHelper.EventClearConditionType type
                            = AppHelper.GetEventClearConditionType(str[0]);

                        // Quests with an Init condition are cleared on the first check while they
                        // are Doing; unlike recipe clears, no story is set.
                        if (type == AppHelper.EventClearConditionType.Init) {
                            // クエストクリア判定付加
                            eventSaveData[i].Quest[j].SetClear();
                            Debug.Log("CLEAR???????????????("
                                      + i + ")-(" + j + ")"
                                      );
                            // メインクエストを全クリすれば次のステージへ行ける
                            if (e.IsKey) {
                                eventSaveData[i].IsClear = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks entry no from a comma-separated story list and starts it; returns false when the entry
    /// is missing or blank.
    /// </summary>
    public bool SetStoryFromEventData(string str, int no)
    {
        Debug.Log(str);
        // Example: "s1,s2" with no 1 picks "s2"; "s1," with no 1 gives an empty entry and returns
        // false.
        string[] split = str.Split(new char[] { ',' });
        if (no >= split.Length) {
            Debug.Log("Error @ Story array length = "
                      + split.Length + ", no = " + no);
            return false;
        }
        string s = split[no];
        if (s == string.Empty) {
            // データ無し
            return false;
        }
        // The story is set on the user data returned by AppHelper.GetUserData(), not necessarily
        // this instance. SetStoryId's own result is ignored, so true is returned even if it
        // rejects the id.
        AppHelper.GetUserData().SetStoryId(s);
        return true;
    }
}
