/*
 * Runs an automatic exchange of attacks between two rows of four battle positions. After input
 * switches to BATTLE, each left slot attacks in order, then each right slot. An attacker picks the
 * first living character in the opposing row by its priority list, and each attack result is
 * played before the next slot acts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGamePVPController : MonoBehaviour {

	// target priority
	private int[][] targetIndexes = new int[][]{	new int[]{0, 1, 2, 3}, 
													new int[]{1, 0, 3, 2}, 
													new int[]{0, 1, 2, 3}, 
													new int[]{1, 0, 3, 2}};

	public BattlePosition[] leftPositions;
	public BattlePosition[] rightPositions;
	private InGameInputController controller;

	void Start()
	{
		controller = InGameInputController.Instance;
	}

	private IEnumerator Simulate()
	{
		controller.ChangeState(InGameInputController.STATE.BATTLE);

		for (int i=0; i<4; i++)
		{
			yield return StartCoroutine(Attack(true, i));
		}
		for (int i=0; i<4; i++)
		{
			yield return StartCoroutine(Attack(false, i));
		}
	}

	private IEnumerator Attack(bool left, int index)
	{
		AttackResult result = null;
		
		InGameCharacter attacker = left ? leftPositions[index].Character : rightPositions[index].Character;
		
		if (attacker != null && !attacker.IsDead) 
		{
			// A living attacker that cannot attack ends its turn with no result.
			if (!attacker.CanAttack())
				yield break;

			InGameCharacter target = null;
			// Slot i tries opposing slots in the order of targetIndexes[i] and stops at the first
			// living one; for example, slot 1 tries 1, 0, 3, 2.
			for (int j=0; j<targetIndexes[index].Length; j++)
			{
				InGameCharacter ch = left? rightPositions[targetIndexes[index][j]].Character: leftPositions[targetIndexes[index][j]].Character;
				
				if (ch != null && !ch.IsDead)
				{
					target = ch;
					break;
				}
			}
			
			if (target != null) 
				result = attacker.Attack(target);
		}

		if (result != null)
			yield return StartCoroutine(controller.PlayAttackResult(result));
	}
}
