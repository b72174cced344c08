/*
 * Keeps battle and mode settings alive across scene loads in one persistent object reached through
 * static properties. Every property goes through Instance, which creates the object from the
 * _Communicator prefab on first use and restores saved fields from Data. SaveData writes part of
 * the state as a '#'-joined string that Load reads by position, so both field orders must stay in
 * step. Teams, bonus, allies, enemies, hero pairs, region, the PVP flag and the AI flags are not
 * saved, so a new instance starts with their defaults.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Communicator class.
/// Carries data from one scene to another
/// </summary>
[AddComponentMenu("Bridge/Communicator")]
public class Communicator : MonoBehaviour
{
	/// <summary>
	/// This is the single live copy. Awake sets it for the first copy and destroys any later one.
	/// </summary>
	private static Communicator instance;
    private bool isolated;
    private GameMode mode;
    private bool shouldGoToPVP;

    /// <summary>
    /// Maps item id to count. CheckInstance and Awake create it empty when loading leaves it null,
    /// because Save enumerates it.
    /// </summary>
    private	Dictionary<int, int> items;
    private List<Character> allies;
    private List<Character> enemies;
    private HeroPair allyHero1, allyHero2, enemyHero1, enemyHero2;
		
    //use enemy
    private bool aiCanUseItem = true;
    private bool aiCanOrganize = true;

    /// <summary>
    /// These initializers are the values a new instance keeps when no saved data exists.
    /// </summary>
    private int fortressIndex = -1;
    private int fortressIndexAttacker = -1;
    private int fortressLevel = 1;
    private FORTRESS_TYPE fortressType = FORTRESS_TYPE.CAPITAL;
    private bool isAttacking = true;
    /// <summary>
    /// These default team and bonus strings stay in use until something assigns new ones. They are
    /// never saved.
    /// </summary>
    private string playerTeam = "24:0|13:4|16:20|15:16";
    private string rivalTeam = "9:0|10:0|1:0|2:0";
    private	string rivalBonus = "HP:0|DMG:0|EVA:0|ACC:0";
    private int questID = -1 ;
    private int questLevel = -1;
    private int currentWeather = 1;
    private int currentRegion = 1; 

    public enum GameMode
    {
        Campaign,
        Quest,
        Dungeon,
        PVP
    }
	
    public static void CheckInstance()
    {
        if (instance == null)
        {
            // The prefab must carry a Communicator component, which becomes the instance. Its
            // saved state is loaded before any property returns a value.
            GameObject communicatorObject = Instantiate(Resources.Load("Prefabs/_Communicator", typeof(GameObject))) as GameObject;
            communicatorObject.name = "_Communicator";
            instance = communicatorObject.GetComponent<Communicator>();
            instance.Load();
            if (instance.items == null )
            {
                instance.items = new Dictionary<int, int>() ;
            }

        }
    }

    private static Communicator Instance
    {
        get
        {
            CheckInstance();
            return instance;
        }
    }

    public static bool AICanUseItem
    {
        get
        {
            return Instance.aiCanUseItem;
        }
        set
        {
            Instance.aiCanUseItem = value;
        }
    }

    public static bool AICanOrganize
    {
        get
        {
            return Instance.aiCanOrganize;
        }
        set
        {
            Instance.aiCanOrganize = value;
        }
    }

    public static int FortressIndex
    {
        get
        {
            return Instance.fortressIndex;
        }
        set
        {
            Instance.fortressIndex = value;
        }
    }

    public static int FortressIndexAttacker
    {
        get
        {
            return Instance.fortressIndexAttacker;
        }
        set
        {
            Instance.fortressIndexAttacker = value;
        }
    }

    public static int FortressLevel
    {
        get
        {
            return Instance.fortressLevel;
        }
        set
        {
            Instance.fortressLevel = value;
        }
    }

    public static int QuestID
    {
        get
        {
            return Instance.questID;
        }
        set
        {
            Instance.questID = value;
        }
    }

    public static int QuestLevel
    {
        get
        {
            return Instance.questLevel;
        }
        set
        {
            Instance.questLevel = value;
        }
    }

    public static FORTRESS_TYPE FortressType
    {
        get
        {
            return Instance.fortressType;
        }
        set
        {
            Instance.fortressType = value;
        }
    }

    public static bool Isolated
    {
        get
        {
            return Instance.isolated;
        }
        set
        {
            Instance.isolated = value;
        }
    }

    public static bool IsAttacking
    {
        get
        {
            return Instance.isAttacking;
        }
        set
        {
            Instance.isAttacking = value;
        }
    }

    /// <summary>
    /// Mode has no getter; callers read it through IsQuesting, IsCampaign, IsDungeon and IsPVP.
    /// </summary>
    public static GameMode Mode
    {
        set
        {
            Instance.mode = value;
        }
    }

    public static string RivalTeam
    {
        get
        {
            return Instance.rivalTeam;
        }
        set
        {
            Instance.rivalTeam = value;
        }
    }

    public static string RivalBonus
    {
        get
        {
            return Instance.rivalBonus;
        }
        set
        {
            Instance.rivalBonus = value;
        }
    }

    public static string PlayerTeam
    {
        get
        {
            return Instance.playerTeam;
        }
        set
        {
            Instance.playerTeam = value;
        }
    }


    public static bool ShouldGoToPVP
    {
        get
        {
            return Instance.shouldGoToPVP;
        }
        set
        {
            Instance.shouldGoToPVP = value;
        }
    }

    public static bool IsQuesting
    {
        get
        {
            return (Instance.mode == GameMode.Quest);
        }
    }

    public static bool IsCampaign
    {
        get
        {
            return (Instance.mode == GameMode.Campaign);
        }
    }

    public static bool IsDungeon
    {
        get
        {
            return (Instance.mode == GameMode.Dungeon);
        }
    }

    public static bool IsPVP
    {
        get
        {
            return (Instance.mode == GameMode.PVP);
        }
    }

    public static int CurrentWeather
    {
        get
        {
            return Instance.currentWeather;
        }
        set
        {
            Instance.currentWeather = value;
        }
    }

    public static int CurrentRegion
    {
        get
        {
            return Instance.currentRegion;
        }
        set
        {
            Instance.currentRegion = value;
        }
    }

    public static List<Character> Allies
    {
        get
        {
            return Instance.allies;
        }
        set
        {
            Instance.allies = value;
        }
    }

    public static List<Character> Enemies
    {
        get
        {
            return Instance.enemies;
        }
        set
        {
            Instance.enemies = value;
        }
    }

    public static Dictionary<int, int> Items
    {
        get
        {
            return Instance.items;
        }
        set
        {
            Instance.items = value;
        }
    }



    public static void SetAllyHeroPair(HeroPair hero1, HeroPair hero2)
    {
        Instance.allyHero1 = hero1;
        Instance.allyHero2 = hero2;
    }

    public static void SetEnemyHeroPair(HeroPair hero1, HeroPair hero2)
    {
        Instance.enemyHero1 = hero1;
        Instance.enemyHero2 = hero2;
    }

    /// <summary>
    /// Returns the equipment id of whichever ally hero pair matches unitID, checking the first pair
    /// before the second. Returns 0 when neither matches.
    /// </summary>
    public static int GetEquipmentAlly(int unitID)
    {
        if (unitID == Instance.allyHero1.heroID)
        {
            return Instance.allyHero1.equipID;
        }
        else if (unitID == Instance.allyHero2.heroID)
        {
            return Instance.allyHero2.equipID;
        }
        else
        {
            return 0;
        }
    }

    public static int GetEquipmentEnemy(int unitID)
    {
        if (unitID == Instance.enemyHero1.heroID)
        {
            return Instance.enemyHero1.equipID;
        }
        else if (unitID == Instance.enemyHero2.heroID)
        {
            return Instance.enemyHero2.equipID;
        }
        else
        {
            return 0;
        }
    }

    public static void SaveData()
    {
        Instance.Save();
    }

    private void Save()
    {
        string inv = string.Empty;
        // A Dictionary lists Keys and Values in the same order, so index i pairs each id with its
        // count. For example, {5:2, 8:1} becomes '5|2</it>8|1', with no separator after the last
        // pair.
        List<int> keys = new List<int>(items.Keys);
        List<int> values = new List<int>(items.Values);
        for (int i = 0; i < items.Values.Count; ++i)
        {
            inv += keys[i].ToString() + "|" + values[i].ToString() + (i == items.Values.Count - 1 ? string.Empty : "</it>");
        }
        // Field order: 0 fortressIndex, 1 isolated, 2 isAttacking, 3 weather, 4 items, 5
        // fortressLevel, 6 fortressType, 7 mode, 8 questID, 9 questLevel, 10
        // fortressIndexAttacker. Load reads these same indices, and the enums are stored as
        // integers.
        string result = this.fortressIndex + "#" + this.isolated + "#" + this.isAttacking + "#" + this.currentWeather + "#" + inv + "#" + fortressLevel + "#" + (int)fortressType + "#" + (int)this.mode + "#" + this.questID + "#" + this.questLevel + "#" + fortressIndexAttacker;

        Data.SaveCommunicator(result);
    }

    private void Load()
    {
        // When nothing is saved, Load returns without changing anything and the field initializers
        // stay in effect. A malformed field throws from its Parse call.
        string data = Data.LoadCommunicator();
        if (data != null)
        {
            string[] fields = data.Split('#');
            this.fortressIndex = int.Parse(fields[0]);
            this.isolated = bool.Parse(fields[1]);
            this.isAttacking = bool.Parse(fields[2]);
            this.currentWeather = int.Parse(fields[3]);
            this.fortressLevel = int.Parse(fields[5]);
            this.fortressType = (FORTRESS_TYPE)int.Parse(fields[6]);
            this.mode = (GameMode)int.Parse(fields[7]);
            this.questID = int.Parse(fields[8]);
            this.questLevel = int.Parse(fields[9]);
            this.fortressIndexAttacker = int.Parse(fields[10]);
            // The loaded inventory replaces the current one. Entries that do not split into
            // exactly two parts are skipped, such as the single empty string from an empty
            // inventory.
            items = new Dictionary<int, int>();
            string[] inventory = fields[4].Split(Tag.ItemSeparator, System.StringSplitOptions.None);
            
            for (int i = 0; i < inventory.Length; ++i)
            {
                string[] item = inventory[i].Split(Tag.ItemKeyValueSeparator, System.StringSplitOptions.None);
                if (item.Length == 2) items.Add(int.Parse(item[0]), int.Parse(item[1]));
            }
        }
    }



	void Awake()
	{

		// Only the first Communicator survives scene changes. Any later copy, such as one placed
		// in another scene, destroys itself.
		if (!instance) {
			instance = this;
			DontDestroyOnLoad (gameObject);	
			// A copy that a scene places is kept without CheckInstance, so it restores the saved
			// state here too.
			Load ();
			if (items == null)
				items = new Dictionary<int, int> ();
		} else if (instance != this) {
			Destroy (gameObject);
		}

	}

	// Use this for initialization
	void Start ()
	{
		
	}
	

}
