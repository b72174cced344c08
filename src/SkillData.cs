using UnityEngine;

public struct SkillData {
	//base
	public int ID;
	
	//common
	public string Name;
	public string Description;
	public int HPCost;
	public bool isHPPercentage;
	public int APCost;
	/// <summary>
	/// The HPCost passed is always read as a flat amount here, since isHPPercentage is set false;
	/// CanMiss also starts false.
	/// </summary>
	public SkillData(int ID, string Name, string Description,  int HPCost, int APCost, EffectData[][] Effects, EffectData[][] EffectsBack) {
		this.ID = ID;
		this.Name = Name;
		this.Description = Description;
		this.HPCost = HPCost;
		this.isHPPercentage = false;
		this.APCost = APCost;
		this.Effects = Effects;
		this.EffectsBack = EffectsBack;
		CanMiss = false;
	}
	
	/// <summary>
	/// Declared after the constructor, but the constructor still has to assign it, as every struct
	/// field must be set.
	/// </summary>
	public bool CanMiss;
	public EffectData[][] Effects;
	public EffectData[][] EffectsBack;
	
	
}
