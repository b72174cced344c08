using UnityEngine;

/// <summary>
/// The outcome of one basic attack (InGameCharacter.Attack), already applied to both units when
/// returned. A hit that leaves the target alive may be struck back by the target's counter buff;
/// CounterDamage is then taken by the attacker. The dead flags are read after both blows.
/// </summary>
public class AttackResult
{
	public InGameCharacter Attacker;
	public InGameCharacter Target;

	public bool IsHit;
	public bool IsCritical;
	public int Damage;

	public bool IsCountered;
	public int CounterDamage;

	public bool IsTargetDead;
	public bool IsAttackerDead;

	public AttackResult()
	{
		Attacker = null;
		Target = null;
		IsHit = false;
		IsCritical = false;
		Damage = 0;
		IsCountered = false;
		CounterDamage = 0;
		IsTargetDead = false;
		IsAttackerDead = false;
	}
}
