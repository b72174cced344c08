/*
 * Plays a dash strike on up to two targets: the front-range target takes the first particle, and
 * one other target, if present, takes a second particle 0.25 s later. The user dashes to the front
 * target, casts, and applies the hit or evade results in order; then the coroutine waits for
 * texts, deaths, the first particle and the last stagger before the user moves back and isPlaying
 * clears.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationDeathblow : SkillAnimationModule {
	
	public ParticleSystem particle;
	public ParticleSystem particle2;
	
	public override void Play () {
		if (!isPlaying)
			StartCoroutine (StartPlaying());
	}
	
	IEnumerator StartPlaying () {
		isPlaying = true;
		
		Start (); // Start Particle System since it's slow
		
		InGameCharacter user = skill.User;
		
		InGameCharacter target1 = null;
		InGameCharacter target2 = null;
		// Sorts targets by range: the last front-range target becomes target1, and the last of the
		// others becomes target2. target1 is dereferenced below, so one target must have front
		// range.
		for (int a = 0; a < skill.Targets.Length; a++) {
			if (skill.Targets[a].Range == ZenvonixConstants.RANGE_FRONT)
				target1 = skill.Targets[a];
			else
				target2 = skill.Targets[a];
		}
		
		Vector3 pos = target1.transform.position;
		pos.z = -50f;
		particle.transform.position = pos;
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		
		Vector3 targetPos = target1.transform.position;
		AzureSoundManager2D.PlaySFX ("Dash");
		// Stops one unit toward the camera's side in z from the target (Vector3.back is z = -1),
		// and awaits the move.
		yield return battleAnim.MoveUnitTo (user, targetPos + Vector3.back, true);
		
		user.UpdateAP ();
		yield return battleAnim.PlayUnitAnimation (user, "cast1");
		
		particle.Play ();
		AzureSoundManager2D.PlaySFX (skill.SkillName);
		
		battleAnim.PlayUnitAnimation (user, "cast2");
		
		battleAnim.ShakeCamera (10, 0.4f, 5f);
		
		Coroutine stagger = null;
		if (skill.IsHit[0]) {
			stagger = battleAnim.PlayStagger (target1, 1f);
			battleAnim.PlayHitSound (skill.User);
			battleAnim.PlayGetHitSound (target1);
		}
		else
			stagger = battleAnim.PlayEvade (target1);
		
		if (target2 != null) {
			// The second target's effect comes 0.25 s after the first, and its result reads
			// IsHit[1].
			yield return new WaitForSeconds (0.25f);
			
			Vector3 position = target2.transform.position;
			position.z = -50f;
			particle2.transform.position = position;
			particle2.Play ();
			AzureSoundManager2D.PlaySFX (skill.SkillName);
			
			if (skill.IsHit[1]) {
				// This overwrites stagger, so only the second target's stagger or evade is awaited
				// below.
				stagger = battleAnim.PlayStagger (target2, 1f);
				battleAnim.PlayHitSound (skill.User);
				battleAnim.PlayGetHitSound (target2);
			}
			else
				stagger = battleAnim.PlayEvade (target2);
		}
		
		battleAnim.ShowTexts (skill.Texts, skill.Targets);
		
		if (skill.IsHit[0])
			target1.UpdateHealth ();
		if (target1.IsDead)
			battleAnim.PlayDead (target1);
		else
			target1.ShowAilments ();
		
		if (target2 != null) {
			// Delays the second target's health and death update by 0.1 s after the first.
			yield return new WaitForSeconds (0.1f);
			if (skill.IsHit[1])
				target2.UpdateHealth ();
			
			if (target2.IsDead)
				battleAnim.PlayDead (target2);
			else
				target2.ShowAilments ();
		}
		
		while (battleAnim.IsShowingText) {
			yield return null;
		}
		while (battleAnim.IsPlayingDead) {
			yield return null;
		}
		
		while (particle.isPlaying) {
			yield return null;
		}
		
		yield return stagger;
		
		if (!target1.IsDead)
			target1.PlayAnimation (target1.IsStunned ? "stun" : "idle");
		if (target2 != null && !target2.IsDead)
			target2.PlayAnimation (target2.IsStunned ? "stun" : "idle");
		
		yield return battleAnim.PlayUnitAnimation (user, "castoff");
		
		// Moves the user back before the blackout fades; the loop below waits for that move to
		// end.
		battleAnim.PlayMoveBack (user, true);
		
		battleAnim.HideSkillName ();
		yield return battleAnim.SetBlackout (false, 0.25f);
		
		while (user.IsMoving) {
			yield return null;
		}
		
		user.BackToBattlePosition ();
		
		while (user.IsMoving) {
			yield return null;
		}
		
		battleAnim.UnHighlightUnits ();
		
		isPlaying = false;
	}
}
