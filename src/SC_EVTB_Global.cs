/*
 * Holds game state in statics. Most properties read and write PlayerPrefs under a fixed key on
 * every access and fall back to a default until a value is saved. A few plain static fields are
 * not persisted and reset on each launch. These are the enemy and buy modes, the tutorial flag,
 * the fort buy count, the ad counter and the enemy list. The fort price table is built once,
 * stored as text, and parsed back into a shared dictionary on every read.
 */
using System.Collections.Generic;
using UnityEngine;

public class SC_EVTB_Global
{
    public enum ENEMYSTATE
    {
        Sort,
        Random,
        People,
    }
    /// <summary>
    /// This mode and buyState live only in memory, so each launch starts at Random and Money.
    /// </summary>
    public static ENEMYSTATE enemyState = ENEMYSTATE.Random;

    public enum BUYSTATE
    {
        Money,
        Free,
        CostStar,
    }
    public static BUYSTATE buyState = BUYSTATE.Money;
    //是否是第一次体验
    public static bool isTutorial = false;
    //第一次打开游戏
    private static string FirstGame = "FirstGame";
    /// <summary>
    /// The value reads 0 until something stores another value.
    /// </summary>
    public static int firstGame
    {
        get
        {
            return PlayerPrefs.GetInt(FirstGame, 0);
        }
        set
        {
            PlayerPrefs.SetInt(FirstGame, value);
        }
    }
    //音效开关
    private static string AudioSwitch = "AudioSwitch";
    /// <summary>
    /// The default of 1 means on. BattleController plays the shot sound only when this is 1.
    /// </summary>
    public static int audioSwitch
    {
        get
        {
            return PlayerPrefs.GetInt(AudioSwitch, 1);
        }
        set
        {
            PlayerPrefs.SetInt(AudioSwitch, value);
        }
    }
    //当前金币数
    private static string PlayerCoin = "PlayerCoin";
    /// <summary>
    /// A fresh install starts with 2500.
    /// </summary>
    public static int playerCoin
    {
        get
        {
            return PlayerPrefs.GetInt(PlayerCoin, 2500);
        }
        set
        {
            PlayerPrefs.SetInt(PlayerCoin, value);
        }
    }
    //当前钻石数
    private static string PlayerStar = "PlayerStar";
    /// <summary>
    /// A fresh install starts with 3.
    /// </summary>
    public static int playerStar
    {
        get
        {
            return PlayerPrefs.GetInt(PlayerStar, 3);
        }
        set
        {
            PlayerPrefs.SetInt(PlayerStar, value);
        }
    }
    //离线收益
    private static string OfflineReward = "OfflineReward";
    public static int offlineReward
    {
        get
        {
            return PlayerPrefs.GetInt(OfflineReward, 1);
        }
        set
        {
            PlayerPrefs.SetInt(OfflineReward, value);
        }
    }
    //当前玩家等级
    private static string PlayerSegmentLevel = "PlayerSegmentLevel";
    /// <summary>
    /// The level starts at 1. It also feeds the default in currentSegmentUpgradeNum and the result
    /// of totalSaveMoney.
    /// </summary>
    public static int playerSegmentLevel
    {
        get
        {
            return PlayerPrefs.GetInt(PlayerSegmentLevel, 1);
        }
        set
        {
            PlayerPrefs.SetInt(PlayerSegmentLevel, value);
        }
    }

    //当前经验进度
    private static string CurrentSegmentNum = "CurrentSegmentNum";
    public static int currentSegmentNum
    {
        get
        {
            return PlayerPrefs.GetInt(CurrentSegmentNum, 0);
        }
        set
        {
            PlayerPrefs.SetInt(CurrentSegmentNum, value);
        }
    }
    //升级下一级需要的经验数量
    private static string CurrentSegmentUpgradeNum = "CurrentSegmentUpgradeNum";
    /// <summary>
    /// The level formula applies only while nothing is stored. Once any value is saved under this
    /// key, that value is returned at every level.
    /// </summary>
    public static int currentSegmentUpgradeNum
    {
        get
        {
            if (playerSegmentLevel==1)
            {
                return PlayerPrefs.GetInt(CurrentSegmentUpgradeNum, 500);
            }
            else
            {
                // For level L above 1, the default is 150 × (L+48) × (L-1)². Level 2 gives 150 ×
                // 50 × 1 = 7500, and level 3 gives 150 × 51 × 4 = 30600.
                return PlayerPrefs.GetInt(CurrentSegmentUpgradeNum, 150 * (playerSegmentLevel + 48) * (playerSegmentLevel-1) * (playerSegmentLevel-1));
            }
        }
        set
        {
            PlayerPrefs.SetInt(CurrentSegmentUpgradeNum, value);
        }
    }

