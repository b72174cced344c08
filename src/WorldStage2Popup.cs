/*
 * Two-part stage popup. Part 1 shows parent1 until its OK button is pressed. Part 2 then tweens
 * out part 1, switches to parent2 and shows texts[0] in mainText. A tap swaps in texts[1], and a
 * second tap hides the popup. After two frames the objects are deactivated and the popup is
 * recorded for the last stage.
 */
using System.Collections;
using UnityEngine;

public class WorldStage2Popup : PopupNotifModule
{
    // PART 1
    public GameObject parent1;
    public AzureTweener[] tweeners;
    public PopupButton ok;
    // PART 2
    public GameObject parent2;
    public AzureTweener[] tweeners2;
    public UILabel mainText;
    public UILabel[] texts;

    public override Coroutine Trigger()
    {
        panel.gameObject.SetActive(true);
        panel.alpha = 0f;
        this.gameObject.SetActive(true);

        // Both parts start hidden; each is activated only when its step runs.
        parent1.gameObject.SetActive(false);
        parent2.gameObject.SetActive(false);

        return StartCoroutine(StartTrigger());
    }

    // TRIGGER
    private IEnumerator StartTrigger()
    {
        yield return StartCoroutine(StartShowing());
        yield return WaitOKButton(ok);
        yield return StartCoroutine(StartShowing2());
        yield return WaitTap();
        AzureSoundManager2D.PlaySFX("SFX_Assign");
        yield return StartCoroutine(StartShowingText(1));
        yield return WaitTap();
        AzureSoundManager2D.PlaySFX("SFX_Assign");
        yield return StartCoroutine(StartHiding());
    }

    // PART 1
    private IEnumerator StartShowing()
    {
        // Wait loading
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        // Resume animation
        parent1.gameObject.SetActive(true);
        Coroutine fade = FadePanel(false, tweeners[0].Duration);
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        Coroutine tween = BeginTweener(tweeners);
        yield return fade;
        yield return tween;
    }

    private IEnumerator StartShowing2()
    {
        // Part 1 must finish tweening out before parent1 is hidden and parent2 shown.
        Coroutine tween = EndTweener(tweeners);
        yield return tween;

        parent1.gameObject.SetActive(false);
        parent2.gameObject.SetActive(true);

        Coroutine tween2 = BeginTweener(tweeners2);
        // The part 2 tween and the first text swap run together; both must finish before the tap
        // wait.
        Coroutine swap = StartCoroutine(StartShowingText(0));

        yield return tween2;
        yield return swap;
    }

    private IEnumerator StartShowingText(int index)
    {
        // texts needs at least two entries, since indexes 0 and 1 are used.
        yield return SwapText(mainText, texts[index], 0.1f);
    }

    private IEnumerator StartHiding()
    {
        // Hiding uses part 2's tweeners, since part 1 was already tweened out.
        Coroutine fade = FadePanel(true, tweeners2[0].Duration);
        Coroutine tween = EndTweener(tweeners2);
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
