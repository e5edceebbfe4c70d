/*
 * Holds the fixed catalog of achievement entries and routes game events to them. Each entry names
 * an achievement asset in Resources and its ArchievementType, and the asset is loaded and
 * daily-reset on first access. Event methods add a count to every entry of one type and report
 * whether any unclaimed entry just reached its target; hasUnClaimedAchievement tells the buttons
 * whether to highlight. An entry's position in list is its achievementID in the popup, and within
 * a type, list order is the order in which tiers are offered.
 */
using UnityEngine;
using System.Linq;
using System;

public class ArchievementList
{
    #region Singleton
    static ArchievementList _instance;
    /// <summary>
    /// Created lazily on first access and kept for the rest of the run.
    /// </summary>
    public static ArchievementList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ArchievementList();
            }
            return _instance;
        }
    }
    #endregion
    [Serializable]
    public class ArchievementInfo
    {
        public string scriptName;
        public int type;
        ArchievementInterface _achievement;
        /// <summary>
        /// Loads the asset named scriptName from Resources on first read and runs its init, which
        /// applies the daily reset. Later reads return the cached asset, so init runs once per
        /// entry per run.
        /// </summary>
        public ArchievementInterface achievement
        {
            get
            {
                if (_achievement == null)
                {
                    _achievement = Resources.Load<ArchievementInterface>(scriptName);
                    _achievement.init();
                }
                return _achievement;
            }
        }
    }
    /// <summary>
    /// Eighteen entries across seven types; reordering them changes achievementID values and which
    /// tier of a type is shown first.
    /// </summary>
    public ArchievementInfo[] list = new ArchievementInfo[]
    {
        new ArchievementInfo
        {
            scriptName = "KillEnemyArchievement50",
            type = (int)ArchievementType.KillEnemy
        },
        new ArchievementInfo
        {
            scriptName = "KillEnemyArchievement150",
            type = (int)ArchievementType.KillEnemy
        },
        new ArchievementInfo
        {
            scriptName = "KillEnemyArchievement500",
            type = (int)ArchievementType.KillEnemy
        },

         new ArchievementInfo
        {
            scriptName = "HeadshotArchievement30",
            type = (int)ArchievementType.Headshot
        },
        new ArchievementInfo
        {
            scriptName = "HeadshotArchievement150",
            type = (int)ArchievementType.Headshot
        },
        new ArchievementInfo
        {
            scriptName = "HeadshotArchievement500",
            type = (int)ArchievementType.Headshot
        },
          new ArchievementInfo
        {
            scriptName = "HighScoreArchievement2",
            type = (int)ArchievementType.HighScore
        },
        new ArchievementInfo
        {
            scriptName = "HighScoreArchievement10",
            type = (int)ArchievementType.HighScore
        },
          new ArchievementInfo
        {
            scriptName = "UseItemArchievement10",
            type = (int)ArchievementType.UseItem
        },
        new ArchievementInfo
        {
            scriptName = "UseItemArchievement30",
            type = (int)ArchievementType.UseItem
        },
        new ArchievementInfo
        {
            scriptName = "UseItemArchievement50",
            type = (int)ArchievementType.UseItem
        },
        new ArchievementInfo
        {
            scriptName = "UseItemArchievement100",
            type = (int)ArchievementType.UseItem
        },
          new ArchievementInfo
        {
            scriptName = "PlayTwoPlayerModeArchievement5",
            type = (int)ArchievementType.PlayTwoPlayerMode
        },
        new ArchievementInfo
        {
            scriptName = "PlayTwoPlayerModeArchievement20",
            type = (int)ArchievementType.PlayTwoPlayerMode
        },
        new ArchievementInfo
        {
            scriptName = "PlayTwoPlayerModeArchievement50",
            type = (int)ArchievementType.PlayTwoPlayerMode
        },
          new ArchievementInfo
        {
            scriptName = "UseWeaponKillEnemyArchievement30",
            type = (int)ArchievementType.UseWeaponKillEnemy
        },
        new ArchievementInfo
        {
            scriptName = "UseWeaponKillEnemyArchievement100",
            type = (int)ArchievementType.UseWeaponKillEnemy
        },
        new ArchievementInfo
        {
            scriptName = "BuyCoinsAchievement",
            type = (int)ArchievementType.BuyCoins
        }
    };
    /// <summary>
    /// Reading achievement here loads every asset; returns true as soon as one entry has reached
    /// its target and has not been claimed today.
    /// </summary>
    public bool hasUnClaimedAchievement()
    {
        foreach (var archInfo in list)
        {
            if (!archInfo.achievement.isPickedRewardToday() && archInfo.achievement.value.getValue() >= archInfo.achievement.targetCount)
            {
                return true;
            }
        }
        return false;
    }
    public bool addKillEnemyArchievement(int count)
    {
        return addAchievementCount(count, (int)ArchievementType.KillEnemy);
    }
    public bool addHeadshotArchievement(int count)
    {
        return addAchievementCount(count, (int)ArchievementType.Headshot);
    }
    public bool addHighScoreArchievement(int count)
    {
        return addAchievementCount(count, (int)ArchievementType.HighScore);
    }
    public bool addUseItemArchievement(int count)
    {
        return addAchievementCount(count, (int)ArchievementType.UseItem);
    }
    public bool addPlayTwoPlayerModeArchievement(int count)
    {
        return addAchievementCount(count, (int)ArchievementType.PlayTwoPlayerMode);
    }
    public bool addWeaponKillEnemyAchievement(int count)
    {
        return addAchievementCount(count, (int)ArchievementType.UseWeaponKillEnemy);
    }
    public int AchievementWeaponKillEnemy()
    {
        // Takes the first UseWeaponKillEnemy entry. Every asset instance builds weaponID with the
        // fixed key "Achievement_WeaponID", so both entries of that type read the same stored
        // weapon index.
        UseWeaponKillEnemyArchievement useWeapon = list.Where(
                achievementInfo => achievementInfo.type == (int)ArchievementType.UseWeaponKillEnemy)
            .FirstOrDefault()
            .achievement as UseWeaponKillEnemyArchievement;
        
        return useWeapon.weaponID.getValue();
    }
    public bool addBuyCoinsAchievement(int count)
    {
        bool result = addAchievementCount(count, (int)ArchievementType.BuyCoins);
        // Unlike the other add methods, this one also refreshes the highlight on every achievement
        // button.
        AchievementButtonController.UpdateButton();
        return result;
    }

    /// <summary>
    /// Every entry of the given type gets the same count, since each tier keeps its own counter.
    /// The result is true only when an entry not claimed today crosses its target on this call:
    /// with target 50, value 48 and count 3, 48 &lt; 50 and 51 &gt;= 50 give true, and the next
    /// call starts at 51 and gives false.
    /// </summary>
    bool addAchievementCount(int count, int type)
    {
        ArchievementInfo[] archievementList = list.Where(archInfo => archInfo.type == type).ToArray();
        bool canRewardClaim = false;
        foreach (var archInfo in archievementList)
        {
            float previousValue = archInfo.achievement.value.getValue();
            archInfo.achievement.addCount(count);
            if (!archInfo.achievement.isPickedRewardToday())
            {
                if (archInfo.achievement.value.getValue() >= archInfo.achievement.targetCount &&
                    previousValue < archInfo.achievement.targetCount)
                {
                    canRewardClaim = true;
                }
            }
        }
        return canRewardClaim;

    }
}

/// <summary>
/// Member order fixes the int stored in ArchievementInfo.type, and the popup row shows type + 1, so
/// KillEnemy appears as 1 and BuyCoins as 7.
/// </summary>
public enum ArchievementType
{
    KillEnemy,
    Headshot,
    HighScore,
    UseItem,
    PlayTwoPlayerMode,
    UseWeaponKillEnemy,
    BuyCoins
}
