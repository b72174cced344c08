/*
 * Plays a single-target arrow volley: the effect is moved onto the first target after the user's
 * cast1 animation, and 0.7 s after it starts the target staggers on a hit or evades on a miss. The
 * hit splash object is enabled only when the skill hits. Text, health and death follow at once,
 * and the sequence waits for text, death and stagger before it idles the target, fades the
 * blackout and returns the user.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAnimationArrowVulcan : SkillAnimationModule {
    public ParticleSystem particle;
    public GameObject splash;

    public override void Play () {
        if (!isPlaying) {
            StartCoroutine (StartPlaying ());
        }
    }

    IEnumerator StartPlaying () {
        isPlaying = true;

        Start ();

        bool isHit = skill.IsHit[0];
        // This is set before anything plays, so the splash stays hidden through a miss.
        splash.SetActive (isHit);

        InGameCharacter user = skill.User;
        InGameCharacter target = skill.Targets[0];

        battleAnim.HighlightUnits (skill.Targets);
        battleAnim.HighlightUnit (user);
        battleAnim.ShowTargetsHealthbar (skill.Targets);
        battleAnim.SetBlackout (true, 0.25f);
        battleAnim.ShowSkillName (skill.SkillName);

        user.UpdateAP ();
        yield return battleAnim.PlayUnitAnimation (user, "cast1");
        Vector3 pos = target.transform.position;
        // z is not overridden here, so the effect uses the target's own depth.
        transform.position = pos;

        particle.Play ();
        AzureSoundManager2D.PlaySFX (skill.SkillName);
        battleAnim.PlayUnitAnimation (user, "cast2");

        Coroutine stagger = null;

        yield return new WaitForSeconds (0.7f);

        if (isHit) {
            battleAnim.ShakeCamera (10, 0.2f, 7);
            stagger = battleAnim.PlayStagger (target, 0.6f);
            battleAnim.PlayHitSound (skill.User);
            battleAnim.PlayGetHitSound (target);
        } else {
            stagger = battleAnim.PlayEvade (target);
        }

        // The text is shown on both hit and miss; only a hit updates health.
        battleAnim.ShowTextWithIndex (skill.Texts[0], target, 0);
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

        yield return stagger;

        if (!target.IsDead) {
            target.PlayIdleAnimation ();
        }

        yield return battleAnim.PlayUnitAnimation (user, "castoff");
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
