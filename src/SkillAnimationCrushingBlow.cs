/*
 * Plays a single-target heavy strike at the first target's position. The user charges and the
 * opening effect plays; on a hit the strike particle, the cast animations, stagger, sounds and
 * camera shake follow, and on a miss only an evade plays. Health and ailments are then updated for
 * a hit, and the coroutine waits for the effects, texts, death, stagger and shake before restoring
 * the user and clearing isPlaying.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationCrushingBlow : SkillAnimationModule {
	
	public ParticleSystem opening;
	public ParticleSystem particle;
	
	public override void Play () {
		if (!isPlaying)
			StartCoroutine (StartPlaying());
	}
	
	IEnumerator StartPlaying () {
		isPlaying = true;
		
		Start (); // Start Particle System since it's slow
		
		InGameCharacter user = skill.User;
		InGameCharacter target = skill.Targets[0];
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		
		Vector3 targetPos = target.transform.position;
		// The whole module moves to the target, so its effects play there.
		transform.position = targetPos;
		
		user.UpdateAP ();
		user.PlayAnimation ("charge");
		
		yield return new WaitForSeconds (0.3f);
		opening.Play ();
		
		Coroutine shake = null;
		Coroutine stagger = null;
		// The cast animations and the main particle run only on a hit. On a miss they are skipped,
		// and the castoff is skipped below as well.
		if (skill.IsHit[0]) {
			AzureSoundManager2D.PlaySFX (skill.SkillName + " Pre");
			particle.Play ();
			yield return new WaitForSeconds (0.5f);
			AzureSoundManager2D.PlaySFX (skill.SkillName);
			yield return battleAnim.PlayUnitAnimation (user, "cast1");
			battleAnim.PlayUnitAnimation (user, "cast2");
			yield return new WaitForSeconds (0.3f);
			
			stagger = battleAnim.PlayStagger (target, 0.7f);
			battleAnim.PlayHitSound (skill.User);
			battleAnim.PlayGetHitSound (target);
			shake = battleAnim.ShakeCamera (10, 0.3f, 7f);
		} else {
			stagger = battleAnim.PlayEvade (target);
			yield return new WaitForSeconds (0.3f);
		}
		
		battleAnim.ShowTexts (skill.Texts, skill.Targets);
		
		if (skill.IsHit[0]) {
			target.UpdateHealth ();
			target.ShowAilments ();
		}
		
		if (target.IsDead)
			battleAnim.PlayDead (target);
		
		// On a miss particle never started, so this loop ends at once.
		while (particle.isPlaying) {
			yield return null;
		}
		
		while (battleAnim.IsShowingText) {
			yield return null;
		}
		while (battleAnim.IsPlayingDead) {
			yield return null;
		}
		
		// On a miss shake stays null, and yielding null waits only one frame.
		yield return stagger;
		yield return shake;
		
		if (!target.IsDead)
			target.PlayIdleAnimation ();
		
		if (skill.IsHit[0])
			yield return battleAnim.PlayUnitAnimation (user, "castoff");
		user.PlayAnimation ("idle");
		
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
