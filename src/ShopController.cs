/*
 * Runs the shop screen's opening and closing and the switch between the main shop and the fusion
 * menu, using coroutines that play groups of AzureTweener and fade the panel's alpha. Show starts
 * ShowFirst, which activates the root, starts the leprechaun tween and the main-shop tweens, fades
 * the panel in alongside them, and then waits for both. Hide starts HideAll, which runs every hide
 * tween together with a fade-out and then deactivates the root. ShowFusion and ShowTop swap groups
 * by fully hiding one and then showing the other. Start must run before any show, because the
 * particle and button-scale arrays are cached there.
 */
using UnityEngine;
using System.Collections;

public class ShopController : MainMenuGUIController
{
    public UIPanel shopPanel;
    public GameObject shopRoot;

    public AzureTweener leprechaun;
    public AzureTweener[] tweeners;
    public AzureTweener[] fusionMenuTweeners;

    /// <summary>
    /// Filled in Start and switched off while a tween group moves; they are switched back on only
    /// after a show finishes.
    /// </summary>
    private UIButtonScale[] scales;
    private ParticleSystem[] particles;

    /// <summary>
    /// Set only by ShowFirst and HideAll, so it blocks calls during a full open or close but not
    /// during a ShowFusion or ShowTop swap.
    /// </summary>
    private bool isAnimating;
    /// <summary>
    /// True after the main shop finishes showing and false after the fusion menu does; the hide
    /// routines leave it unchanged.
    /// </summary>
    private bool isTop;

    public bool IsTop
    {
        get { return isTop; }
    }

    private void Start()
    {
        // The true argument includes inactive children, so components under groups that
        // TweenTweeners has deactivated are still collected.
        scales = shopPanel.gameObject.GetComponentsInChildren<UIButtonScale>(true);
        particles = shopPanel.gameObject.GetComponentsInChildren<ParticleSystem>(true);
    }

    /// <summary>
    /// Returns null when blocked; in Unity, yielding null waits only a single frame, so a caller
    /// that yields on the result will not wait for an animation.
    /// </summary>
    public override Coroutine Show()
    {
        if (!isAnimating)
        {
            AzureSoundManager2D.PlaySFX("SFX_DoorBell");
            AzureSoundManager2D.SetBGMVolume(0.4f, true);
            return StartCoroutine(ShowFirst());
        }

        return null;
    }

    public override Coroutine Hide()
    {
        if (!isAnimating)
        {
            AzureSoundManager2D.SetBGMVolume(1f, true);
            return StartCoroutine(HideAll());
        }

        return null;
    }

    public Coroutine ShowFusion()
    {
        if (!isAnimating)
            return StartCoroutine(SwapToFusion());

        return null;
    }

    public Coroutine ShowTop()
    {
        if (!isAnimating)
            return StartCoroutine(SwapToMain());

        return null;
    }

    /// <summary>
    /// Runs in sequence: the main group finishes tweening back and is deactivated before the fusion
    /// group starts.
    /// </summary>
    private IEnumerator SwapToFusion()
    {
        yield return StartCoroutine(HideMainShop());
        yield return StartCoroutine(ShowFusionShop());
    }

    private IEnumerator SwapToMain()
    {
        yield return StartCoroutine(HideFusionShop());
        yield return StartCoroutine(ShowMainShop());
    }

    private IEnumerator ShowFirst()
    {
        isAnimating = true;
        ThrowMenuShownEvent(this, true);

        shopRoot.SetActive(true);
        // Neither coroutine is yielded here, so both run at the same time as the fade below.
        Coroutine tweenLepre = StartCoroutine(TweenLeprechaun(true));
        Coroutine tween = StartCoroutine(ShowMainShop());

        // The fade uses the leprechaun tween's Duration, so the panel reaches full alpha over the
        // same span of time.
        yield return StartCoroutine(FadePanel(false, leprechaun.Duration));

        yield return tweenLepre;
        yield return tween;

        isTop = true;
        isAnimating = false;
    }

    private IEnumerator HideAll()
    {
        isAnimating = true;
        ThrowMenuShownEvent(this, false);

        // All three hides start together. Hiding a group whose objects are already inactive skips
        // the tween wait and only deactivates them, so that routine ends almost at once.
        Coroutine hideLepre = StartCoroutine(TweenLeprechaun(false));
        Coroutine hideMain = StartCoroutine(HideMainShop());
        Coroutine hideFusion = StartCoroutine(HideFusionShop());
        yield return StartCoroutine(FadePanel(true, leprechaun.Duration));

        yield return hideLepre;
        yield return hideMain;
        yield return hideFusion;

        // Deactivated only after the fade and every hide routine have ended.
        shopRoot.SetActive(false);

        isAnimating = false;
    }

