using UnityEngine;

/// <summary>
/// A timed bonus from a skill, named after the skill (its icon sprite is the same name). Skills
/// add their effects into one Buff and apply it only when IsActive. atk, acc, eva and cr are
/// added in percent points (atk as percent of the unit's damage), cd in percent of critical
/// damage, shield in percent of damage taken away, regenHP in HP per turn and counter in percent
/// of the unit's damage struck back at an attacker. duration counts the turns left; a permanent
/// buff never runs out and is not listed on the status bar.
/// </summary>
public class Buff
{
	public string buffName;

	public int atk;
	public int regenHP;
	public int counter;
	public int acc;
	public int cr;
	public int cd;
	public int eva;
	public float shield;

	public int duration;
	public bool isPermanent;

	public Buff()
	{
		buffName = string.Empty;
	}

	/// <summary>
	/// A buff counts while it has turns left, or always when permanent.
	/// </summary>
	public bool IsActive()
	{
		return isPermanent || duration > 0;
	}
}
