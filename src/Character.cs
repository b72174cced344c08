/*
 * Describes one unit by id, level and two skill levels, and fills in its combat stats from
 * ZenvonixData.UnitDictionary. Each constructor that takes an id rejects ids below 1 by logging
 * and leaving every field at its default. Otherwise it stores the levels and calls UpdateStatus.
 * ToString writes only the id, level and skill levels, so Parse rebuilds the rest from the unit
 * table.
 */
using UnityEngine;

/// <summary>
/// Character class.
/// 
/// Stores character ID and its level and 2 skill's levels
/// </summary>
public class Character
{	
	private	int id;
	private	int maxHealth;
	private	int maxAP;
	private	float damage;
	private	float acc;
	private	float eva;
	private	float cr;
	private	float cd;
	private	int apRegen;
	private	int type;
	private int skill1;
	private int skill2;
	private int skill1Level;
	private int skill2Level;
	private string portraitName;
	private string projectileName;
	private	int level;
	private int category;
	private int deployCost;

	public Character() {}
	
	public Character(int id, int level)
	{
		if( id >= 1 )
		{
			this.id = id;
			this.level = level;
		
			// Both skill levels start at 1 when they are not given.
			this.skill1Level = 1;
			this.skill2Level = 1;
			

			UpdateStatus( id, level );
		}
		else 
		{
			Debug.Log( "Invalid Character ID" );
			return;
		}
	}
	
	public Character(int id, int level, int skill1Level, int skill2Level)
	{
		if( id >= 1 )
		{
			this.id = id;
			this.level = level;
			this.skill1Level = skill1Level;
			this.skill2Level = skill2Level;
			
			
			UpdateStatus( id, level );
		}
		else 
		{
			Debug.Log( "Invalid Character ID" );
			return;
		}
	}
	
	/// <summary>
	/// The levels come from the ruler's current values for this id instead of being passed in.
	/// </summary>
	public Character(int id, Ruler ruler)
	{
		if( id >= 1 )
		{
			this.id = id;
			this.level = ruler.GetCurrentUnitLevel(id);
			this.skill1Level = ruler.GetCurrentSkill1Level(id);
			this.skill2Level = ruler.GetCurrentSkill2Level(id);
			
			UpdateStatus( id, level );
		}
		else 
		{
			Debug.Log( "Invalid Character ID" );
			return;
		}
	}

	public	int ID
	{
		get{ return this.id;}
	}

	public	float MaxHealth
	{
		get{ return this.maxHealth;}
	}

	public	float Damage
	{
		get{ return this.damage; }
	}

	public	int MaxAP
	{
		get{ return this.maxAP; }
	}

	public	int Type
	{
		get{ return this.type; }
	}

	public	int Skill1
	{
		get{ return this.skill1; }
	}

	public	int Skill2
	{
		get{ return this.skill2; }
	}

	public	int Skill1Level
	{
		get{ return this.skill1Level; }
		set{ skill1Level = value;}
	}

	public int Skill2Level
	{
		get{ return this.skill2Level; }
		set{ this.skill2Level = value;}

	}

	public int Level
	{
		get{ return this.level;}

	}

	public float Accuracy
	{
		get{ return this.acc; }
	}

	public float Evasion
	{
		get{ return this.eva; }
	}

	public float CriticalRate
	{
		get{ return this.cr; }
	}

	public float CriticalDamage
	{
		get{ return this.cd; }
	}

	public int APRegen
	{
		get{ return this.apRegen; }
	}

	public string	PortraitName
	{
		get{ return this.portraitName; }
	}

	public string	ProjectileName {
		get { return this.projectileName; }
	}

	public	int Category
	{
		get{ return this.category; }
	}

	public	int DeployCost
	{
		get{ return this.deployCost; }
	}

	public bool IsHero
	{
		get{ return (this.category == ZenvonixConstants.UNIT_CATEGORY_HERO); }
	}
	
	/// <summary>
	/// Per-level stats are read at index level - 1, so level must be at least 1 and no larger than
	/// the stat arrays; level 3, for example, reads element 2. AP regen, type, skills, category,
	/// cost and name do not depend on level.
	/// </summary>
	void UpdateStatus( int id, int level )
	{
		UnitData ud = ZenvonixData.UnitDictionary[id];

		this.maxHealth = ud.HP[level - 1];
		this.maxAP = ud.AP[level - 1];
		this.damage = ud.DMG[level - 1];
		this.acc = ud.Acc[level - 1];
		this.eva = ud.Eva[level - 1];
		this.cr = ud.CritRate[level - 1];
		this.cd = ud.CritDMG[level - 1];
		this.apRegen = ud.APRegen;
		this.type = ud.Type;
		this.skill1 = ud.Skill1;
		this.skill2 = ud.Skill2;
		this.category = ud.Category;
		this.deployCost = ud.DeployCost;
		this.portraitName = ud.Name;
		// Three unit ids get the arrow projectile, and every other id gets the mage projectile.
		switch (id) {
			case (int)ZenvonixConstants.UNIT_ID.VAUGLIN:
			case (int)ZenvonixConstants.UNIT_ID.REMIELLZ:
			case (int)ZenvonixConstants.UNIT_ID.ARCHER:
					this.projectileName = "ArrowProjectile";
					break;
		default:
					this.projectileName = "MageProjectile";
					break;
		}

	}
	
	public override string ToString()
	{
		return id.ToString()+"|"+level.ToString()+"|"+skill1Level.ToString()+"|"+skill2Level.ToString() ;
	}
	
	/// <summary>
	/// An empty string returns null, which BattleResult uses to mark an empty slot. Any other
	/// string needs four '|'-separated integer fields. An id below 1 still yields an object, but
	/// with zeroed stats.
	/// </summary>
	public static Character Parse( string data )
	{
		if( data != string.Empty )
		{
			string[] fields = data.Split('|');
			return new Character( int.Parse( fields[0] ), int.Parse( fields[1] ), int.Parse( fields[2] ), int.Parse( fields[3] ));
		}
		
		return null;

	}
}
