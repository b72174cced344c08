/*
 * Strikes every target marked in skill.IsAffectedBySkill with its own thunder effect. The strikes
 * are spaced 0.2 seconds apart, and each runs as a separate ShowThunder coroutine. The component
 * sits at the centre of the user's own side. playCount tracks the strikes still running, and the
 * main coroutine polls it every 0.1 seconds before the user's castoff, return and unhighlighting.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationThunderStorm : SkillAnimationModule {
	/// <summary>
	/// Indexed in step with skill.Targets, so it needs an entry for every target index.
	/// </summary>
	public ParticleSystem[] thunders;
	
	private int playCount;

    public override void Play() {
		if(!isPlaying){
			StartCoroutine(StartPlaying());
		}
	}
	IEnumerator StartPlaying(){
		isPlaying = true;

		InGameCharacter user = skill.User;
        
        Start();

        transform.position = user.isEnemy ? battleAnim.GetEnemyCenterPos() : battleAnim.GetPlayerCenterPos();

        battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true, 0.25f);
		battleAnim.ShowSkillName(skill.SkillName);

        user.UpdateAP();

		yield return battleAnim.PlayUnitAnimation(user, "cast1");
				
		battleAnim.PlayUnitAnimation(user, "cast2");
		for (int i = 0; i < skill.Targets.Length; i++) {
            if (!skill.IsAffectedBySkill[i]) {
                continue;
            }
            // Only index 0 skips the gap, so if target 0 is unaffected, the first strike still
            // waits 0.2 seconds.
            if (i != 0){
                yield return new WaitForSeconds(0.2f);
            }
            AzureSoundManager2D.PlaySFX(skill.SkillName);

			// ShowThunder raises playCount before its first yield, so the wait loop below sees
			// every started strike.
			StartCoroutine(ShowThunder(thunders[i], i));
		}
		
		while(playCount > 0)
			yield return new WaitForSeconds(0.1f);
		
		yield return battleAnim.PlayUnitAnimation(user, "castoff");
		user.PlayAnimation("idle");
		battleAnim.HideSkillName();
		yield return battleAnim.SetBlackout(false, 0.25f);
		user.BackToBattlePosition();
		
		while(user.IsMoving)
			yield return null;
		
		battleAnim.UnHighlightUnits();
		
		isPlaying = false;
	}
	
	/// <summary>
	/// On a hit, health updates 0.25 seconds after the bolt, and the stagger lasts thunder.duration
	/// minus 0.3; for example, 0.9 seconds for a 1.2-second effect. On a miss the text appears
	/// after 0.1 seconds and an evade plays. A death animation is awaited before playCount drops.
	/// </summary>
	IEnumerator ShowThunder(ParticleSystem thunder, int index){
        playCount++;

        InGameCharacter target = skill.Targets[index];
		Vector3 pos = target.transform.position;
		pos.z = -50;
		thunder.transform.position = pos;
		thunder.Play();

        battleAnim.ShakeCamera(10, 0.5f, 4f);

        if (skill.IsHit[index]) {
            yield return new WaitForSeconds(0.25f);

            target.UpdateHealth();

            battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(skill.Targets[index]);
            battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);
            yield return battleAnim.PlayStagger(target, thunder.duration - 0.3f);
        }
        else {
            yield return new WaitForSeconds(0.1f);
            battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);
            yield return battleAnim.PlayEvade(target);
        }

		if (target.IsDead) {
			yield return battleAnim.PlayDead(target);
		}
        else {
            target.ShowAilments();
        }

        if (!target.IsDead) {
            target.PlayIdleAnimation();
        }

        while (battleAnim.IsShowingText) {
			yield return null;
		}
		
		playCount--;
	}
	
}
