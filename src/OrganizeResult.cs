/*
 * Pairs an array of characters with an array of battle positions and holds only those two
 * references.
 */
using UnityEngine;

public class OrganizeResult {

	public InGameCharacter[] chars;
	public BattlePosition[] positions;

	public OrganizeResult(InGameCharacter[] chars, BattlePosition[] positions)
	{
		this.chars = chars;
		this.positions = positions;
	}
}
