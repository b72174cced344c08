/*
 * Plays a two-target blast: the user dashes to the first target or to a centred point, fires the
 * shared particle, and runs hit reactions for each target. It adds options for camera shakes on
 * the blast and on each hit, a configurable hit sound, and an AP refresh on hit targets. The first
 * target's hit runs alongside the main flow. The second target's hit runs to completion, but only
 * if that target exists and is affected. After text, death, particle and the first hit have ended,
 * survivors return to stun or idle, the user moves back, and both hit effects are deactivated.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationTurbulence : SkillAnimationModule {
	public ParticleSystem particle;
	public ParticleSystem hitBig1;
	public ParticleSystem hitBig2;
	public float firstDelay;
	public float secondDelay = 0.1f;
	public float textDelay1 = 0.5f;
	public float textDelay2 = 0.5f;
	public bool moveToCenterX;
	public bool moveToCenterY;
	public bool immediate = true;
	public bool shakeOnBlast = true;
	public bool shakeOnHit;
	/// <summary>
	/// The x value is truncated to int as the first ShakeCamera argument; y and z pass unchanged.
	/// </summary>
	public Vector3 shakeHit = new Vector3(20, 0.1f, 7f);
	/// <summary>
	/// When it differs from string.Empty, it plays instead of the target's own get-hit sound.
	/// </summary>
	public string hitSound;

    public override void Play() {
		if(!isPlaying){
			StartCoroutine(StartPlaying());
		}
	}
	IEnumerator StartPlaying(){
		isPlaying = true;
		Start();
		
		InGameCharacter user = skill.User;
		InGameCharacter target1 = skill.Targets[0];
		// Null when there is one target. The second hit also requires IsAffectedBySkill[1].
		InGameCharacter target2 = skill.Targets.Length > 1 ? skill.Targets[1] : null;

		Vector3 pos = target1.transform.position;
		pos.z = -50;
		if (moveToCenterX) {
			pos.x = 0;
		}
		transform.position = pos;
		
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true, 0.25f);
		battleAnim.ShowSkillName(skill.SkillName);
		
		Vector3 targetPos = target1.transform.position;
		if (moveToCenterX) {
			targetPos.x = 0;
		}
		// Centres on the mean target Y; for example, targets at y 3, 1 and -1 give 1.
		if (moveToCenterY) {
			float y = 0;
			int count = 0;
			for (int i = 0; i < skill.Targets.Length; i++) {
				InGameCharacter target = skill.Targets[i];
				y += target.transform.position.y;
				count++;
			}
			if (count > 0) {
				y /= (float)count;
			}
			targetPos.y = y;
		}
		
		AzureSoundManager2D.PlaySFX("Dash");
		// The user stops one unit back on z from the aim point.
		yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, !moveToCenterX);
		
		user.UpdateAP();
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
        
        // With immediate false, cast2 completes before the blast; with true, it starts with the
        // blast and is not awaited.
        if (!immediate) {
            yield return battleAnim.PlayUnitAnimation(user, "cast2");
        }
		
		particle.Play();

        if (shakeOnBlast) {
            battleAnim.ShakeCamera(10, 0.2f, 7f);
        }

        AzureSoundManager2D.PlaySFX(skill.SkillName);

		if (immediate) {
            battleAnim.PlayUnitAnimation(user, "cast2");
        }

        yield return new WaitForSeconds(firstDelay);
		
		// target1
		Coroutine stagger = StartCoroutine(HitAnimation(target1, 0, hitBig1, textDelay1));
		
		// target2
		if(target2 != null && skill.IsAffectedBySkill[1]){
			// Target2's hit starts secondDelay after target1's and is awaited in full.
			yield return new WaitForSeconds(secondDelay);
			yield return StartCoroutine(HitAnimation(target2, 1, hitBig2, textDelay2));
        }

		while(battleAnim.IsShowingText)
			yield return null;
        while (battleAnim.IsPlayingDead)
            yield return null;
        while (particle.isPlaying)
			yield return null;

        // Waits for target1's full HitAnimation coroutine, which includes its text delay and any
        // death animation.
        yield return stagger;

        if (!target1.IsDead) {
            // Survivors return to a stun or idle loop, depending on their state after the hit.
            target1.PlayAnimation(target1.IsStunned ? "stun" : "idle");
        }
        if (target2 != null && !target2.IsDead) {
            target2.PlayAnimation(target2.IsStunned ? "stun" : "idle");
        }

        yield return battleAnim.PlayUnitAnimation(user, "castoff");
		
		battleAnim.PlayMoveBack(user, true);
		
		battleAnim.HideSkillName();
		yield return battleAnim.SetBlackout(false, 0.25f);
		
		while(user.IsMoving)
			yield return null;
		
		user.BackToBattlePosition();
		
		while(user.IsMoving)
			yield return null;
		
		battleAnim.UnHighlightUnits();
		
		// The hit effects stay active until the whole sequence ends.
		hitBig1.gameObject.SetActive(false);
		hitBig2.gameObject.SetActive(false);
		
		isPlaying = false;
	}

	/// <summary>
	/// On a hit it plays an optional shake, a 1-second stagger and the hit sounds, and places the
	/// hit effect at the target with z set to -50. On a miss it plays an evade. After textDelay the
	/// indexed text shows. Hit targets then get health, AP and ailments refreshed before any death
	/// animation and the final wait on the reaction.
	/// </summary>
	IEnumerator HitAnimation(InGameCharacter target, int index, ParticleSystem particle, float textDelay) {
		Coroutine stagger = null;

		bool hit = skill.IsHit[index];
		if (hit) {
			if (shakeOnHit) {
				battleAnim.ShakeCamera((int)shakeHit.x, shakeHit.y, shakeHit.z);
			}
			stagger = battleAnim.PlayStagger(target, 1f);
			battleAnim.PlayHitSound(skill.User);
            if(hitSound != string.Empty){
                AzureSoundManager2D.PlaySFX(hitSound);
            }
            else{
                battleAnim.PlayGetHitSound(target);
            }
            Vector3 pos = target.transform.position;
			pos.z = -50;
			particle.transform.position = pos;
			particle.gameObject.SetActive(true);
			particle.Play();
		}
		else {
			stagger = battleAnim.PlayEvade(target);
		}
		yield return new WaitForSeconds(textDelay);
		
		battleAnim.ShowTextWithIndex(skill.Texts[index], target, index, true);
		
		if (hit) {
			target.UpdateHealth();
			target.UpdateAP();
			target.ShowAilments();
		}
		if (target.IsDead) {
			yield return battleAnim.PlayDead(target);
		}
		
		yield return stagger;
	}
}
