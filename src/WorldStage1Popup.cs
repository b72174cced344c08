/*
 * Single-page stage popup that waits for loading to finish, fades and tweens in, waits for a tap,
 * and then reverses both. Two frames after hiding, the objects are deactivated and the popup is
 * recorded for the last stage through Data.SavePopupStage.
 */
using System.Collections;
using UnityEngine;

public class WorldStage1Popup : PopupNotifModule
{
    public AzureTweener[] tweeners;

    public override Coroutine Trigger()
    {
        panel.gameObject.SetActive(true);
        panel.alpha = 0f;
        this.gameObject.SetActive(true);

        return StartCoroutine(StartTrigger());
    }

    // TRIGGER
    private IEnumerator StartTrigger()
    {
        yield return StartCoroutine(StartShowing());
        yield return WaitTap();
        AzureSoundManager2D.PlaySFX("SFX_Assign");
        yield return StartCoroutine(StartHiding());
    }

    private IEnumerator StartShowing()
    {
        // Wait loading
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        // Resume animation
        Coroutine fade = FadePanel(false, tweeners[0].Duration);
        AzureSoundManager2D.PlaySFX("SFX_ShowDialog");
        Coroutine tween = BeginTweener(tweeners);
        yield return fade;
        yield return tween;
    }

    private IEnumerator StartHiding()
    {
        Coroutine fade = FadePanel(true, tweeners[0].Duration);
        Coroutine tween = EndTweener(tweeners);
        yield return fade;
        yield return tween;

        // Not awaited, so the caller's coroutine finishes before deactivation and the save.
        StartCoroutine(HideNextFrame());
    }

    private IEnumerator HideNextFrame()
    {
        // Within 2 frames, any deactivation in awake and start will be undone
        yield return null;     // Wait for 1st frame
        yield return new WaitForEndOfFrame();     // Wait for 2nd frame

        this.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);

        // The record uses the current last stage, read when this line runs.
        Data.SavePopupStage((ZenvonixConstants.STAGES)Data.GetLastStage());
    }
}
