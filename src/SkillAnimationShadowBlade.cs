/*
 * Plays a single-target dash strike on skill.Targets[0]. On a hit the particle plays with two
 * camera shakes and a stagger; on a miss the attack sound and an evade play. Texts and the health
 * update follow, then the sequence waits for particle, text and death animation before the user
 * moves back and highlights are cleared.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationShadowBlade : SkillAnimationModule {
	public ParticleSystem particle;

    public override void Play() {
		if(!isPlaying){
			StartCoroutine(StartPlaying());
		}
	}
	IEnumerator StartPlaying(){
		isPlaying = true;
		
		Start();
		
		InGameCharacter user = skill.User;
		InGameCharacter target = skill.Targets[0];

		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true, 0.25f);
		battleAnim.ShowSkillName(skill.SkillName);

		Vector3 targetPos = target.transform.position;
		transform.position = targetPos;
		
		AzureSoundManager2D.PlaySFX("Dash");
		
		yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, true);

        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");
        
        Coroutine shake = null;
        // The particle and skill sound play only on a hit; a miss uses the user's normal attack
        // sound, looked up by its base character ID.
        if (skill.IsHit[0]) {
            particle.Play();
            AzureSoundManager2D.PlaySFX(skill.SkillName);
            shake = battleAnim.ShakeCamera(8, 0.4f, 3f);
        }
        else {
            AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
        }

        battleAnim.PlayUnitAnimation(user, "cast2");

        Coroutine stagger = null;
        if (skill.IsHit[0]) {
            stagger = battleAnim.PlayStagger(target, 0.7f);
            battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(target);

            // The first shake finishes before the second, stronger one starts; the second is not
            // awaited.
            yield return shake;

            battleAnim.ShakeCamera(10, 0.3f, 7f);
            yield return new WaitForSeconds(0.5f);
        }
        else {
            stagger = battleAnim.PlayEvade(target);
            yield return new WaitForSeconds(0.3f);
        }

        battleAnim.ShowTexts(skill.Texts, skill.Targets);

        if (skill.IsHit[0]) {
            target.UpdateHealth();
        }

		if(target.IsDead){
			// PlayDead is not awaited here; the IsPlayingDead loop below covers it.
			battleAnim.PlayDead(target);
		}
				
		while(particle.isPlaying)
			yield return null;
		while(battleAnim.IsShowingText)
			yield return null;
        while(battleAnim.IsPlayingDead)
			yield return null;
        // On a miss, stagger holds the evade, so the idle animation waits for either reaction.
        yield return stagger;
        if (!target.IsDead) {
            target.PlayIdleAnimation();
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
		
		isPlaying = false;
	}

}
