/*
 * Plays a ram skill against up to two targets: the user dashes to the first target, the main
 * effect is placed halfway between user and target, and splash effects mark each target. The first
 * target's reaction, text, health and ailments are applied at once, and the second target's follow
 * 0.1 s later when present. Both use IsHit per target. The sequence waits for texts, deaths, the
 * particle, target movement and any evade before it idles survivors and sends the user back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAnimationBlindfulRam : SkillAnimationModule {
    public ParticleSystem particle;
    public ParticleSystem[] splash;

    public override void Play () {
        if (!isPlaying) {
            StartCoroutine (StartPlaying ());
        }
    }

    IEnumerator StartPlaying () {
        isPlaying = true;

        Start ();

        InGameCharacter user = skill.User;
        InGameCharacter target = skill.Targets[0];

        battleAnim.HighlightUnits (skill.Targets);
        battleAnim.HighlightUnit (user);
        battleAnim.ShowTargetsHealthbar (skill.Targets);
        battleAnim.SetBlackout (true, 0.25f);
        battleAnim.ShowSkillName (skill.SkillName);

        Vector3 targetPos = target.transform.position;
        AzureSoundManager2D.PlaySFX ("Dash");
        yield return battleAnim.MoveUnitTo (user, targetPos + Vector3.back, true);
        user.UpdateAP ();
        yield return battleAnim.PlayUnitAnimation (user, "cast1");
        // This is the midpoint of user and target; for example, user x 2 and target x 6 give x 4.
        Vector3 pos = user.transform.position + (target.transform.position - user.transform.position) / 2;
        pos.z = -50;
        transform.position = pos;

        pos = target.transform.position;
        // The first splash is placed at z -130 rather than the -50 used for the main effect.
        pos.z = -130;
        splash[0].transform.position = pos;

        particle.Play ();
        AzureSoundManager2D.PlaySFX (skill.SkillName);

        // Only indexes 0 and 1 are read, and index 0 is read unconditionally, so Targets needs at
        // least one entry.
        bool secondTargetAvailable = skill.Targets.Length > 1;

        if (secondTargetAvailable) {
            splash[1].gameObject.SetActive (true);
            Vector3 vec = skill.Targets[1].transform.position;
            vec.z = -50;
            splash[1].transform.position = vec;
        } else {
            // Stopping and hiding clears any second splash still playing or active from an earlier
            // run.
            splash[1].Stop ();
            splash[1].gameObject.SetActive (false);
        }

        battleAnim.PlayUnitAnimation (user, "cast2");

        Coroutine stagger = null;

        if (skill.IsHit[0]) {
            splash[0].Play ();
            battleAnim.ShakeCamera (10, 0.2f, 7);
            // On a hit the stagger coroutine is not kept, so only an evade is awaited at the later
            // yield.
            battleAnim.PlayStagger (target, 0.5f);
            battleAnim.PlayHitSound (skill.User);
            battleAnim.PlayGetHitSound (target);
            battleAnim.ShowTextWithIndex (skill.Texts[0], skill.Targets[0], 0);
            InGameCharacter first = skill.Targets[0];
            // Health, and then death or ailments, are resolved right away for each target, while
            // the effect is still playing.
            first.UpdateHealth ();
            if (first.IsDead) {
                battleAnim.PlayDead (first);
            } else {
                first.ShowAilments ();
            }
        } else {
            stagger = battleAnim.PlayEvade (target);
            battleAnim.ShowTextWithIndex (skill.Texts[0], skill.Targets[0], 0);
        }

        if (secondTargetAvailable) {
            if (skill.IsHit[1]) {
                float delay = 0.1f;
                splash[1].Play ();
                yield return new WaitForSeconds (delay);

                battleAnim.ShakeCamera (10, 0.2f, 7);
                battleAnim.PlayStagger (skill.Targets[1], 0.5f);
                battleAnim.PlayHitSound (skill.User);
                battleAnim.PlayGetHitSound (skill.Targets[1]);
                battleAnim.ShowTextWithIndex (skill.Texts[1], skill.Targets[1], 1);
                InGameCharacter second = skill.Targets[1];
                second.UpdateHealth ();
                if (second.IsDead) {
                    battleAnim.PlayDead (second);
                } else {
                    second.ShowAilments ();
                }
            } else {
                stagger = battleAnim.PlayEvade (skill.Targets[1]);
                battleAnim.ShowTextWithIndex (skill.Texts[1], skill.Targets[1], 1);
            }
        }

        yield return new WaitForSeconds (0.1f);

        while (battleAnim.IsShowingText) {
            yield return null;
        }

        while (battleAnim.IsPlayingDead) {
            yield return null;
        }

        while (particle.isPlaying) {
            yield return null;
        }

        while (target.IsMoving) {
            yield return null;
        }

        yield return stagger;

        // Every surviving target returns to idle, whether it was hit or evaded.
        for (int a = 0; a < skill.Targets.Length; a++) {
            InGameCharacter targ = skill.Targets[a];
            if (!targ.IsDead) {
                targ.PlayIdleAnimation ();
            }
        }

        yield return battleAnim.PlayUnitAnimation (user, "castoff");

        // PlayMoveBack is not awaited; the IsMoving loop after the blackout fade waits for it.
        battleAnim.PlayMoveBack (user, true);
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
