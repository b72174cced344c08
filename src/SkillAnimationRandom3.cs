/*
 * Plays a two-target melee skill as one coroutine. The user dashes to the first target or to a
 * centred point, casts, and fires a shared particle. Hit or evade reactions then run for the first
 * target and, after a short gap, for the second, reading skill.IsHit, skill.Texts and
 * skill.Targets at index 0 and 1. The isPlaying flag is set at the start and cleared only at the
 * end, so Play ignores calls while a run is in progress.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationRandom3 : SkillAnimationModule {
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
        // With a single target, target2 stays null, and every later use of it is guarded.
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
		if (moveToCenterY) {
			// Averages the Y of all targets; for example, targets at y 2 and -4 give -1. count
			// always ends equal to Targets.Length.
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
		// The user stops one unit back on z from the computed aim point.
		yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, !moveToCenterX);
		
		user.UpdateAP();
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
        
        // With immediate false, cast2 finishes before the particle starts; with true, cast2 starts
        // alongside the particle and is not awaited.
        if (!immediate) {
            yield return battleAnim.PlayUnitAnimation(user, "cast2");
        }
		
		particle.Play();
		AzureSoundManager2D.PlaySFX(skill.SkillName);

		if (immediate) {
            battleAnim.PlayUnitAnimation(user, "cast2");
        }

		yield return new WaitForSeconds(firstDelay); 

        // target1
		Coroutine stagger = StartCoroutine(HitAnimation(target1, 0, hitBig1, textDelay1));

        // target2
		if(target2 != null){
			// Target2's hit starts secondDelay after target1's and is awaited in full, while
			// target1's keeps running in parallel.
			yield return new WaitForSeconds(secondDelay);
			yield return StartCoroutine(HitAnimation(target2, 1, hitBig2, textDelay2));
        }

		while(battleAnim.IsShowingText)
			yield return null;
		while(battleAnim.IsPlayingDead)
			yield return null;
		while(particle.isPlaying)
			yield return null;
        // stagger holds target1's whole HitAnimation coroutine, so this waits until that sequence,
        // including any death animation, has ended.
        yield return stagger;

        if (!target1.IsDead) {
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

        // The hit effects stay active from their first hit until the whole sequence ends.
        hitBig1.gameObject.SetActive(false);
        hitBig2.gameObject.SetActive(false);
		
		isPlaying = false;
	}

	/// <summary>
	/// Starts a stagger on a hit or an evade on a miss, waits textDelay, and shows the indexed
	/// text. On a hit it also refreshes health and ailments, then plays death if needed and waits
	/// for the stagger or evade to end. The hit effect is placed at the target with z set to -50
	/// and activated.
	/// </summary>
	IEnumerator HitAnimation(InGameCharacter target, int index, ParticleSystem particle, float textDelay) {
        Coroutine stagger = null;
        bool hit = skill.IsHit[index];
		if (hit) {
			stagger = battleAnim.PlayStagger(target, 1f);
			battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(target);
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
			target.ShowAilments();
		}
			
		if(target.IsDead){
			yield return battleAnim.PlayDead(target);
		}

		yield return stagger;

    }


}
