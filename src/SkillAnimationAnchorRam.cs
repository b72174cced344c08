/*
 * Plays a two-target ram skill: the user dashes to the first target's height, charges, and then an
 * anchor strike hits the first target while a delayed splash hits the second one if it exists. Hit
 * or evade reactions, damage texts, health bars and deaths follow the skill's per-target IsHit and
 * IsAffectedBySkill flags. The coroutine waits for particles, texts, death and stagger animations
 * before it returns the user to position. isPlaying blocks a second run until the sequence ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAnimationAnchorRam : SkillAnimationModule {
    public ParticleSystem anchor;
    public ParticleSystem circle;
    public ParticleSystem hitSplash1;
    public ParticleSystem hitSplash2;
    public ParticleSystem charging;

    public override void Play () {
        if (!isPlaying) {
            StartCoroutine (StartPlaying ());
        }
    }

    IEnumerator StartPlaying () {
        isPlaying = true;

        InGameCharacter user = skill.User;

        Vector3 pos = skill.Targets[0].transform.position;
        pos.z = -50;
        transform.position = pos;
        Start ();

        battleAnim.HighlightUnits (skill.Targets);
        battleAnim.HighlightUnit (user);
        battleAnim.ShowTargetsHealthbar (skill.Targets);
        battleAnim.SetBlackout (true, 0.25f);
        battleAnim.ShowSkillName (skill.SkillName);

        Vector3 targetPos = skill.Targets[0].transform.position;
        // Zeroing x makes the user stop at horizontal 0 at the first target's y, and Vector3.back
        // moves it one unit back along z.
        targetPos.x = 0;
        AzureSoundManager2D.PlaySFX ("Dash");
        yield return battleAnim.MoveUnitTo (user, targetPos + Vector3.back, false);
        user.UpdateAP ();
        yield return battleAnim.PlayUnitAnimation (user, "cast1");

        charging.Play ();
        AzureSoundManager2D.PlaySFX (skill.SkillName);

        yield return new WaitForSeconds (charging.duration);

        // Only two targets get splash effects. Any targets beyond index 1 still get texts and
        // health updates in the loop further down.
        bool secondTargetAvailable = skill.Targets.Length > 1;

        if (secondTargetAvailable) {
            hitSplash2.gameObject.SetActive (true);
            Vector3 vec = skill.Targets[1].transform.position;
            vec.z = -50;
            hitSplash2.transform.position = vec;
        } else {
            hitSplash2.Stop ();
            hitSplash2.gameObject.SetActive (false);
        }

        circle.Play ();
        anchor.Play ();

        battleAnim.ShakeCamera (10, 0.2f, 7);
        // This is not awaited, so cast2 plays alongside the strike.
        battleAnim.PlayUnitAnimation (user, "cast2");

        float staggerDuration = anchor.duration;
        Coroutine stagger = null;

        if (skill.IsHit[0]) {
            hitSplash1.Play ();

            // stagger is overwritten by the second target's reaction when there is one, so the
            // later yield waits only on the last reaction started.
            stagger = battleAnim.PlayStagger (skill.Targets[0], staggerDuration);
            battleAnim.PlayHitSound (skill.User);
            battleAnim.PlayGetHitSound (skill.Targets[0]);
        } else {
            stagger = battleAnim.PlayEvade (skill.Targets[0]);
        }

        if (secondTargetAvailable) {
            yield return new WaitForSeconds (0.1f);

            if (skill.IsHit[1]) {
                float delay = hitSplash2.startDelay;
                hitSplash2.Play ();
                // The 0.1 s already waited is subtracted so the reaction lands when the splash's
                // own start delay ends. For example, a 0.5 s start delay gives a further 0.4 s
                // wait.
                yield return new WaitForSeconds (delay - 0.1f);

                stagger = battleAnim.PlayStagger (skill.Targets[1], staggerDuration);
                battleAnim.PlayHitSound (skill.User);
                battleAnim.PlayGetHitSound (skill.Targets[1]);
            } else {
                stagger = battleAnim.PlayEvade (skill.Targets[1]);
            }
        }

        // Texts and health updates appear 40 percent of the way through the anchor effect, before
        // it has finished.
        yield return new WaitForSeconds (anchor.duration * 0.4f);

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
            } else {
                targ.ShowAilments ();
            }
        }

        while (anchor.isPlaying) {
            yield return null;
        }

        while (battleAnim.IsShowingText) {
            yield return null;
        }

        while (battleAnim.IsPlayingDead) {
            yield return null;
        }

        yield return stagger;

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
