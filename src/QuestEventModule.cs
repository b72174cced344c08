/*
 * Base class for quest events. It holds the shared UI widgets and dialog strings, plus coroutine
 * helpers for fades, text swaps, a timed progress bar and tap-through dialog. Each helper returns
 * the Coroutine from StartCoroutine, so subclasses can yield on it to run steps in sequence or
 * ignore it to run steps concurrently. A subclass must set heroID before any dialog is normalized,
 * because the #H placeholder is replaced with that hero's name.
 */
using UnityEngine;
using System.Collections;

public abstract class QuestEventModule : MonoBehaviour
{
    public UIPanel panel;
    public string[] PreDialog;
    public string[] SuccessDialog;
    public string[] FailedDialog;
    public UILabel dialog;
    public UI2DSprite sprite;

    public UI2DSprite icon;
    public UISprite progressBar;
    public UILabel result;
    public ParticleSystem successParticle;

    /// <summary>
    /// NormalizeDialog looks this ID up in ZenvonixData.UnitDictionary, so it must be set to a
    /// listed unit before any dialog is shown.
    /// </summary>
    protected int heroID;

    public const float fillBarSpeed = 1f;

    private void Start()
    {
    }

    public abstract Coroutine Trigger(int heroID);
    public abstract bool CanBeTriggered();
    public abstract void DoQuest(int heroID);

    protected Coroutine FillBar(float duration)
    {
        return StartCoroutine(StartFillingBar(duration));
    }

    /// <summary>
    /// The fill reads t / duration, clamped so it ends exactly at 1. A duration of 0 or less skips
    /// the loop and leaves the fill unchanged.
    /// </summary>
    private IEnumerator StartFillingBar(float duration)
    {
        var t = 0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;

            this.progressBar.fillAmount = t / duration;
            yield return null;
        }
    }

    protected Coroutine ShowDialog(string[] dialogs)
    {
        return StartCoroutine(StartShowingDialog(dialogs, false));
    }    
    
    protected Coroutine ShowDialog(string[] dialogs, bool showIcon)
    {
        return StartCoroutine(StartShowingDialog(dialogs, showIcon));
    }

    /// <summary>
    /// Shows the dialog.
    /// </summary>
    /// <param name="dialogs">List of dialog.</param>
    private IEnumerator StartShowingDialog(string[] dialogs, bool showIcon)
    {
        // An empty array returns at once, without waiting for a tap.
        if (dialogs.Length <= 0)
            yield break;
            
        var i = 0;
        while (i < dialogs.Length)
        {
            Coroutine showingIcon = null;
            // When showIcon is set, the icon fade-in starts together with the last line's text
            // swap. The fade is awaited before the tap wait, and a null Coroutine just yields one
            // frame.
            if (showIcon && i == dialogs.Length - 1)
            {
                showingIcon = FadeWidget(this.icon, false, 0.3f);
            }
            var newText = NormalizeDialog(dialogs[i]);
            yield return SwapText(this.dialog, newText, 0.1f);
            yield return showingIcon;
            var isTapped = false;
            // A press and then a release are needed to advance, so a touch held over from the
            // previous line does not skip this one.
            while (true)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    isTapped = true;
                }
                else if (Input.GetMouseButtonUp(0) && isTapped)
                {
                    break;
                }

                yield return null;
            }
            AzureSoundManager2D.PlaySFX("SFX_Assign");
            i++;
        }
    }

    protected string NormalizeDialog(string dialog)
    {
        // Turns literal backslash-n sequences in the stored strings into real line breaks, then
        // replaces #H with the current hero's name.
        var newString = dialog.Replace("\\n", "\n");
        newString = newString.Replace("#H", ZenvonixData.UnitDictionary[this.heroID].Name);
        return newString;
    }

    protected Coroutine SwapText(UILabel label, string newText, float duration)
    {
        return StartCoroutine(StartSwapText(label,  newText, duration));
    }

    private IEnumerator StartSwapText(UILabel label, string newText, float duration)
    {
        // When the text is already identical, both fades are skipped, so the label stays visible
        // without flickering.
        if (label.text == newText)
            yield break;
        
        yield return FadeWidget(label, true, duration);
        label.text = newText;
        yield return FadeWidget(label, false, duration);
    }

    protected Coroutine FadeWidget(UIWidget widget, bool fade, float duration)
    {
        return StartCoroutine(StartFadingWidget(widget, fade, duration));
    }

    /// <summary>
    /// With fade set to true, alpha goes from 1 to 0; with false, it goes from 0 to 1. A
    /// non-positive duration is raised to 0.001 s, so the division is defined and the fade
    /// completes in one frame.
    /// </summary>
    private IEnumerator StartFadingWidget(UIWidget widget, bool fade, float duration)
    {
        var t = 0f;
        if (duration <= 0)
            duration = 0.001f;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;
            widget.alpha = fade? 1f - (t / duration) : (t / duration);
            yield return null;
        }
    }
}
