/*
 * Plays the defeat sequence. It waits for notifications to clear, brings in a screen transition,
 * flashes a title label along an animation curve, then drops in a results paper with a
 * white-shader flash, reveals the earned rewards and finally enables the OK button. Show guards
 * against restarts through isPlaying, which StartShowing sets before its first yield and clears
 * only at the end. The static GameOverShown event fires on each accepted Show.
 */
using UnityEngine;
using System.Collections;

public class WorldGameOverController : MonoBehaviour
{
    #region Fields and Properties
    private bool isPlaying = false;
    /// <summary>
    /// This is true from the moment the sequence starts until the OK button has been enabled.
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            return this.isPlaying;
        }
    }
    public UIPanel panel;
    public UILabel label;
    public AnimationCurve fadeCurve;

    public Shader defaultShader;
    public Shader whiteShader;
    private int whiteness;

    public TransitionAnimator transition;

    public UISprite paper;
    public AzureTweener paperTweener;
    public UISprite paper2;
    public AzureTweener paperTweener2;

    public UIWidget title;
    public UIWidget reward;
    public UIWidget jewel;
    public AzureTweener jewelTweener;
    public UIWidget exp;
    public AzureTweener expTweener;

    public UIWidget ok;
    public UIButton okButton;
    #endregion

    #region EVENTS
    public static event System.Action GameOverShown;
    #endregion

    #region UNITY
    private void Start()
    {
        // This ID is cached once; AnimatePaper2 and StartShowing use it to drive the white
        // shader's whiteness value.
        this.whiteness = Shader.PropertyToID("_Whiteness");
    }
    #endregion
    #region METHODS
    /// <summary>
    /// A call made while the sequence is running is ignored, and the event does not fire for it.
    /// </summary>
    public void Show(WorldController world)
    {
        if (isPlaying)
        {
            return;
        }
        if (GameOverShown != null)
        {
            GameOverShown();
        }
        StartCoroutine(StartShowing(world));
    }
    #endregion
    #region PAPER BEHAVIOUR
    public UILabel earnedGP;
    public UILabel earnedJewel;
    
    /// <summary>
    /// Reads the saved campaign reward and writes its GP and jewel amounts into the labels before
    /// the panel is shown.
    /// </summary>
    private void UpdateRewards()
    {
        CampaignReward campaignReward = Data.LoadCampaignReward();
        this.earnedGP.text = campaignReward.GP.ToString();
        this.earnedJewel.text = campaignReward.Jewel.ToString();
    }
    /// <summary>
    /// After the delay, this tweens the second paper and fades both its alpha and its whiteness
    /// from 0.8 to 0. For example, at the halfway point (1 - 0.5) * 0.8 gives 0.4. The panel is
    /// refreshed every frame so the material change is redrawn.
    /// </summary>
    private IEnumerator AnimatePaper2(float delay)
    {
        yield return new WaitForSeconds(delay);
        var t = 0f;
        var dur = paperTweener2.duration;
        paperTweener2.Tween();
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            this.paper2.alpha = (1f - (t/dur))*0.8f;
            this.paper2.material.SetFloat(this.whiteness, paper2.alpha);
            this.panel.Refresh();
            yield return null;
        }
    }

    /// <summary>
    /// Activates the widget and fades its alpha from 0 to 1 over dur. With scale set, it also
    /// shrinks from 1.3 to 1 on x and y. A dur of 0 or less skips the loop and leaves alpha as it
    /// was.
    /// </summary>
    private IEnumerator FadeInWidget(UIWidget widget, float dur, bool scale)
    {
        if (!widget.gameObject.activeSelf)
            widget.gameObject.SetActive(true);
        var start = new Vector3(1.3f, 1.3f, 1f);
        var end = Vector3.one;
        var t = 0f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            var progress = t / dur;
            widget.alpha = progress;

            if (scale)
                widget.transform.localScale = Vector3.Lerp(start, end, progress);
            yield return null;
        }
    }
    #endregion

    private IEnumerator StartShowing(WorldController world)
    {
        // This is set before the first yield, so Show sees it immediately on any repeat call.
        this.isPlaying = true;

        //Show Rewards
        UpdateRewards();

        yield return new WaitForSeconds(0.3f);
        while(world.IsShowingNotif) yield return null;
        
        // Every reveal widget is hidden and the OK button is disabled, so each can be faded in in
        // turn later.
        this.panel.gameObject.SetActive(true);

        this.paper.gameObject.SetActive(false);
        this.title.gameObject.SetActive(false);
        this.reward.gameObject.SetActive(false);
        this.jewel.gameObject.SetActive(false);
        this.exp.gameObject.SetActive(false);

        this.okButton.enabled = false;
        this.ok.gameObject.SetActive(false);

        this.label.alpha = 0f;

        yield return null;
        AzureSoundManager2D.SetBGMVolume(0f,1f);
        this.transition.Show();
        while (this.transition.IsAnimating)
            yield return null;

        yield return new WaitForSeconds(1f);
        var t = 0f;
        var duration = 1f;
        AzureSoundManager2D.StopBGM();
        AzureSoundManager2D.PlaySFX("SFX_AnnihilatedAnthem");
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;
            // The curve maps normalized time to label alpha, so its shape sets the fade-in. The
            // second loop evaluates the curve backwards, from 1 to 0.
            this.label.alpha = this.fadeCurve.Evaluate(t / duration);
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        t = 0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;
            this.label.alpha = this.fadeCurve.Evaluate(1f - (t / duration));
            yield return null;
        }

        //SHOW PAPER
        this.paper.gameObject.SetActive(true);
        this.paperTweener.Reset();
        this.paperTweener2.Reset();
        // The paper starts with the white shader at 0.8 whiteness to give a flash. It is switched
        // back to the default shader once the second paper's fade has finished.
        this.paper.material.shader = this.whiteShader;
        this.paper.material.SetFloat(whiteness, 0.8f);
        this.panel.Refresh();
        this.paperTweener.Tween();

        //3D
        StartCoroutine(FadeInWidget(this.paper, this.paperTweener.duration, false));
        //Audio.
        AzureSoundManager2D.PlaySFX("REV3 quest-kertas");

        //box's tweener
        var paper2Fade = StartCoroutine(AnimatePaper2(0.4f));

        yield return new WaitForSeconds(0.4f);
        //animate title
        StartCoroutine(FadeInWidget(this.title, 0.1f, false));
        // The title fade runs alongside this one, and only the reward fade is awaited. The second
        // paper's coroutine is then awaited; by this point it has passed its 0.4 s delay.
        yield return StartCoroutine(FadeInWidget(this.reward, 0.1f, false));
        yield return paper2Fade;

        this.paper.material.shader = this.defaultShader;
        this.panel.Refresh();

        //REWARDS
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        // Each reward pops in from 1.3 scale in turn, experience first and then jewels.
        yield return StartCoroutine(FadeInWidget(this.exp, 0.3f, true));
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        yield return StartCoroutine(FadeInWidget(this.jewel, 0.3f, true));

        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(FadeInWidget(this.ok, 0.4f, false));
        // The button only becomes clickable once every reveal has finished.
        this.okButton.enabled = true;

        this.isPlaying = false;
    }
}
