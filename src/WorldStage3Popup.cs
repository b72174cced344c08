/*
 * Single-page stage popup that needs its OK button: it waits for loading to finish, fades and
 * tweens in, waits for OK, and then fades and tweens out with a close sound. Two frames later it
 * deactivates itself and the panel and records the popup for the last stage.
 */
using System.Collections;
using UnityEngine;

public class WorldStage3Popup : PopupNotifModule
{
    public AzureTweener[] tweeners;
    public PopupButton ok;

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
        yield return WaitOKButton(ok);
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
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        Coroutine tween = BeginTweener(tweeners);
        yield return fade;
        yield return tween;
    }

    private IEnumerator StartHiding()
    {
        Coroutine fade = FadePanel(true, tweeners[0].Duration);
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        Coroutine tween = EndTweener(tweeners);
        yield return fade;
        yield return tween;

        // Not awaited, so the returned coroutine finishes before deactivation and the save.
        StartCoroutine(HideNextFrame());
    }

    private IEnumerator HideNextFrame()
    {
        // Within 2 frames, any deactivation in awake and start will be undone
        yield return null;     // Wait for 1st frame
        yield return new WaitForEndOfFrame();     // Wait for 2nd frame

        this.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);

        Data.SavePopupStage((ZenvonixConstants.STAGES)Data.GetLastStage());
    }
}
