/*
 * Popup for the Stormling duelist that waits for loading, fades in while the duelist tweener
 * plays, and waits for the OK button. It then tweens back and fades out, saves the duelist flag,
 * and deactivates itself two frames later. The hidePanel flag decides whether the shared panel
 * object is also deactivated.
 */
using System.Collections;
using UnityEngine;

public class WorldStageDuelistPopup : PopupNotifModule
{
    public AzureTweener duelistTweener;
    public PopupButton ok;

    public override Coroutine Trigger()
    {
        // The base Trigger always hides the panel at the end.
        return Trigger(true);
    }

    public Coroutine Trigger(bool hidePanel)
    {
        panel.gameObject.SetActive(true);
        panel.alpha = 0f;
        this.gameObject.SetActive(true);

        return StartCoroutine(StartTriggerDuelist(hidePanel));
    }

    #region STORMLING DUELIST
    private IEnumerator StartTriggerDuelist(bool hidePanel)
    {
        yield return StartCoroutine(StartShowingDuelist());
        yield return WaitOKButton(ok);
        yield return StartCoroutine(StartHidingDuelist(hidePanel));
    }

    private IEnumerator StartShowingDuelist()
    {
        // Wait loading
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        // Resume animation
        Coroutine fade = FadePanel(false, duelistTweener.Duration);
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        duelistTweener.Reset();
        duelistTweener.Tween();

        // The tween loop runs first; the fade, started earlier, is awaited afterwards, so both are
        // done before the OK wait.
        while (duelistTweener.IsTweening)
        {
            yield return null;
        }

        yield return fade;
    }

    private IEnumerator StartHidingDuelist(bool hidePanel)
    {
        Coroutine fade = FadePanel(true, duelistTweener.Duration);
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        duelistTweener.TweenBack();

        while (duelistTweener.IsTweening)
        {
            yield return null;
        }

        yield return fade;

        // The flag is saved once the popup has faded out, before the delayed deactivation.
        Data.SaveDuelist();

        // Not awaited, so the returned coroutine finishes before deactivation.
        StartCoroutine(HideNextFrame(hidePanel));
    }

    private IEnumerator HideNextFrame(bool hidePanel)
    {
        // Within 2 frames, any deactivation in awake and start will be undone
        yield return null;     // Wait for 1st frame
        yield return new WaitForEndOfFrame();     // Wait for 2nd frame

        this.gameObject.SetActive(false);
        if (hidePanel)
        {
            panel.gameObject.SetActive(false);
        }
        // The alpha is reset to 1 in both cases, so a panel left active with hidePanel false is
        // fully visible again.
        panel.alpha = 1f;
    }
    #endregion
}
