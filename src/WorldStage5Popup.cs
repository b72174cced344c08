/*
 * Stage popup with two text pages in mainText: showing brings in texts[0], a tap swaps in
 * texts[1], and a second tap hides the popup. After two frames the objects are deactivated and the
 * popup is recorded for the last stage.
 */
using System.Collections;
using UnityEngine;

public class WorldStage5Popup : PopupNotifModule
{
    public GameObject center;
    public AzureTweener[] tweeners;
    public UILabel mainText;
    public UILabel[] texts;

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
        // center is activated before loading is waited on, so it is already active under the
        // alpha-0 panel.
        center.gameObject.SetActive(true);
        yield return StartCoroutine(StartShowing());
        yield return WaitTap();
        AzureSoundManager2D.PlaySFX("SFX_Assign");
        yield return StartCoroutine(StartShowingText(1));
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
        FadePanel(false, tweeners[0].Duration);
        Coroutine tween = BeginTweener(tweeners);
        Coroutine text = StartCoroutine(StartShowingText(0));
        yield return tween;
        yield return text;
    }

    private IEnumerator StartShowingText(int index)
    {
        // texts needs at least two entries, for indexes 0 and 1.
        yield return SwapText(mainText, texts[index], 0.1f);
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

        Data.SavePopupStage((ZenvonixConstants.STAGES)Data.GetLastStage());
    }
}
