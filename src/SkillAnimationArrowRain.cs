/*
 * Plays an area arrow skill on the opposing side: the effect sits at the player centre for an
 * enemy user and at the enemy centre otherwise. After a 0.5 s delay, the affected targets react
 * one at a time in random order, 0.2 s apart. Damage texts, health updates and deaths are applied
 * only once the particle effect has stopped. The sequence then waits for texts, death animations
 * and the last stagger before it restores idle poses and returns the user.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAnimationArrowRain : SkillAnimationModule {
    public ParticleSystem particle;

    public override void Play () {
        if (!isPlaying) {
            StartCoroutine (StartPlaying ());
        }
    }

    IEnumerator StartPlaying () {
        isPlaying = true;

        InGameCharacter user = skill.User;

        Start ();

        Vector3 pos = user.isEnemy ? battleAnim.GetPlayerCenterPos () : battleAnim.GetEnemyCenterPos ();
        pos.z = -50;
        transform.position = pos;

        battleAnim.HighlightUnits (skill.Targets);
        battleAnim.HighlightUnit (user);
        battleAnim.ShowTargetsHealthbar (skill.Targets);
        battleAnim.SetBlackout (true, 0.25f);
        battleAnim.ShowSkillName (skill.SkillName);

        user.UpdateAP ();
        yield return battleAnim.PlayUnitAnimation (user, "cast1");

        particle.Play ();
        AzureSoundManager2D.PlaySFX (skill.SkillName);
        battleAnim.PlayUnitAnimation (user, "cast2");

        float staggerDuration = 0.5f;

        yield return new WaitForSeconds (0.5f);

        Coroutine stagger = null;
        // indexes holds every target index not yet handled. Each pass draws one at random and
        // removes it, so each index reacts at most once.
        List<int> indexes = new List<int> ();
        for (int a = 0; a < skill.Targets.Length; a++) {
            indexes.Add (a);
        }

        while (indexes.Count > 0) {
            int index = indexes[AzureRNG.PickRandomIndex (indexes.Count)];
            // Unaffected targets are discarded without the 0.2 s wait, so they add no delay.
            if (!skill.IsAffectedBySkill[index]) {
                indexes.Remove (index);
                continue;
            }
            if (skill.IsHit[index]) {
                battleAnim.ShakeCamera (10, 0.2f, 4);
                // stagger keeps only the most recent reaction, and that is the one awaited later.
                stagger = battleAnim.PlayStagger (skill.Targets[index], staggerDuration);
                battleAnim.PlayHitSound (skill.User);
                battleAnim.PlayGetHitSound (skill.Targets[index]);
            } else {
                stagger = battleAnim.PlayEvade (skill.Targets[index]);
            }
            indexes.Remove (index);
            yield return new WaitForSeconds (0.2f);
        }

        // Texts wait for the whole rain to end, unlike the reactions, which begin while it is
        // still falling.
        while (particle.isPlaying) {
            yield return null;
        }
        
        for (int a = 0; a < skill.Targets.Length; a++) {
            if (!skill.IsAffectedBySkill[a]) {
                continue;
            }
            battleAnim.ShowTextWithIndex (skill.Texts[a], skill.Targets[a], a);
            InGameCharacter targ = skill.Targets[a];
            if (skill.IsHit[a]) {
                targ.UpdateHealth ();
            }
            if (targ.IsDead) {
                battleAnim.PlayDead (targ);
            }
        }

        while (battleAnim.IsShowingText) {
            yield return null;
        }

        while (battleAnim.IsPlayingDead) {
            yield return null;
        }

        yield return stagger;

        for (int a = 0; a < skill.Targets.Length; a++) {
            if (!skill.IsAffectedBySkill[a]) {
                continue;
            }
            InGameCharacter targ = skill.Targets[a];
            if (!targ.IsDead) {
                targ.PlayIdleAnimation ();
            }
        }

        yield return battleAnim.PlayUnitAnimation (user, "castoff");
        user.PlayAnimation ("idle");
        battleAnim.HideSkillName ();

        yield return battleAnim.SetBlackout (false, 0.25f);

        // Any movement of the user finishes before BackToBattlePosition starts a new one.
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
