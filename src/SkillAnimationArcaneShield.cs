/*
 * Plays a buff skill that drops a shield effect on each affected target in turn, 0.2 s apart,
 * using the shield particle system with the same index as the target. Each shield runs in its own
 * ShowShield coroutine, which raises playCount when it starts and lowers it once its text and
 * particles finish. The main sequence polls playCount before the user's castoff and return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAnimationArcaneShield : SkillAnimationModule {
    public ParticleSystem[] shields;

    int playCount;

    public override void Play () {
        if (!isPlaying) {
            StartCoroutine (StartPlaying ());
        }
    }

    IEnumerator StartPlaying () {
        isPlaying = true;

        Start ();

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

        for (int a = 0; a < skill.Targets.Length; a++) {
            if (!skill.IsAffectedBySkill[a]) {
                continue;
            }
            AzureSoundManager2D.PlaySFX ("Arcane Shield");
            // shields must have at least as many entries as Targets, because target a always uses
            // shields[a].
            StartCoroutine (ShowShield (shields[a], a));
            yield return new WaitForSeconds (0.2f);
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

    IEnumerator ShowShield (ParticleSystem shield, int index) {
        playCount++;
        InGameCharacter target = skill.Targets[index];
        Vector3 pos = target.transform.position;
        pos.z = -50;
        shield.transform.position = pos;
        shield.Play ();

        yield return new WaitForSeconds (1.2f);

        battleAnim.ShowTextWithIndex (skill.Texts[index], skill.Targets[index], index);
        AzureSoundManager2D.PlaySFX ("StatsUp");

        // IsShowingText is shared, so a shield can also wait on texts started by other shields
        // before it lowers playCount.
        while (battleAnim.IsShowingText) {
            yield return null;
        }

        while (shield.isPlaying) {
            yield return null;
        }

        playCount--;
    }
}
