/*
 * Value type bundling a unit's stat arrays, two skill numbers, category, AP regeneration and
 * deploy cost, plus hero and second-skill checks.
 */
using UnityEngine;

public struct UnitData{
	public int ID;
	
	public string Name;
	public int[] HP;
	public int[] AP;
	public float[] DMG;
	public float[] Acc;
	public float[] Eva;
	public float[] CritRate;
	public float[] CritDMG;
	public int Type;
	public int Skill1;
	public int Skill2;
	public int Category;
	public int APRegen;
	public int DeployCost;

	/// <summary>
	/// Arrays are kept by reference, so every copy of this struct shares them.
	/// </summary>
	public UnitData(int id, string name, int[] hp, int[] ap, float[] dmg, float[] acc, float[] eva, float[] cr, float[] cd, int type, int skill1, int skill2, int category, int apRegen, int deploy) {
		ID = id;
		
		Name = name;
		HP = hp;
		AP = ap;
		DMG = dmg;
		Acc = acc;
		Eva = eva;
		CritRate = cr;
		CritDMG = cd;
		Type = type;
		Skill1 = skill1;
		Skill2 = skill2;
		Category = category;
		APRegen = apRegen;
		DeployCost = deploy;
	}
	
	public bool IsHero() {
		return (Category == ZenvonixConstants.UNIT_CATEGORY_HERO);
	}
	
	public bool HasSkill2() {
		// A Skill2 of zero or below counts as no second skill.
		return (Skill2 > 0);
	}
}
