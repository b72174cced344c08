/*
 * Plays a single-target draining bite: the user dashes to the target, then the hit or evade
 * reaction and damage text follow. After the target's reactions finish, a hit also heals the user.
 * The heal shows the user's health bar, plays a heal effect at the user's position, and half the
 * effect's duration later shows the damage text recoloured as a green HP gain. The heal object is
 * enabled only for this and disabled again at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAnimationBloodfang : SkillAnimationModule {
    public ParticleSystem particle;
    public ParticleSystem heal;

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

        Vector3 vec = target.transform.position;
        vec.z = -50;
        transform.position = vec;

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

        particle.Play ();
        AzureSoundManager2D.PlaySFX (skill.SkillName);
        battleAnim.PlayUnitAnimation (user, "cast2");

        Coroutine stagger = null;

        bool isHit = skill.IsHit[0];

        if (isHit) {
            battleAnim.ShakeCamera (10, 0.25f, 7);
            stagger = battleAnim.PlayStagger (target, 1.0f);
            battleAnim.PlayHitSound (skill.User);
            battleAnim.PlayGetHitSound (target);
        } else {
            stagger = battleAnim.PlayEvade (target);
        }

        yield return new WaitForSeconds (0.1f);

        // ShowTexts gets the whole Texts and Targets arrays, while health and death below use only
        // the first target.
        battleAnim.ShowTexts (skill.Texts, skill.Targets);
        if (isHit) {
            target.UpdateHealth ();
        }
        if (target.IsDead) {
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

        while (target.IsMoving) {
            yield return null;
        }

        yield return stagger;

        if (!target.IsDead) {
            target.PlayIdleAnimation ();
        }

        // Healing follows only a hit; on a miss the sequence goes straight to castoff.
        if (isHit) {
            AzureSoundManager2D.PlaySFX ("Drain");
            InGameCharacter[] activeChar = new InGameCharacter[1] { user };
            // The user is wrapped in a one-element array to match the array form used for targets.
            battleAnim.ShowTargetsHealthbar (activeChar);
            user.UpdateHealth ();

            Vector3 healPos = user.transform.position;
            healPos.z = -50;
            heal.transform.position = healPos;
            heal.gameObject.SetActive (true);
            heal.Play ();

            // This waits half the heal effect's duration, for example 1 s for a 2 s effect.
            yield return new WaitForSeconds (heal.duration * 0.5f);

            // The heal amount reuses the damage text: the red colour constant is swapped for green
            // and " HP" is appended, so the same figure reads as a gain.
            string healText = skill.Texts[0].Replace (ZenvonixConstants.COLOR_RED, ZenvonixConstants.COLOR_GREEN) + " HP";
            battleAnim.ShowTextWithIndex (healText, user, 0);

            while (battleAnim.IsShowingText) {
                yield return null;
            }

            while (heal.isPlaying) {
                yield return null;
            }
        }

        yield return battleAnim.PlayUnitAnimation (user, "castoff");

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
        heal.gameObject.SetActive (false);

        isPlaying = false;
    }
}
