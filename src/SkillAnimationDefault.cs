/*
 * Plays a configurable skill animation: type selects either a buff sequence centered on the user
 * or an offensive sequence on the first target. The inspector fields tune the offensive timing:
 * textDelay for when texts appear, shake for the camera shake arguments, and shakeDelay for a
 * pause before each hit target's shake. Both sequences set isPlaying at start and clear it at the
 * end, and Play refuses to start while it is set.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationDefault : SkillAnimationModule {
	
	public ParticleSystem particle;
	public enum TYPE { BUFF = 1, OFFENSIVE = 2, DEFENSIVE = 3 }
	public TYPE type = TYPE.BUFF;
	
	public float textDelay = 0.2f;
	/// <summary>
	/// Packed ShakeCamera arguments: x is cast to int for the first argument, and y and z are
	/// passed as they are. The default gives ShakeCamera(10, 0.2f, 6.5f).
	/// </summary>
	public Vector3 shake = new Vector3 (10f, 0.2f, 6.5f);
	/// <summary>
	/// Seconds to wait before each hit target's shake. Zero means no wait, so all hits land in the
	/// same frame.
	/// </summary>
	public float shakeDelay = 0;
	
	public override void Play () {
		if (isPlaying)
			return;
		
		Start (); // Start Particle System since it's slow
		
		switch (type) {
		case TYPE.BUFF:
			StartCoroutine (StartPlayingBuff());
			break;
		case TYPE.OFFENSIVE:
			StartCoroutine (StartPlayingOffensive());
			break;
		}
	}
	
	IEnumerator StartPlayingBuff () {
		isPlaying = true;
		
		InGameCharacter user = skill.User;
		Vector3 pos = user.transform.position;
		pos.z = -50f;
		// Centers the effect on the user with z set to -50.
		transform.position = pos;
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		user.UpdateHealth ();
		user.UpdateAP ();
		
		// The charge animation is awaited before the particle and the skill sound start.
		yield return battleAnim.PlayUnitAnimation (user, "charge");
		
		particle.Play ();
		AzureSoundManager2D.PlaySFX (skill.SkillName);
		
		// Texts appear textDelay seconds after the particle starts, 0.2 s by default.
		yield return new WaitForSeconds (textDelay);
		battleAnim.ShowTexts (skill.Texts, skill.Targets);
		AzureSoundManager2D.PlaySFX ("StatsUp");
		
		while (battleAnim.IsShowingText) {
			yield return null;
		}
		while (particle.isPlaying) {
			yield return null;
		}
		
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
	
	IEnumerator StartPlayingOffensive () {
		isPlaying = true;
		
		InGameCharacter user = skill.User;
		Vector3 pos = skill.Targets[0].transform.position;
		pos.z = -50f;
		transform.position = pos;
		Start (); // Start Particle System since it's slow
		
		battleAnim.HighlightUnits (skill.Targets);
		battleAnim.HighlightUnit (user);
		battleAnim.ShowTargetsHealthbar (skill.Targets);
		
		battleAnim.SetBlackout (true, 0.25f);
		battleAnim.ShowSkillName (skill.SkillName);
		
		// Only melee users dash; they stop one unit short in z from the first target, and the move
		// is awaited.
		if (user.IsMelee) {
			InGameCharacter target = skill.Targets[0];
			Vector3 targetPos = target.transform.position;
			AzureSoundManager2D.PlaySFX ("Dash");
			yield return battleAnim.MoveUnitTo (user, targetPos + Vector3.back, true);
		}
		
		user.UpdateAP ();
		yield return battleAnim.PlayUnitAnimation (user, "cast1");
		
		// On a miss of the first target the particle is skipped and the user's own attack sound
		// plays instead, looked up by BaseChar.ID.
		if (skill.IsHit[0]) {
			particle.Play ();
			AzureSoundManager2D.PlaySFX (skill.SkillName);
		} else {
			AzureSoundManager2D.PlaySFX (ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
		}
		
		battleAnim.PlayUnitAnimation (user, "cast2");
		
		float staggerDuration = 0.6f;
		Coroutine stagger = null;
		// The stagger kept for the wait below comes from the last hit target, or from the most
		// recent evade. For example, with IsHit [true, false, true] the last target's stagger is
		// kept; with [true, true, false] the last target's evade is kept.
		for (int i = 0; i < skill.Targets.Length; i++) {
			if (skill.IsHit[i]) {
				if (shakeDelay > 0)
					yield return new WaitForSeconds (shakeDelay);
				battleAnim.ShakeCamera ((int)shake.x, shake.y, shake.z);
				Coroutine stag = battleAnim.PlayStagger (skill.Targets[i], staggerDuration);
				battleAnim.PlayHitSound (skill.User);
				battleAnim.PlayGetHitSound (skill.Targets[i]);
				if (i == skill.Targets.Length - 1)
					stagger = stag;
			} else 
				stagger = battleAnim.PlayEvade (skill.Targets[i]);
		}
		
		yield return new WaitForSeconds (textDelay);
		battleAnim.ShowTexts (skill.Texts, skill.Targets);
		// Every target's AP is refreshed, but health is updated only on a hit. Ailments are shown
		// only when the skill carries them.
		for (int i = 0; i < skill.Targets.Length; i++) {
			InGameCharacter target = skill.Targets[i];
			if (skill.IsAilments)
				target.ShowAilments ();
			if (skill.IsHit[i])
				target.UpdateHealth ();
			target.UpdateAP ();
			if (target.IsDead)
				battleAnim.PlayDead (target);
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
			InGameCharacter target = skill.Targets[i];
			if (!target.IsDead)
				target.PlayIdleAnimation ();
		}
		
		yield return battleAnim.PlayUnitAnimation (user, "castoff");
		
		// Melee users run the move-back. Ranged users only return to idle in place.
		if (user.IsMelee)
			battleAnim.PlayMoveBack (user, true);
		else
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
