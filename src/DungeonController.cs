/*
 * Tracks the dungeon wave number and builds each wave's enemies, battlefield settings and crown
 * and gold reward total. One instance is kept in a static field: Start stores it, Instance creates
 * a GameObject when none exists, and OnDestroy clears it. OnDestroy also drops the BattleOver
 * subscription that advances the wave after each win. Every fifth wave is a boss wave, for which
 * RandomizeField sets region 99 and GenerateRandomEnemies fields one boss instead of four enemies.
 * Stat multipliers grow with the wave, and CalculateRewards sums the rewards of every cleared
 * wave.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

using System.Collections.Generic;

public class DungeonController : MonoBehaviour
{
    private static DungeonController instance;

    /// <summary>
    /// ID list, boss info must only be updated here
    /// </summary>
    private static readonly List<int> BossesID = new List<int>
    {
		18, //glen
        21, // zuten
        20, // wym
		27  // aeker
    };

    /// <summary>
    /// Keyed by wave number; CalculateRewards adds Key to crowns and Value to gold, and every fifth
    /// entry holds the larger boss-wave reward.
    /// </summary>
    public static readonly Dictionary<int, KeyValuePair<int, int>> RewardTable = new Dictionary<int, KeyValuePair<int, int>>
    {
        {0, new KeyValuePair<int, int>(0, 0)}, // null
        // 2
        {1, new KeyValuePair<int, int>(2, 0)},
        {2, new KeyValuePair<int, int>(2, 0)},
        {3, new KeyValuePair<int, int>(2, 0)},
        {4, new KeyValuePair<int, int>(2, 0)},
        {5, new KeyValuePair<int, int>(10, 10)},
        // 3
        {6, new KeyValuePair<int, int>(2, 0)},
        {7, new KeyValuePair<int, int>(2, 0)},
        {8, new KeyValuePair<int, int>(2, 0)},
        {9, new KeyValuePair<int, int>(2, 0)},
        {10, new KeyValuePair<int, int>(20, 20)},
        // 4
        {11, new KeyValuePair<int, int>(3, 0)},
        {12, new KeyValuePair<int, int>(3, 0)},
        {13, new KeyValuePair<int, int>(3, 0)},
        {14, new KeyValuePair<int, int>(3, 0)},
        {15, new KeyValuePair<int, int>(25, 30)},
        // 5
        {16, new KeyValuePair<int, int>(3, 0)},
        {17, new KeyValuePair<int, int>(3, 0)},
        {18, new KeyValuePair<int, int>(3, 0)},
        {19, new KeyValuePair<int, int>(3, 0)},
        {20, new KeyValuePair<int, int>(30, 40)},
        // 6
        {21, new KeyValuePair<int, int>(4, 0)},
        {22, new KeyValuePair<int, int>(4, 0)},
        {23, new KeyValuePair<int, int>(4, 0)},
        {24, new KeyValuePair<int, int>(4, 0)},
        {25, new KeyValuePair<int, int>(35, 50)},
        // 7
        {26, new KeyValuePair<int, int>(4, 0)},
        {27, new KeyValuePair<int, int>(4, 0)},
        {28, new KeyValuePair<int, int>(4, 0)},
        {29, new KeyValuePair<int, int>(4, 0)},
        {30, new KeyValuePair<int, int>(40, 60)},
        // 8
        {31, new KeyValuePair<int, int>(5, 0)},
        {32, new KeyValuePair<int, int>(5, 0)},
        {33, new KeyValuePair<int, int>(5, 0)},
        {34, new KeyValuePair<int, int>(5, 0)},
        {35, new KeyValuePair<int, int>(45, 60)},
        // 9
        {36, new KeyValuePair<int, int>(5, 0)},
        {37, new KeyValuePair<int, int>(5, 0)},
        {38, new KeyValuePair<int, int>(5, 0)},
        {39, new KeyValuePair<int, int>(5, 0)},
        {40, new KeyValuePair<int, int>(50, 60)},
        // 10
        {41, new KeyValuePair<int, int>(6, 0)},
        {42, new KeyValuePair<int, int>(6, 0)},
        {43, new KeyValuePair<int, int>(6, 0)},
        {44, new KeyValuePair<int, int>(6, 0)},
        {45, new KeyValuePair<int, int>(55, 60)},
        // 11
        {46, new KeyValuePair<int, int>(6, 0)},
        {47, new KeyValuePair<int, int>(6, 0)},
        {48, new KeyValuePair<int, int>(6, 0)},
        {49, new KeyValuePair<int, int>(6, 0)},
        {50, new KeyValuePair<int, int>(60, 60)},

    };

    /// <summary>
    /// the reason why this is not static and a singleton is the inconsistency of character call orders in instatiation
    /// anyone knows better feel free to do so
    /// </summary>
    public static DungeonController Instance
    {
        get
        {
            // Created on demand, so callers of Instance always get a component even with none in
            // the scene.
            if (instance == null)
            {
                var go = new GameObject("_DungeonController");
                instance = go.AddComponent<DungeonController>();
            }

            return instance;
        }
    }
    
    /// <summary>
    /// Reads the field directly, so an instance must already exist; unlike Instance it creates
    /// none.
    /// </summary>
    public static Int32 Wave
    {
        get { return instance.wave; }
    }

    /// <summary>
    /// Starts at 1; stored as ObscuredInt and cast to Int32 wherever arithmetic needs it.
    /// </summary>
    private ObscuredInt wave = 1;

    void OnDestroy()
    {
		InGameInputController.BattleOver -= HandleBattleOver;
        instance = null;
    }

    void Start()
    {
        // A component placed in a scene registers itself here without going through Instance.
        instance = this;


		InGameInputController.BattleOver += HandleBattleOver;
    }

    void HandleBattleOver(Boolean win)
    {
        // Losses leave the wave unchanged.
        if (win) wave++;
    }

	public static KeyValuePair<int,int> CalculateRewards ()
	{
		int crowns = 0;
        int gold = 0;
		
        // Only cleared waves count; e.g. at wave 6, indices 1 to 5 give 2+2+2+2+10 = 18 crowns and
        // 10 gold.
        for (int index = 1; index <= DungeonController.Wave - 1; ++index)
		{
            if (DungeonController.RewardTable.ContainsKey (index))
            {
		        var reward = DungeonController.RewardTable[index];
                crowns += reward.Key;
                gold += reward.Value;
            }
            else if (index % 5 == 0)
            {
                crowns += (index + 10);
                gold += (index + 10);
            }
            else
            {
		        crowns += 6;
            }
		}
		return new KeyValuePair<int,int>(crowns, gold);
	}

    public static List <KeyValuePair <Character, IngameHandicap>> GetEnemies ()
    {
        return Instance.GenerateRandomEnemies ();
    }

    public static Boolean RandomizeField ()
    {
        // Goes through Wave, so an instance must exist; e.g. wave 10 is a boss wave and gets
        // region 99, while wave 11 gets region 0.
        var isBoss = (Wave % 5) == 0;
        
        var region = isBoss ? 99 : 0; // when it's 9-9 boss and regions don't work so well
        
        Communicator.CurrentRegion = region;
        Communicator.CurrentWeather = 0;
        
        return isBoss;
    }

    private List<KeyValuePair<Character, IngameHandicap>> GenerateRandomEnemies()
    {
		// Always returns six entries: the first max hold enemies, and the rest are null pairs that
		// mark empty slots.
		var enemies = new List <KeyValuePair <Character, IngameHandicap>> (4);
        
        var isBoss = ((Int32)wave % 5) == 0;
		var max = isBoss ? 1 : 4; // how many members
		
        for (var count = 0; count < 6; ++count)
        {
			if (count >= max)
			{
				enemies.Add (new KeyValuePair <Character, IngameHandicap> (null, null));
				continue;
			}
			
			var enemyID = 1;
            
            if (isBoss)
            {
                enemyID = BossesID[AzureRNG.PickRandomIndex(BossesID.Count)];
            }
            else if (wave == 1)
            {
                // Wave 1: half the time 1 plus an index below 4, otherwise 17 or 19 with equal
                // chance.
                enemyID = AzureRNG.FlipCoin() ? 1 + AzureRNG.PickRandomIndex (4) :
                    AzureRNG.FlipCoin () ? 17 : 19;
            }
            else if (wave < 10) // 2 - 9
            {
                enemyID = 1 + AzureRNG.PickRandomIndex(4);
            }
            else if (((Int32)wave - 1) % 15 == 0)
            {
                enemyID = AzureRNG.FlipCoin() ? 1 + AzureRNG.PickRandomIndex(8) :
                    AzureRNG.FlipCoin() ? 17 : 19;
            }
            else
            {
                enemyID = 1 + AzureRNG.PickRandomIndex(8);
            }
			
			// Bosses pass 1 for all three values, regular enemies pass 3.
			int lv = (isBoss) ? 1 : 3, hp = (isBoss) ? 1 : 3, ap = hp;
			var enemy = new Character (enemyID, lv, hp, ap);
			
            // E.g. a regular enemy at wave 11 gets strength 0.65 + 0.10 = 0.75, vitality 0.70 +
            // 0.30 = 1.00 and HP 0.70 + 0.10 = 0.80.
            var strMultiplier =     (isBoss ? 1.0f : .65f) + (((Int32)wave  - 1) * 0.01f);
            var agiMultiplier =     1.0f;
            var vitMultiplier =     (isBoss ? 1.0f : .70f) + (((Int32)wave - 1) * 0.03f);

            var apMultiplier =      isBoss ? 1f : 0.75f + (((Int32)wave - 1) * 0.008f);
            // For regular enemies this gives 0.75 at wave 1 and a flat 0.88 from wave 2 on,
            // because any growth above 0.75 is replaced.
            if (!isBoss && apMultiplier > 0.75f) apMultiplier = 0.88f;

            var hpMultiplier =      (isBoss ? 1.0f : .70f) + (((Int32)wave - 1) * 0.01f);
            var hpRegen =           1.0f;
            var apRegen =           1.0f;
			
            var handicap = new IngameHandicap (strMultiplier, agiMultiplier, vitMultiplier, apMultiplier, hpMultiplier, hpRegen, apRegen);
			
			enemies.Add (new KeyValuePair<Character, IngameHandicap>(enemy, handicap));
        }
		
        return enemies;
    }

}
