/*
 * Plays the victory sequence after a skirmish, or a short tutorial-finished card when the tutorial
 * flag is not yet saved. The full sequence fills the reward labels and hero illustration, waits
 * for notifications and runs a transition. It then flashes a title, brings in the illustration and
 * results paper, and reveals the rewards. Last, it prepares the share text and button, shows OK
 * and may open a rate prompt. The tutorial path saves the flag, shows the label and loads the main
 * menu. Both paths set isPlaying before their first yield, so Show rejects overlapping calls.
 */
using UnityEngine;
using System.Collections;

public class WorldVictoryController : MonoBehaviour
{
    #region Fields and Properties
    private bool isPlaying = false;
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

    public TransitionAnimator transition;

    public UISprite paper;
    public AzureTweener paperTweener;
    public UISprite paper2;
    public AzureTweener paperTweener2;

    public AzureTweener charTweener;

    public UIWidget title;
    public UIWidget reward;
    public UIWidget jewel;
    public AzureTweener jewelTweener;
    public UIWidget exp;
    public AzureTweener expTweener;

    public UIWidget ok;
    public UIButton okButton;
    public UIWidget fb;
    public UIButton fbButton;

    public Shader defaultShader;
    public Shader whiteShader;
    private int whiteness;
    public AzureTweener[] tweeners;
    public float[] delays;
    public UI2DSprite illustration;
    #endregion
    #region EVENTS
    public static event System.Action VictoryShown;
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
    /// VictoryShown fires once for each accepted call. The tutorial branch runs when
    /// IsFinishedTutorial returns false, and because that branch saves the flag straight away, the
    /// next victory takes the full path.
    /// </summary>
    public void Show(ZenvonixConstants.STAGES lastStage)
    {
        if (isPlaying)
            return;

        if (VictoryShown != null)
            VictoryShown();

        if(Data.IsFinishedTutorial())
            StartCoroutine(StartShowing(lastStage));
        else
            StartCoroutine(StartShowingTutorial());
    }
    #endregion

    #region IENUM TUTORIaL
    private IEnumerator StartShowingTutorial()
    {
        this.isPlaying = true;
        // The flag is saved at the start, before any animation plays.
        Data.FinishTutorial();
        // The share button is hidden on this path, which never offers sharing.
        fbButton.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        // The world is looked up here rather than cached, and the loop waits while it reports a
        // notification showing.
        var world = FindObjectOfType<WorldController>();
        while (world.IsShowingNotif) yield return null;
        
        this.panel.gameObject.SetActive(true);
        // Resetting the tweeners returns them to their starting pose before the panel appears.
        for (var a = 0; a < this.tweeners.Length; a++)
        {
            this.tweeners[a].Reset();
        }
        this.paper.gameObject.SetActive(false);

        this.label.alpha = 0f;

        yield return null;
        AzureSoundManager2D.SetBGMVolume(0f, 1f);
        this.label.text = "TUTOrIAL FINISHED";
        this.transition.Show();
        while (this.transition.IsAnimating)
            yield return null;

        yield return new WaitForSeconds(1f);
        var t = 0f;
        var duration = 1f;
        AzureSoundManager2D.StopBGM();
        AzureSoundManager2D.PlaySFX("SFX_VictoryAnthem2");
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;
            this.label.alpha = this.fadeCurve.Evaluate(t / duration);
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        t = 0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;
            this.label.alpha = this.fadeCurve.Evaluate(1f - (t / duration));
            yield return null;
        }

