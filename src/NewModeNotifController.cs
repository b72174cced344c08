/*
 * Plays an unlock notice with fixed content. StartTrigger fades the panel in, pops the notice
 * tween with a sound, fades a trail, waits for a tap and release, then tweens back and fades out.
 * Data.SavePVPUnlock is called only after the panel is hidden, so the unlock is saved only once
 * the full hide has played.
 */
using UnityEngine;
using System.Collections;

public class NewModeNotifController : MonoBehaviour
{
    public UIPanel panel;
    public AzureTweener tweener;

    public UISprite notif;
    public UISprite trailSprite;
    public AzureTweener trail;

    // Use this for initialization
    void Start()
    {

    }

    public IEnumerator StartTrigger()
    {
        yield return StartCoroutine(StartShowing());
        yield return StartCoroutine(ReadInput());
        yield return StartCoroutine(StartHiding());
    }

    /// <summary>
    /// Fades the trail sprite out over trail.duration, then waits until the trail tween stops.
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

    IEnumerator StartShowing()
    {
        float t = 0.0f;
        float dur = 0.3f;
        // Hiding the tweener object and resetting both tweens before the panel fade makes each run
        // start from the same initial state.
        tweener.gameObject.SetActive(false);
        tweener.Reset();
        trail.Reset();
        panel.gameObject.SetActive(true);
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
        // The notice sprite fades in over 0.2 s while its tween plays.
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

        Data.SavePVPUnlock();
    }


    IEnumerator ReadInput()
    {
        // Ends only after a press and then a release. A release without a press seen here is
        // ignored.
        bool isTapped = false;

        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapped = true;
            }
            else if (isTapped)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    yield break;
                }
            }

            yield return null;
        }
    }
}