    //存储金币数量
    private static string CurrentSaveMoney = "CurrentSaveMoney";
    public static int currentSaveMoney
    {
        get
        {
            return PlayerPrefs.GetInt(CurrentSaveMoney, 0);
        }
        set
        {
            PlayerPrefs.SetInt(CurrentSaveMoney, value);
        }

    }
    /// <summary>
    /// This value is not stored. It is worked out from the level on every read, so level 3 gives
    /// 30000.
    /// </summary>
    public static int totalSaveMoney
    {
        get
        {
            return playerSegmentLevel * 10000;
        }

    }
    //炮弹加速
    private static string SpeedDouble = "SpeedDouble";
    /// <summary>
    /// A value of 1 halves the turret firing interval. BattleController reads this flag only when
    /// it restarts firing.
    /// </summary>
    public static int speedDouble
    {
        get
        {
            return PlayerPrefs.GetInt(SpeedDouble, 0);
        }
        set
        {
            PlayerPrefs.SetInt(SpeedDouble, value);
        }
    }
    //UFO已经金额
    private static string UFOMoney = "UFOMoney";
    /// <summary>
    /// This counter and the three below default to 0.
    /// </summary>
    public static int ufoMoney
    {
        get
        {
            return PlayerPrefs.GetInt(UFOMoney, 0);
        }
        set
        {
            PlayerPrefs.SetInt(UFOMoney, value);
        }
    }
    //自动合成
    private static string AutoComposite = "AutoComposite";
    public static int autoComposite
    {
        get
        {
            return PlayerPrefs.GetInt(AutoComposite, 0);
        }
        set
        {
            PlayerPrefs.SetInt(AutoComposite, value);
        }
    }
    //折扣等级
    private static string DisCountLevel = "DisCountLevel";
    public static int disCountLevel
    {
        get
        {
            return PlayerPrefs.GetInt(DisCountLevel, 0);
        }
        set
        {
            PlayerPrefs.SetInt(DisCountLevel, value);
        }
    }
    //强化等级
    private static string StrengethenLevel = "StrengethenLevel";
    public static int strengethenLevel
    {
        get
        {
            return PlayerPrefs.GetInt(StrengethenLevel, 0);
        }
        set
        {
            PlayerPrefs.SetInt(StrengethenLevel, value);
        }
    }
    //要塞最大等级
    private static string FortMaxLevel = "FortMaxLevel";
    /// <summary>
    /// Both fort levels default to 1.
    /// </summary>
    public static int fortMaxLevel
    {
        get
        {
            return PlayerPrefs.GetInt(FortMaxLevel, 1);
        }
        set
        {
            PlayerPrefs.SetInt(FortMaxLevel, value);
        }
    }
    //要塞购买的开始等级
    private static string FortHomeBuyLevel = "FortHomeBuyLevel";
    public static int fortHomeBuyLevel
    {
        get
        {
            return PlayerPrefs.GetInt(FortHomeBuyLevel, 1);
        }
        set
        {
            PlayerPrefs.SetInt(FortHomeBuyLevel, value);
        }
    }

