using System.Collections.Generic;

/// <summary>
/// One march on the world map: who attacks, from where, with which units and against which fort.
/// The player's requests come from EnemyInfoController, the computer rulers' from ZenvonixAI;
/// WorldController.ProcessPlayerAttackRequest and the AI turn carry them out. A null request means
/// "no attack".
/// </summary>
public class AttackRequest
{
	/// <summary>
	/// The fort the march starts from. It may be null; the world then takes a random neighbour of
	/// the target owned by the attacking ruler.
	/// </summary>
	public Fortress attackerFort;
	public Fortress target;
	/// <summary>
	/// The marching units by formation slot (at most six, null for an empty slot).
	/// </summary>
	public List<Character> attackingUnits;
	public Ruler attackingRuler;
	/// <summary>
	/// True when the player is the attacker; the player is then the ally side of the battle.
	/// </summary>
	public bool isPlayerAttacking;
	/// <summary>
	/// True when the player attacks or defends; such a battle is fought in the battle scene, any
	/// other is simulated by ZenvonixAI.SimulateAIBattle.
	/// </summary>
	public bool isPlayerInvolved;
}
