/*
 * Plays the opening. A screen transition comes in, followed by a one-second pause, then the panel
 * fades in and back out along fadeCurve with a one-second hold. Finally the transition goes out
 * and the panel is deactivated. IsAnimating stays true for the whole sequence, so Show ignores
 * repeat calls.
 */
using UnityEngine;
using System.Collections;

public class WorldOpeningController : MonoBehaviour 
{
    [SerializeField] public UIPanel panel;
    [SerializeField] public AnimationCurve fadeCurve;
    [SerializeField] public TransitionAnimator transition;

    #region Properties
    private bool isAnimating = false;
    public bool IsAnimating
    {
        get
        {
            return this.isAnimating;
        }
    }

    #endregion

    #region UNITY
    private void Start()
    {
    }
    #endregion
    #region METHODS
    public void Show()
    {
        if (isAnimating)
            return;
        StartCoroutine(StartShowing());
    }
    /// <summary>
    /// Hides the panel without animation; it neither stops a running sequence nor clears
    /// IsAnimating.
    /// </summary>
    public void InstantHide()
    {
        this.panel.gameObject.SetActive(false);
    }
    #endregion

    #region IEnumerator
    private IEnumerator StartShowing()
    {
        this.isAnimating = true;
        this.transition.Show();
        while(this.transition.IsAnimating)
            yield return null;

        yield return new WaitForSeconds(1f);
        var t = 0f;
        var dur = 1f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            // The curve maps normalized time to panel alpha; the second loop evaluates it
            // backwards, from 1 to 0.
            this.panel.alpha = this.fadeCurve.Evaluate(t / dur);
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        t = 0f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            this.panel.alpha = this.fadeCurve.Evaluate(1f - (t / dur));
            yield return null;
        }

        // The transition is hidden and awaited before the flag clears, so IsAnimating turns false
        // only after the transition has finished.
        this.transition.Hide();
        while (this.transition.IsAnimating)
            yield return null;

        this.isAnimating = false;
        this.panel.gameObject.SetActive(false);
    }
    #endregion
}
