/*
 * Plays a recharge on skill.Targets[0]. The user casts while the particle plays, then health bars,
 * texts and the user's AP update before the sequence waits for text and particle, returns the user
 * and clears highlights.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationRecharge : SkillAnimationModule {
	public ParticleSystem particle;

    public override void Play() {
		if(!isPlaying){
			StartCoroutine(StartPlaying());
		}
	}
	IEnumerator StartPlaying(){
		isPlaying = true;
		
		InGameCharacter user = skill.User;
		InGameCharacter target = skill.Targets[0];
		Vector3 pos = target.transform.position;
		pos.z = -50;
		transform.position = pos;

		Start();
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		// Health bars stay hidden during the cast and reappear only once the result texts are
		// shown.
		battleAnim.HideAllHealthbar();
		battleAnim.SetBlackout(true, 0.25f);
		battleAnim.ShowSkillName(skill.SkillName);
		
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		
		particle.Play();
		
		AzureSoundManager2D.PlaySFX(skill.SkillName);
		
		battleAnim.PlayUnitAnimation(user, "cast2");

		// Texts appear 1.1 seconds before the particle's duration ends; for example, with a
		// 2.5-second duration they appear after 1.4 seconds.
		yield return new WaitForSeconds(particle.duration - 1.1f);

		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.ShowTexts(skill.Texts, skill.Targets);

        user.UpdateAP();

		while(battleAnim.IsShowingText)
			yield return null;
		while(particle.isPlaying)
			yield return null;
		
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

}