        // This is cleared just before the MainMenu load that ends this path.
        this.isPlaying = false;
        LoadingController.LoadLevel("MainMenu");
    }
    #endregion

    #region PAPER BEHAVIOUR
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
            this.paper2.alpha = (1f - (t / dur)) * 0.8f;
            this.paper2.material.SetFloat(this.whiteness, paper2.alpha);
            this.panel.Refresh();
            yield return null;
        }
    }

    /// <summary>
    /// Activates the widget and fades its alpha from 0 to 1 over dur. With scale set, it also
    /// shrinks from 1.3 to 1 on x and y. A dur of 0 or less skips the loop.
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

    private IEnumerator StartShowing(ZenvonixConstants.STAGES lastStage)
    {
        // This is set before the first yield, so Show sees it immediately on any repeat call.
        this.isPlaying = true;

        //Show Rewards
        UpdateRewards();

        yield return new WaitForSeconds(0.3f);
        var world = FindObjectOfType<WorldController>();
        while(world.IsShowingNotif) yield return null;

        this.illustration.gameObject.SetActive(false);

        this.paper.gameObject.SetActive(false);
        this.title.gameObject.SetActive(false);
        this.reward.gameObject.SetActive(false);
        this.jewel.gameObject.SetActive(false);
        this.exp.gameObject.SetActive(false);

        this.okButton.enabled = false;
        this.fbButton.enabled = false;
        this.ok.gameObject.SetActive(false);
        this.fb.gameObject.SetActive(false);

        // The panel is activated only after every reveal widget has been hidden, so none of them
        // shows before its own fade.
        this.panel.gameObject.SetActive(true);
        this.paperTweener.Reset();
        this.paperTweener2.Reset();

        this.label.alpha = 0f;

        yield return null;
        AzureSoundManager2D.SetBGMVolume(0f, 1f);
        this.transition.Show();
        while (this.transition.IsAnimating)
            yield return null;

        yield return new WaitForSeconds(1f);
        var t = 0f;
        var duration = 1f;
        AzureSoundManager2D.StopBGM();
        AzureSoundManager2D.PlaySFX("SFX_VictoryAnthem2");
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;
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
        this.paper.material.shader = this.whiteShader;
        this.paper.material.SetFloat(whiteness, 0.8f);
        this.panel.Refresh();
        // The character tween is reset before its fade starts, so it begins from its initial pose.
        this.charTweener.Reset();

        //3D
        StartCoroutine(FadeInWidget(this.illustration, this.charTweener.duration, false));
        // The illustration and paper fade in over their tweeners' durations, alongside the tweens
        // started just below.
        StartCoroutine(FadeInWidget(this.paper, this.paperTweener.duration, false));

        this.charTweener.Tween();
        this.paperTweener.Tween();
        //Audio.
        AzureSoundManager2D.PlaySFX("REV3 quest-kertas");

        //box's tweener
        var paper2Fade = StartCoroutine(AnimatePaper2(0.4f));

        yield return new WaitForSeconds(0.4f);
        //animate title
        StartCoroutine(FadeInWidget(this.title, 0.1f, false));
        // The title fade runs alongside this one, and only the reward fade is awaited before
        // waiting on the second paper.
        yield return StartCoroutine(FadeInWidget(this.reward, 0.1f, false));
        yield return paper2Fade;

        this.paper.material.shader = this.defaultShader;
        this.panel.Refresh();

        //REWARDS
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        // Each reward pops in from 1.3 scale in turn, jewels first and then experience.
        yield return StartCoroutine(FadeInWidget(this.jewel, 0.3f, true));
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        yield return StartCoroutine(FadeInWidget(this.exp, 0.3f, true));

        yield return new WaitForSeconds(0.5f);

        var noFB = false;
        if (!noFB)
        {
            // The share text names the finished stage through ZenvonixConstants.MAP_NAMES, so
            // lastStage must have an entry there.
            this.fbShare.description = "I just finished "  +  ZenvonixConstants.MAP_NAMES[lastStage]  +  " skirmish map. Can you do the same?";
            // This fade is not yielded, so the share button appears alongside the OK button.
            StartCoroutine(FadeInWidget(this.fb, 0.4f, false));
        }

        yield return StartCoroutine(FadeInWidget(this.ok, 0.4f, false));
        // The rate prompt opens after OK has faded in but before the buttons are enabled.
        ShowRateUs();

        this.okButton.enabled = true;
        this.fbButton.enabled = true;

        this.isPlaying = false;
    }

    #region Animate WIDGET
    private IEnumerator Animate(AzureTweener tweener)
    {
        var widget = tweener.GetComponent<UIWidget>();

        tweener.Reset();
        tweener.Tween();

        AzureSoundManager2D.PlaySFX("SFX_PopupClose");

        while (tweener.IsTweening)
        {
            widget.alpha = tweener.CurrentT / tweener.Duration;
            yield return null;
        }
    }
    #endregion

    #region RATE US
    /// <summary>
    /// The popup is kept so that onRatePopUpClose can unsubscribe from it.
    /// </summary>
    private AndroidRateUsPopUp rate;
    private const string rateURL = "market://details?id=com.example.defensegame";

    /// <summary>
    /// Creates the native rate prompt only when Data.ShouldRate returns true, and listens for it to
    /// close.
    /// </summary>
    private void ShowRateUs()
    {
        if (!Data.ShouldRate())
            return;

        this.rate = AndroidRateUsPopUp.Create(
            "Congratulation for winning the skirmish!",
            "Would you like to rate us?",
            rateURL);

        this.rate.ActionComplete += new System.Action<AndroidDialogResult>(this.onRatePopUpClose);
    }

    /// <summary>
    /// Unsubscribing with a newly built delegate works because delegates compare equal by target
    /// and method. Declined and rated results are saved through Data.SaveRate, while a remind
    /// result saves nothing.
    /// </summary>
    private void onRatePopUpClose(AndroidDialogResult result)
    {
        this.rate.ActionComplete -= new System.Action<AndroidDialogResult>(this.onRatePopUpClose);
        switch (result)
        {
            case AndroidDialogResult.DECLINED:
            case AndroidDialogResult.RATED:
                Data.SaveRate();
                break;
            case AndroidDialogResult.REMIND:
                break;
            default:
                break;
        }
    }
    #endregion

    #region METHOD
    public UILabel earnedGP;
    public UILabel earnedJewel;
    public FBShareButton fbShare;
    private void UpdateRewards()
    {
        // The illustration shows campaign hero slot 0. Its ID must exist in
        // ZenvonixData.UnitDictionary.
        int heroID = Data.GetCampaignHero(0);
        string heroName = ZenvonixData.UnitDictionary[heroID].Name;
        this.illustration.sprite2D = ZenvonixData.Get2DIllustration(heroName);
        // Frees the previous illustration's assets now that the sprite points at this hero's.
        Resources.UnloadUnusedAssets();

        // The GP and jewel amounts come from the saved campaign reward and are shown as plain
        // numbers.
        CampaignReward campaignReward = Data.LoadCampaignReward();
        this.earnedGP.text = campaignReward.GP.ToString();
        this.earnedJewel.text = campaignReward.Jewel.ToString();
    }
    #endregion
}
