/*
 * Shows and hides a help popup by running its tweener while fading the panel alpha over the
 * tweener's Duration. Showing plays a sound, fades in from 0 to 1, and only then enables the close
 * button. Hiding first disables the close button, plays a sound, tweens back, fades from 1 to 0
 * and deactivates the panel.
 */
using UnityEngine;
using System.Collections;

public class ShopFusionHelpController : MonoBehaviour
{
    public UIPanel panel;
    public AzureTweener tweener;
    public GameObject closeButton;

    private void Start()
    {
    }

    public Coroutine Show()
    {
        return StartCoroutine(Trigger());
    }

    private IEnumerator Trigger()
    {
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        yield return StartCoroutine(Fade(false));
        closeButton.SetActive(true);
    }

    public Coroutine Hide()
    {
        return StartCoroutine(WaitHide());
    }

    private IEnumerator WaitHide()
    {
        // Turned off before the fade-out starts, so the button cannot be pressed again while the
        // popup closes.
        closeButton.SetActive(false);
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        yield return StartCoroutine(Fade(true));
    }

    private IEnumerator Fade(bool fade)
    {
        panel.gameObject.SetActive(true);

        // The tweener is reset only when showing, so a hide reverses from wherever the tween
        // currently stands.
        if (!fade)
            tweener.Reset();

        if (fade)
            tweener.TweenBack();
        else
            tweener.Tween();

        float t = 0f;
        float duration = tweener.Duration;

        while (t < duration)
        {
            t += Time.deltaTime;

            if (t > duration)
                t = duration;

            panel.alpha = fade ? 1f - (t / duration) : t / duration;

            yield return null;
        }

        // The panel stays active after a show and is deactivated after a hide.
        panel.gameObject.SetActive(!fade);
    }
}
