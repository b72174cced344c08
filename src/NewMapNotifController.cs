/*
 * Plays an unlock notice for a stage. StartTrigger fades the panel in, pops the notice tween with
 * a sound, fades a trail, waits for a tap and release, then tweens back and fades out. Each step
 * is a coroutine that the trigger waits on in turn. The label text comes from notifTexts, keyed by
 * stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewMapNotifController : MonoBehaviour
{
    public UIPanel panel;
    public AzureTweener tweener;

    public UISprite notif;
    public UISprite trailSprite;
    public AzureTweener trail;

    public UILabel label;

    const string cyanColor = "[74E9F9]";
    const string purpleColor = "[C43DE1]";
    /// <summary>
    /// Holds the label text for each stage, using the label's [RRGGBB] and [-] colour markup.
    /// Stages 1 to 4, 9 and 10 show in cyan, stages 5 to 8, 11 and 12 in purple, and BOSS1 and
    /// DUNGEON carry their own colours.
    /// </summary>
    public readonly Dictionary<ZenvonixConstants.STAGES, string> notifTexts = new Dictionary<ZenvonixConstants.STAGES, string>
    {
        {ZenvonixConstants.STAGES.STAGE1, "New skirmish map " + cyanColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE1] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE2, "New skirmish map " + cyanColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE2] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE3, "New skirmish map " + cyanColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE3] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE4, "New skirmish map " + cyanColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE4] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE5, "New skirmish map " + purpleColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE5] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE6, "New skirmish map " + purpleColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE6] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE7, "New skirmish map " + purpleColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE7] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE8, "New skirmish map " + purpleColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE8] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE9, "New skirmish map " + cyanColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE9] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE10, "New skirmish map " + cyanColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE10] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE11, "New skirmish map " + purpleColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE11] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.STAGE12, "New skirmish map " + purpleColor + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE12] + "\"[-] has been unlocked"},
        {ZenvonixConstants.STAGES.BOSS1, "New [C43DE1]Skirmish Difficulty (BOSS)[-] has been unlocked"},
        {ZenvonixConstants.STAGES.DUNGEON, "[fede99]Dungeon Mode[-] has been unlocked"},
    };

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Must run as a coroutine on this component. It finishes only after the hide fade, so a caller
    /// that yields on it waits through the whole show, tap and hide.
    /// </summary>
    public IEnumerator StartTrigger(ZenvonixConstants.STAGES stage)
    {
        yield return StartCoroutine(StartShowing(stage));
        yield return StartCoroutine(ReadInput());
        yield return StartCoroutine(StartHiding());
    }

    /// <summary>
    /// Fades the trail sprite from 1 to 0 over trail.duration while the trail tween runs. It then
    /// keeps yielding until the tween reports it has stopped, which covers a tween that outlasts
    /// the fade.
    /// </summary>
    IEnumerator AnimateTrail()
    {
        trail.Tween();
        float t = 0.0f;
        float dur = trail.duration;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            trailSprite.alpha = 1f - t / dur;

            yield return null;
        }

        while (trail.IsTweening)
            yield return null;
    }

    IEnumerator StartShowing(ZenvonixConstants.STAGES stage)
    {
        // A stage with no entry in notifTexts throws KeyNotFoundException here, before anything is
        // shown.
        label.text = notifTexts[stage];
        float t = 0.0f;
        float dur = 0.3f;
        // The tweener object is hidden and both tweens are reset before the panel appears. This
        // makes each notice start from its initial pose and pop in only after the panel fade.
        tweener.gameObject.SetActive(false);
        tweener.Reset();
        trail.Reset();
        panel.gameObject.SetActive(true);
        // Clamping t to dur makes the last frame set alpha to exactly 1. At 60 fps the 0.3 s fade
        // takes about 18 frames.
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = t / dur;

            yield return null;
        }

        tweener.gameObject.SetActive(true);
        tweener.Tween();
        AzureSoundManager2D.PlaySFX("SFX_Unlocked");

        t = 0.0f;
        dur = 0.2f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            notif.alpha = t / dur;

            yield return null;
        }

        yield return StartCoroutine(AnimateTrail());
    }

    IEnumerator StartHiding()
    {
        float t = 0.0f;
        // The fade-out length is the tweener's Duration. The panel is deactivated only after its
        // alpha reaches 0.
        float dur = tweener.Duration;
        tweener.TweenBack();
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = 1f - (t / dur);

            yield return null;
        }
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends only after a press followed by a release on a later frame. A release with no press seen
    /// by this coroutine is ignored.
    /// </summary>
    IEnumerator ReadInput()
    {
        bool isTapped = false;

        while (true)
        {
            if (Input.GetMouseButtonDown(0))
                isTapped = true;
            else if (isTapped)
            {
                if (Input.GetMouseButtonUp(0))
                    yield break;
            }

            yield return null;
        }
    }
}
