/*
 * Reports achievements through BCUtility.UnlockAchievement: AchievementCheck reports one id whose
 * save data is not yet clear once its condition holds, and AllAchievementPost reports again every
 * id from 0 to 126 already marked clear.
 */
using System;
using UnityEngine;

// 実績達成判定を行います
public static class AchievementCode
{
    public static void AchievementCheck(UserData userData, int id, Func<bool> func)
    {
        // The condition delegate is evaluated only for ids not yet clear, because && stops at the
        // first false.
        if (userData.AchievementSaveDataProp.GetAchievementIsClear(id) == false &&
            func() == true)
        {
            BCUtility.UnlockAchievement(id);
        }
    }

    public static void AllAchievementPost(UserData userData)
    {
        for (int i = 0; i < 127; i++)
        {
            if (userData.AchievementSaveDataProp.GetAchievementIsClear(i) == true)
            {
                BCUtility.UnlockAchievement(i);
            }
        }
    }
}
