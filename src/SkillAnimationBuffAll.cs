/*
 * Plays a skill that buffs several targets: after the user's cast, it starts one ShowBuff
 * coroutine per affected target, 0.2 s apart. The playCount field counts those coroutines still
 * running, and the main sequence waits until the count returns to zero before it finishes the
 * cast. buffs is indexed by target index, so it needs at least as many entries as Targets.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationBuffAll : SkillAnimationModule {
	
	public string SoundName;
	public ParticleSystem[] buffs = null;
	/// <summary>
	/// Number of ShowBuff coroutines still running. It goes up by one when a coroutine starts and
	/// down by one when it ends.
	/// </summary>
	int playCount = 0;
	
	public override void Play () {
		if (!isPlaying)
			StartCoroutine (StartPlaying());
	}
	
	IEnumerator StartPlaying () {
		isPlaying = true;
		
		Start (); // Start Particle System since it's slow
		
		InGameCharacter user = skill.User;
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		
		user.UpdateAP ();
		
		yield return battleAnim.PlayUnitAnimation (user, "cast1");
		AzureSoundManager2D.PlaySFX ("Cast");
		
		battleAnim.PlayUnitAnimation (user, "cast2");
		yield return new WaitForSeconds (0.2f);
		
		for (int i = 0; i < skill.Targets.Length; i++) {
			if (skill.IsAffectedBySkill[i]) {
				
				AzureSoundManager2D.PlaySFX (SoundName);
				// StartCoroutine runs ShowBuff up to its first yield at once, so playCount is
				// raised before the wait loop below reads it.
				StartCoroutine (ShowBuff (buffs[i], i));
				
				yield return new WaitForSeconds (0.2f);
			}
		}
		
		// Polls every 0.1 s until every buff has shown its text and finished its particles.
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
	
	IEnumerator ShowBuff (ParticleSystem buff, int index) {
		playCount++;
		
		InGameCharacter target = skill.Targets[index]; 
		
		Vector3 pos = target.transform.position;
		// Keeps the target's x and y and sets z to -50 for the effect.
		pos.z = -50f;
		buff.transform.position = pos;
		buff.Play ();
		
		yield return new WaitForSeconds (1.2f);
		battleAnim.ShowTextWithIndex (skill.Texts[index], skill.Targets[index], index);
		AzureSoundManager2D.PlaySFX ("StatsUp");
		
		while (battleAnim.IsShowingText) {
			yield return null;
		}
		while (buff.isPlaying) {
			yield return null;
		}
		
		playCount--;
	}
}
