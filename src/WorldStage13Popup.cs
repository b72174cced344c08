/*
 * Stage popup that first chooses which label to show, then runs StartTrigger. Once loading is
 * done, and if the stronghold popup has not been recorded as seen, it plays that popup first,
 * waits for its OK button and saves the seen flag. It then fades in the main panel with its
 * tweeners, waits for a tap, and hides. The objects are deactivated a frame later, after the
 * returned coroutine has already finished.
 */
using System.Collections;
using UnityEngine;

public class WorldStage13Popup : PopupNotifModule
{
    public GameObject centerStronghold;
    public AzureTweener strongholdTweener;
    public PopupButton ok;
    public GameObject center;
    public AzureTweener[] tweeners;
    public GameObject[] labels;

    public override Coroutine Trigger()
    {
        // The label is chosen before the panel is shown, so the right text is active on the first
        // visible frame.
        AdjustLabel();

        panel.gameObject.SetActive(true);
        panel.alpha = 0f;
        this.gameObject.SetActive(true);

        return StartCoroutine(StartTrigger());
    }

    #region STRONGHOLD
    private IEnumerator StartTriggerStronghold()
    {
        yield return StartCoroutine(StartShowingStronghold());
        // The OK button must be pressed before the stronghold part hides.
        yield return WaitOKButton(ok);
        yield return StartCoroutine(StartHidingStronghold());
    }

    private IEnumerator StartShowingStronghold()
    {
        // Wait loading
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        // Resume animation
        Coroutine fade = FadePanel(false, strongholdTweener.Duration);
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        strongholdTweener.Reset();
        strongholdTweener.Tween();

        while (strongholdTweener.IsTweening)
        {
            yield return null;
        }

        yield return fade;
    }

    private IEnumerator StartHidingStronghold()
    {
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");

        strongholdTweener.TweenBack();

        while (strongholdTweener.IsTweening)
        {
            yield return null;
        }
    }

    private void AdjustLabel()
    {
        int numVictory = Data.GetVictoryCount(ZenvonixConstants.STAGES.BOSS1);
        // Victory counts 0 and 1 choose label 0 and label 1, so labels needs at least two entries.
        // From 2 victories on, a random index over all labels is used.
        int index = numVictory < 2 ? numVictory : AzureRNG.PickRandomIndex(labels.Length);
        ActivateLabel(index);
    }

    private void ActivateLabel(int index)
    {
        // Only the matching label stays active; an index outside the array hides every label.
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].SetActive(index == i);
        }
    }
    #endregion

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
        center.SetActive(true);

        for (int i = 0; i < tweeners.Length; i++)
        {
            tweeners[i].Reset();
        }

        // Wait loading
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        // Check Stronghold popup
        if (!Data.LoadStronghold())
        {
            centerStronghold.SetActive(true);
            yield return StartCoroutine(StartTriggerStronghold());
            centerStronghold.SetActive(false);

            Data.SaveStronghold();
        }

        // Resume animation
        Coroutine fade = FadePanel(false, tweeners[0].Duration);
        AzureSoundManager2D.PlaySFX("SFX_ShowDialog");
        Coroutine tween = BeginTweener(tweeners);
        // Both coroutines were started together, so awaiting them in turn waits for the slower
        // one.
        yield return fade;
        yield return tween;
    }

    private IEnumerator StartHiding()
    {
        Coroutine fade = FadePanel(true, tweeners[0].Duration);
        Coroutine tween = EndTweener(tweeners);
        yield return fade;
        yield return tween;

        // Not awaited: StartHiding and the returned coroutine end before HideNextFrame deactivates
        // anything.
        StartCoroutine(HideNextFrame());
    }

    private IEnumerator HideNextFrame()
    {
        // Within 2 frames, any deactivation in awake and start will be undone
        yield return null;     // Wait for 1st frame
        yield return new WaitForEndOfFrame();     // Wait for 2nd frame

        this.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);
    }
}
