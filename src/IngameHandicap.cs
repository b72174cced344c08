using UnityEngine;

/// <summary>
/// Multipliers and regeneration applied to one side's units at the start of a battle.
/// </summary>
public class IngameHandicap
{
	public float strMultiplier;
	public float agiMultiplier;
	public float vitMultiplier;
	public float apMultiplier;
	public float hpMultiplier;
	public float hpRegen;
	public float apRegen;

	public IngameHandicap(float strMultiplier, float agiMultiplier, float vitMultiplier, float apMultiplier, float hpMultiplier, float hpRegen, float apRegen)
	{
		this.strMultiplier = strMultiplier;
		this.agiMultiplier = agiMultiplier;
		this.vitMultiplier = vitMultiplier;
		this.apMultiplier = apMultiplier;
		this.hpMultiplier = hpMultiplier;
		this.hpRegen = hpRegen;
		this.apRegen = apRegen;
	}
}