    /// <summary>
    /// This count is kept in memory only and is 0 after each launch.
    /// </summary>
    public static int FortBuyNumbers = 0;
    //要塞等级价格
    private static string FortBuyCost = "FortBuyCost";
    /// <summary>
    /// The getter and setter share this dictionary. Every read clears and refills it, so edits to a
    /// returned reference are lost at the next read unless the setter stores them first.
    /// </summary>
    private static Dictionary<int, int> fortCost = new Dictionary<int, int>();
    public static Dictionary<int, int> fortBuyCost
    {
        get
        {
            // The stored text is "0" only when the key is missing, which happens on the first
            // read.
            if (PlayerPrefs.GetString(FortBuyCost, "0") == "0")
            {
                fortCost.Clear();
                fortCost.Add(1, 100);
                for (int i = 2; i < 51; i++)
                {
                    // Level 1 costs 100 and levels 2 to 50 cost 750 × (level-1)². Level 2 costs
                    // 750 and level 10 costs 60750.
                    fortCost.Add(i, 750 * (i - 1) * (i - 1));
                }
                string costText = "";
                for (int i = 1; i <= fortCost.Count; i++)
                {
                    // Entries are stored as "key,value." in sequence, for example
                    // "1,100.2,750.3,3000.".
                    costText += i + "," + fortCost[i] + ".";
                }
                PlayerPrefs.SetString(FortBuyCost, costText);
                return fortCost;
            }
            else
            {
                fortCost.Clear();
                // Splitting on '.' leaves an empty last entry, which the check below skips.
                // int.Parse throws on malformed text, and Add throws on a repeated key.
                string[] entries = PlayerPrefs.GetString(FortBuyCost, "0").Split('.');
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i] != "")
                    {
                        string[] pair = entries[i].Split(',');
                        int key = int.Parse(pair[0]);
                        int value = int.Parse(pair[1]);
                        fortCost.Add(key, value);
                    }
                }
                return fortCost;
            }
        }
        set
        {
            string costText = "";
            // The setter writes out the assigned dictionary, looking up keys 1 through
            // Count. The keys must run without gaps from 1, or the lookup throws.
            for (int i = 1; i <= value.Count; i++)
            {
                costText += i + "," + value[i] + ".";
            }
            PlayerPrefs.SetString(FortBuyCost, costText);
        }
    }

    /// <summary>
    /// BottonFort0 to BottonFort9 and TopFort0 to TopFort4 each store one int under a key equal to
    /// their own name, with a default of 0.
    /// </summary>
    public static int BottonFort0
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort0", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort0", value);
        }
    }
    public static int BottonFort1
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort1", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort1", value);
        }
    }
    public static int BottonFort2
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort2", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort2", value);
        }
    }
    public static int BottonFort3
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort3", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort3", value);
        }
    }
    public static int BottonFort4
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort4", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort4", value);
        }
    }
    public static int BottonFort5
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort5", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort5", value);
        }
    }
    public static int BottonFort6
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort6", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort6", value);
        }
    }
    public static int BottonFort7
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort7", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort7", value);
        }
    }
    public static int BottonFort8
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort8", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort8", value);
        }
    }
    public static int BottonFort9
    {
        get
        {
            return PlayerPrefs.GetInt("BottonFort9", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BottonFort9", value);
        }
    }

    public static int TopFort0
    {
        get
        {
            return PlayerPrefs.GetInt("TopFort0", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TopFort0", value);
        }
    }

    public static int TopFort1
    {
        get
        {
            return PlayerPrefs.GetInt("TopFort1", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TopFort1", value);
        }
    }
    public static int TopFort2
    {
        get
        {
            return PlayerPrefs.GetInt("TopFort2", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TopFort2", value);
        }
    }
    public static int TopFort3
    {
        get
        {
            return PlayerPrefs.GetInt("TopFort3", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TopFort3", value);
        }
    }
    public static int TopFort4
    {
        get
        {
            return PlayerPrefs.GetInt("TopFort4", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TopFort4", value);
        }
    }
    public static bool isAds = false;
    /// <summary>
    /// GiftController counts taps here and resets the count to 0 at 5. Like isAds, it is not saved.
    /// </summary>
    public static int AdsNumbers = 0;

    /// <summary>
    /// The list lives as long as the app does. Entries stay in it until removed, even after their
    /// GameObjects are destroyed.
    /// </summary>
    public static List<GameObject> enemies = new List<GameObject>();
}