    private IEnumerator ShowMainShop()
    {
        // Particles and button scaling stay off while the group tweens. The hide variants never
        // turn them back on.
        EnableParticles(false);
        EnableButtonScales(false);
        // TweenMainShop returns a Coroutine that has already started, so this yield waits until
        // TweenTweeners ends.
        yield return TweenMainShop(true);
        EnableParticles(true);
        EnableButtonScales(true);

        isTop = true;
    }

    private IEnumerator HideMainShop()
    {
        EnableParticles(false);
        EnableButtonScales(false);
        yield return TweenMainShop(false);
    }

    private Coroutine TweenMainShop(bool show)
    {
        return StartCoroutine(TweenTweeners(tweeners, show));
    }

    private IEnumerator ShowFusionShop()
    {
        EnableParticles(false);
        EnableButtonScales(false);
        yield return TweenFusionShop(true);
        EnableParticles(true);
        EnableButtonScales(true);

        isTop = false;
    }

    private IEnumerator HideFusionShop()
    {
        EnableParticles(false);
        EnableButtonScales(false);
        yield return TweenFusionShop(false);
    }

    private Coroutine TweenFusionShop(bool show)
    {
        return StartCoroutine(TweenTweeners(fusionMenuTweeners, show));
    }

    private void EnableParticles(bool show)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            if (show)
                particles[i].Play();
            else
                particles[i].Stop();
        }
    }

    private void EnableButtonScales(bool enable)
    {
        for (int i = 0; i < scales.Length; i++)
            scales[i].enabled = enable;
    }

    /// <summary>
    /// With fade true the alpha runs from 1 to 0, and with fade false from 0 to 1. For example,
    /// with a duration of 0.5 and frames of 0.2 s, t goes 0.2, 0.4, then 0.6 clamped to 0.5, so a
    /// fade-in sets alpha to 0.4, 0.8 and 1. A duration of 0 skips the loop and leaves alpha
    /// unchanged.
    /// </summary>
    private IEnumerator FadePanel(bool fade, float duration)
    {
        float t = 0f;

        while (t < duration)
        {
            t += Time.deltaTime;
            
            // The clamp makes the last frame land exactly on 0 or 1.
            if (t > duration)
                t = duration;

            shopPanel.alpha = fade ? 1f - (t / duration) : t / duration;

            yield return null;
        }
    }

    /// <summary>
    /// Showing resets the leprechaun before tweening forward, while hiding tweens back from its
    /// current state. Both then poll IsTweening once per frame.
    /// </summary>
    private IEnumerator TweenLeprechaun(bool show)
    {
        if (show)
        {
            leprechaun.Reset();
            leprechaun.Tween();
        }
        else
        {
            leprechaun.TweenBack();
        }

        while (leprechaun.IsTweening)
            yield return null;
    }

    /// <summary>
    /// Showing activates, resets and starts every tweener. Hiding reverses only the tweeners whose
    /// objects are active. Completion is judged by polling the last tweener that was started in
    /// array order. An empty array, or one with nothing active, sets nothing to wait on.
    /// </summary>
    private IEnumerator TweenTweeners(AzureTweener[] tweeners, bool show)
    {
        AzureTweener lastTweener = null;

        if (show)
        {
            for (int i = 0; i < tweeners.Length; i++)
            {
                tweeners[i].gameObject.SetActive(true);
                lastTweener = tweeners[i];
                tweeners[i].Reset();
                tweeners[i].Tween();
            }
        }
        else
        {
            for (int i = 0; i < tweeners.Length; i++)
            {
                if (!tweeners[i].gameObject.activeSelf)
                    continue;

                lastTweener = tweeners[i];
                tweeners[i].TweenBack();
            }
        }

        if (lastTweener != null)
        {
            while (lastTweener.IsTweening)
                yield return null;
        }

        // The objects are deactivated only after the wait, so they stay visible through the
        // reverse tween. Every object in the array is deactivated, including ones that were
        // skipped.
        if (!show)
        {
            for (int i = 0; i < tweeners.Length; i++)
                tweeners[i].gameObject.SetActive(false);
        }
    }
}
