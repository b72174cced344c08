/*
 * Plays a single-target boomerang skill as one coroutine: it highlights the units, runs the user's
 * cast animations, tweens the boomerang from the user to the first target and back, and then
 * applies the hit or evade result to that target. Play starts the sequence only while isPlaying is
 * false, and the coroutine clears the flag only at its very end, so a second Play during the
 * animation is ignored.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationBoomerangBash : SkillAnimationModule {
	
	public ParticleSystem boomerang;
	public AzurePositionTweener tweener;
	
	public ParticleSystem hit;
	
	public override void Play () {
		if (!isPlaying)
			StartCoroutine (StartPlaying());
	}
	
	IEnumerator StartPlaying () {
		isPlaying = true;
		
		Start(); // Start Particle System since it's slow
		
		InGameCharacter user = skill.User;
		InGameCharacter target = skill.Targets[0];
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		
		// The hit effect is placed at the target now, so at impact only hit.Play is needed.
		hit.transform.position = target.transform.position;
		
		user.UpdateAP ();
		yield return battleAnim.PlayUnitAnimation (user, "cast1");
		// cast2 is not awaited, so the throw starts while it plays.
		battleAnim.PlayUnitAnimation (user, "cast2");
		
		tweener.startPosition = user.transform;
		tweener.targetPosition = target.transform;
		
		tweener.Reset ();
		tweener.Tween ();
		
		boomerang.Play ();
		AzureSoundManager2D.PlaySFX (skill.SkillName);
		
		Coroutine stagger = null;
		// A hit waits 0.25 s before the impact effects; a miss waits 0.15 s before the evade. Only
		// IsHit[0] is read because only Targets[0] is animated.
		if (skill.IsHit[0]) {
			yield return new WaitForSeconds (0.25f);
			battleAnim.ShakeCamera (10, 0.2f, 6f);
			stagger = battleAnim.PlayStagger (target, 0.75f);
			battleAnim.PlayHitSound (skill.User);
			battleAnim.PlayGetHitSound (target);
			hit.Play ();
		} else {
			yield return new WaitForSeconds (0.15f);
			stagger = battleAnim.PlayEvade (target);
		}	
		yield return new WaitForSeconds (0.1f);
		
		battleAnim.ShowTexts (skill.Texts, skill.Targets);

		if (skill.IsHit[0])
			target.UpdateHealth ();
		
		if (target.IsDead) 
			battleAnim.PlayDead (target);
		else
			target.ShowAilments ();
		
		yield return new WaitForSeconds (0.1f);
		
		// The return tween starts before the waits below, so it runs alongside the texts and the
		// death animation.
		tweener.TweenBack ();
		
		while (battleAnim.IsShowingText) {
			yield return null;
		}
		while (battleAnim.IsPlayingDead) {
			yield return null;
			}
		
		while (tweener.IsTweening) {
			yield return null;
		}
		
		yield return stagger;
		
		yield return battleAnim.PlayUnitAnimation (user, "castoff");
		if (!target.IsDead)
			target.PlayIdleAnimation ();
		
		user.PlayAnimation ("idle");
		
		battleAnim.HideSkillName ();
		yield return battleAnim.SetBlackout (false, 0.25f);
		
		// Waits for any movement still under way, then starts the return to battle position and
		// waits for that move as well.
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
