/*
 * Plays a breath attack over all targets: the user moves to a fixed spot, casts, and a tween plays
 * forward and then back while the breath particle runs. After that, the affected targets react in
 * random order, 0.1 s apart; texts, health, deaths and ailments are applied in index order; and
 * the coroutine waits for everything to settle before the user moves back and isPlaying clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillAnimationDragonBreath : SkillAnimationModule {
	
	public ParticleSystem particle;
	public AzureTweener tweener;
	
	public override void Play () {
		if (!isPlaying)
			StartCoroutine (StartPlaying());
	}
	
	IEnumerator StartPlaying () {
		isPlaying = true;
		
		InGameCharacter user = skill.User;
		
		Start (); // Start Particle System since it's slow
		
		// Sets the module at the origin with z at -50 before the sequence starts.
		Vector3 pos = new Vector3 (0, 0, -50f);
		transform.position = pos;
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		
		pos = user.transform.position;
		// The user keeps its z but moves to x 140, y 85. The move is not awaited, so the loop
		// below polls IsMoving instead.
		pos.x = 140f;
		pos.y = 85f;
		battleAnim.MoveUnitTo (user, pos, false);
		AzureSoundManager2D.PlaySFX ("Dash");
		
		while (user.IsMoving)
			yield return null;
		
		user.UpdateAP ();
		yield return battleAnim.PlayUnitAnimation (user, "cast1");
		
		tweener.Reset ();
		particle.Play ();
		battleAnim.ShakeCamera (6, 1f, 8f);
		AzureSoundManager2D.PlaySFX (skill.SkillName);
		tweener.Tween ();
		// The forward tween must finish before the 0.2 s hold and TweenBack.
		while (tweener.IsTweening)
			yield return null;
		
		yield return new WaitForSeconds (0.2f);
		
		tweener.TweenBack ();
		float staggerDuration = 1f;
		
		yield return new WaitForSeconds (0.3f);
		
		List<int> indexes = new List<int>();
		for (int i = 0; i < skill.Targets.Length; i++)
			indexes.Add (i);
		
		Coroutine stagger = null;
		// Draws the remaining indices at random until none are left. For example, with [0, 1, 2],
		// a draw of position 1 picks target 1 and leaves [0, 2]. Unaffected targets are removed
		// without the 0.1 s delay. Remove removes by value, which works because every index occurs
		// once.
		while (indexes.Count > 0) {
			int index = AzureRNG.PickRandomIndex (indexes.Count);
			int i = indexes[index];
			if (skill.IsAffectedBySkill[i]) {
				if (skill.IsHit[i]) {
					// Each reaction overwrites stagger, so only the last one in the random order
					// is awaited.
					stagger = battleAnim.PlayStagger (skill.Targets[i], staggerDuration);
					battleAnim.PlayHitSound (skill.User);
					battleAnim.PlayGetHitSound (skill.Targets[i]);
				}
				else
					stagger = battleAnim.PlayEvade (skill.Targets[i]);
				indexes.Remove (i);
				
				yield return new WaitForSeconds (0.1f);
			} else
				indexes.Remove (i);
		}
		
		for (int i = 0; i < skill.Targets.Length; i++) {
			if (!skill.IsAffectedBySkill[i])
				continue;
			
			battleAnim.ShowTextWithIndex (skill.Texts[i], skill.Targets[i], i);
			
			InGameCharacter target = skill.Targets[i];
			if (skill.IsHit[i])
				target.UpdateHealth ();
			
			if (target.IsDead)
				battleAnim.PlayDead (target);
			else
				target.ShowAilments ();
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
		
		for (int i = 0; i < skill.Targets.Length; i++) {
			if (!skill.IsAffectedBySkill[i])
				continue;
			
			InGameCharacter target = skill.Targets[i];
			if (!target.IsDead)
				target.PlayAnimation (target.IsStunned ? "stun" : "idle");	
		}
		
		// cast2 plays only after all reactions and texts have finished, just before castoff.
		yield return battleAnim.PlayUnitAnimation (user, "cast2");
		yield return battleAnim.PlayUnitAnimation (user, "castoff");
		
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
