/*
 * Routes a skill to its scoring routine by casting the skill ID to the skill enum and calling the
 * matching scorer with the same arguments. Several IDs share one scorer. Any ID without a case
 * keeps the default score of 1. Only the Blindful Ram scorer takes a shorter argument list: the
 * user and the affected targets. The chosen scorer's value is returned unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillAIScore
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		// Callers treat scores near 0 as the best use of a skill and 1 as neutral.
		float score = 1.0f;
		ZenvonixConstants.SKILL_ID skillID = (ZenvonixConstants.SKILL_ID) skill.ID;
		switch (skillID)
		{
			// These share the single-target scorer, which returns the fraction of max health the
			// target keeps after the hit, so a killing blow scores 0.
			case ZenvonixConstants.SKILL_ID.ARROW_VULCAN:
			case ZenvonixConstants.SKILL_ID.HAMMER_FALL:
			case ZenvonixConstants.SKILL_ID.SHADOW_BLADE:
				score = SkillScoreDamageOne.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// The poison variant also subtracts the poison ticks still to come before dividing by
			// max health.
			case ZenvonixConstants.SKILL_ID.POISON_ARROW:
				score = SkillScoreDamageOnePoison.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Row scorers return 0 when at least one of two or more targets would die, otherwise
			// 1.
			case ZenvonixConstants.SKILL_ID.FATAL_SHOT:
				score = SkillScoreDamageRowPoison.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// The silence variant lowers the remaining fraction further when currTarget can use a
			// skill or is listed as a healing unit.
			case ZenvonixConstants.SKILL_ID.CRUSHING_BLOW:
			case ZenvonixConstants.SKILL_ID.BLINDING_BLOW:
			case ZenvonixConstants.SKILL_ID.BOOMERANG_BASH:
				score = SkillScoreDamageOneSilence.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// The stun variant gives 0 when currTarget has Forbidden Adrenaline, and otherwise
			// lowers the score if it can attack or has an active buff.
			case ZenvonixConstants.SKILL_ID.SWORD_RUSH:
			case ZenvonixConstants.SKILL_ID.RIPOSTE:
			case ZenvonixConstants.SKILL_ID.SWORD_SMASH:
				score = SkillScoreDamageOneStun.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.BLOOD_FANG:
				score = SkillScoreDrainOne.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Row stun also counts targets with Forbidden Adrenaline, and listed healers with 9 or
			// more AP, as if they were killed.
			case ZenvonixConstants.SKILL_ID.DEATHBLOW:
				score = SkillScoreDamageRowStun.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.TURBULENCE:
				score = SkillScoreDamageRow.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.ANCHOR_RAM:
				score = SkillScoreDamageRowSilence.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// All-target scorer: 0 when more than one target dies among three or more, 0.3 when
			// over three targets are hit, otherwise 1.
			case ZenvonixConstants.SKILL_ID.ARROW_STORM:
			case ZenvonixConstants.SKILL_ID.OUJA_FIELD:
				score = SkillScoreDamageAll.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Same rule, but poison damage is added to every target and large groups score 0.25.
			case ZenvonixConstants.SKILL_ID.IMPULSE:
				score = SkillScoreDamageAllPoison.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Counts listed healers with 9 or more AP as lethal while any enemy is at 150 health
			// or less, and needs only one lethal target among two or more.
			case ZenvonixConstants.SKILL_ID.THUNDERSTORM:
				score = SkillScoreDamageAllSilence.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.HEAL:
			case ZenvonixConstants.SKILL_ID.RESTORATION:
				score = SkillScoreHealDamageOne.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.CARDINAL_BLESSING:
			case ZenvonixConstants.SKILL_ID.DYLAN_BLESSING:
				score = SkillScoreHealDamageAll.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// The buff scorers here give 0.2 when enough affected allies with at least 4 AP and
			// about 180 health lack the buff, otherwise 1.
			case ZenvonixConstants.SKILL_ID.LETHAL_FOCUS:
				score = SkillScoreBuffAtk.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.DEMONIC_VISION:
				score = SkillScoreCR.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.HAWK_SPIRITS:
				score = SkillScoreBuffAcc.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Gives 0.15 when the user lacks the buff and a living, non-reserve enemy has an
			// offensive buff.
			case ZenvonixConstants.SKILL_ID.ARCANE_SHIELD:
				score = SkillScoreBuffShield.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.MOONLIGHT_WALK:
				score = SkillScoreBuffEvaAtk.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.FORBIDDEN_ADRENALINE:
				score = SkillScoreForbiddenAdrenaline.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Uses the all-target damage rule, with poison damage added for every target.
			case ZenvonixConstants.SKILL_ID.DARK_LOTUS:
				score = SkillScoreDarkLotus.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.SOUL_BREAKER:
				score = SkillScoreMinAPRow.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.SOUL_FEEDING:
				score = SkillScoreHealAP.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Random result: 0 with a chance that grows as the user's health falls, otherwise 1.
			case ZenvonixConstants.SKILL_ID.DARK_FLARE:
				score = SkillScoreDamage3Random.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.MASSACRE:
				score = SkillScoreMassacre.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.FEINT:
				score = SkillScoreFeint.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.WIND_FURY:
				score = SkillScoreWindFury.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Gives 0.15 when the user has under 6 AP and over 200 health.
			case ZenvonixConstants.SKILL_ID.CANNIBALISM:
				score = SkillScoreCannibal.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.FROST_CLAW:
				score = SkillScoreFrostClaw.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.KILLER_INSTINCT:
				score = SkillScoreKillerInstinct.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.DRAGON_BREATH:
				score = SkillScoreDragonBreath.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.SAVAGERY:
				score = SkillScoreSavagery.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			case ZenvonixConstants.SKILL_ID.DEADLY_SWEEP:
				score = SkillScoreDeadlySweep.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Shares the shield scorer, which looks up this skill's own name among the user's
			// buffs.
			case ZenvonixConstants.SKILL_ID.BATTLE_ROAR:
				score = SkillScoreBuffShield.CalculateSkillScore(user, skill, skillLevel, currTarget, affectedTargets);
				break;
			// Scored by the user's health fraction alone.
			case ZenvonixConstants.SKILL_ID.BLINDFUL_RAM:
				score = SkillScoreBlindfulRam.CalculateSkillScore(user, affectedTargets);
				break;
		}
		return score;
	}
}
