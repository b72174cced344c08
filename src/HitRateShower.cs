using UnityEngine;

/// <summary>
/// A hit-chance label shown over one possible target while the player picks a target. The chance
/// is the selected unit's ApproxHit against the unit on the position; a skill that cannot miss
/// shows 100%.
/// </summary>
public class HitRateShower : MonoBehaviour
{
	public UILabel label;
	/// <summary>
	/// Added to the position's place, so the label sits over the unit.
	/// </summary>
	public Vector3 offset;

	public void UpdateHitRate(BattlePosition position)
	{
		transform.position = position.transform.position + offset;

		InGameInputController input = InGameInputController.Instance;
		InGameCharacter user = input != null ? input.SelectedCharacter : null;
		InGameCharacter target = position.Character;

		float rate = 0f;

		if (user != null && target != null)
		{
			bool cannotMiss = input.State == InGameInputController.STATE.TARGETING_SKILL && !input.SelectedSkill.CanMiss;
			rate = cannotMiss ? 100f : user.ApproxHit(target);
		}

		label.text = Mathf.FloorToInt(rate + 0.5f) + "%";
	}
}
