/*
 * Plays a group heal: the module moves to the center of the user's own side, plays a ray, and then
 * starts one ShowHeal coroutine per affected target, 0.1 s apart. Each ShowHeal raises playCount
 * when it starts and lowers it when it ends, and StartPlaying waits for the count to reach zero
 * before the castoff. heals is indexed by target index, so it needs at least as many entries as
 * Targets.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationCardinalBlessing : SkillAnimationModule {
	
	public ParticleSystem ray = null;
	public ParticleSystem[] heals = null;
	int playCount = 0;
	
	public override void Play () {
		if (!isPlaying)
			StartCoroutine (StartPlaying());
	}
	
	IEnumerator StartPlaying () {
		isPlaying = true;
		
		InGameCharacter user = skill.User;
		Start (); // Start Particle System since it's slow
		
		Vector3 pos;
		// Enemy users center the effect on the enemy side and player users on the player side, so
		// the whole module transform moves there.
		if (user.isEnemy)
			pos = battleAnim.GetEnemyCenterPos ();
		else
			pos = battleAnim.GetPlayerCenterPos ();
		transform.position = pos;
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		
		user.UpdateAP ();
		
		yield return battleAnim.PlayUnitAnimation (user, "cast1");
		ray.Play ();
		AzureSoundManager2D.PlaySFX (skill.SkillName);
		
		battleAnim.PlayUnitAnimation (user, "cast2");
		yield return new WaitForSeconds (0.2f);
		
		for (int i = 0; i < skill.Targets.Length; i++) {
			if (skill.IsAffectedBySkill[i]) {

				// ShowHeal runs up to its first yield inside this call, so playCount is already
				// raised before the wait loop.
				StartCoroutine (ShowHeal (heals[i], i));
				yield return new WaitForSeconds (0.1f);
			}
		}
		
		while (playCount > 0) {
			yield return new WaitForSeconds (0.1f);
		}
		
		yield return battleAnim.PlayUnitAnimation (user, "castoff");
		user.PlayAnimation ("idle");
		
		battleAnim.HideSkillName ();
		yield return battleAnim.SetBlackout (false, 0.25f);
		
		user.BackToBattlePosition ();
		while (user.IsMoving) {
			yield return null;
		}
		
		battleAnim.UnHighlightUnits ();
		
		isPlaying = false;
	}
	
	IEnumerator ShowHeal (ParticleSystem heal, int index) {
		playCount++;
		
		InGameCharacter target = skill.Targets[index]; 
		
		Vector3 pos = target.transform.position;
		pos.z = -50f;
		heal.transform.position = pos;
		heal.Play ();
		AzureSoundManager2D.PlaySFX ("Heal");
		
		// After 0.7 s the text, the health bar update and the ailment cure happen together, in
		// time with the heal effect.
		yield return new WaitForSeconds (0.7f);
		battleAnim.ShowTextWithIndex (skill.Texts[index], skill.Targets[index], index);
		target.UpdateHealth ();
		target.CureAll ();
		
		while (battleAnim.IsShowingText) {
			yield return null;
		}
		while (heal.isPlaying) {
			yield return null;
		}
		
		playCount--;
	}
}
