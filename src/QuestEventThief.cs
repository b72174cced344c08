/*
 * Plays out a hero's quest against a thief. A roll against SUCCESS_RATE decides the outcome, and a
 * success grants the current ruler one bounty from a weighted pool and saves the world.
 * StartTrigger grants the bounty before any animation plays. It then shows the panel, fills the
 * bar, reveals the result and reward, animates the top bar and closes after a tap. DoQuest does
 * the roll and grant without UI and, unlike StartTrigger, deducts EP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestEventThief : QuestEventModule
{
    public AzureTweener[] tweeners;
    public UISprite reward;
    public UILabel rewardValue;
    public AzureTweener rewardTweener;

    WorldController world;
    TopBarController topBar;

    /// <summary>
    /// Chance per hero ID, passed unchanged to AzureRNG.TryChance; a hero ID missing from this
    /// table makes the lookup in DoQuest or StartTrigger throw KeyNotFoundException.
    /// </summary>
    readonly Dictionary<int, float> SUCCESS_RATE = new Dictionary<int, float>()
    {
        { 9, 70f },
        { 10, 65f },
        { 12, 50f },
        { 11, 80f },
        { 13, 80f },
        { 14, 75f },
        { 15, 80f },
        { 16, 40f },
        { 22, 90f },
        { 24, 90f },
        { 26, 30f },
        { 25, 100f },
    };

    /// <summary>
    /// Each Key is how many copies of its Resource Awake puts in the pool, so the weights sum to
    /// 100 and, with a uniform index pick, Resource(40, 0) comes up 15 times in 100; both halves of
    /// the list weigh 50 and each Resource has only one nonzero part, which the single icon shown
    /// in StartTrigger relies on.
    /// </summary>
    readonly List<KeyValuePair<int, Resource>> REWARDS_CHANCE = new List<KeyValuePair<int, Resource>>()
    {
        new KeyValuePair<int, Resource>(15, new Resource(40, 0)),
        new KeyValuePair<int, Resource>(10, new Resource(60, 0)),
        new KeyValuePair<int, Resource>(10, new Resource(80, 0)),
        new KeyValuePair<int, Resource>(10, new Resource(100, 0)),
        new KeyValuePair<int, Resource>(5, new Resource(120, 0)),

        new KeyValuePair<int, Resource>(15, new Resource(0, 40)),
        new KeyValuePair<int, Resource>(10, new Resource(0, 60)),
        new KeyValuePair<int, Resource>(10, new Resource(0, 80)),
        new KeyValuePair<int, Resource>(10, new Resource(0, 100)),
        new KeyValuePair<int, Resource>(5, new Resource(0, 120)),
    };

    List<Resource> rewards;

    void Awake()
    {
        rewards = new List<Resource>(100);
        foreach (var reward in REWARDS_CHANCE)
        {
            for (int i = 0; i < reward.Key; i++)
                rewards.Add(reward.Value);
        }
    }

    void Start()
    {
        world = WorldController.Instance;
        topBar = FindObjectOfType<TopBarController>();
    }

    public override Coroutine Trigger(int heroID)
    {
        return StartCoroutine(StartTrigger(heroID));
    }

    public Coroutine Show()
    {
        return StartCoroutine(StartShowing());
    }

    IEnumerator StartShowing()
    {
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Reset();
        panel.gameObject.SetActive(true);

        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Tween();

        // Fades the panel in over 0.3 s, clamping t so the last frame sets alpha to exactly 1 even
        // when deltaTime overshoots.
        float t = 0f;
        float dur = 0.3f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = t / dur;
            yield return null;
        }
    }

    public Coroutine Hide()
    {
        return StartCoroutine(StartHiding());
    }

    IEnumerator StartHiding()
    {
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].TweenBack();

        float t = 0f;
        float dur = 0.3f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = 1f - t / dur;
            yield return null;
        }

        panel.gameObject.SetActive(false);
        // The back button is re-enabled only 0.5 s after the panel is hidden.
        yield return new WaitForSeconds(0.5f);
        AndroidBackButtonController.instance.isActive = true;
    }

    public override bool CanBeTriggered()
    {
        return true;
    }

    public override void DoQuest(int heroID)
    {
        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);

        if (success)
            ApplyReward();

        // EP is spent whether the roll succeeds or not.
        world.GetCurrentRuler().ReduceEP(ZenvonixConstants.ACTION_QUEST_COST);
    }

    Resource ApplyReward()
    {
        var ruler = world.GetCurrentRuler();
        // The Resource is returned so StartTrigger can display what was granted.
        var reward = rewards[AzureRNG.PickRandomIndex(rewards.Count)];
        ruler.AddResourcesNoUpdate(reward);
        world.SaveWorld();
        return reward;
    }

    IEnumerator StartTrigger(int hero)
    {
        heroID = hero;
        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);
        // Taken before ApplyReward so the top bar can animate from the old totals to the new ones;
        // swapping these two lines would animate from already-updated totals.
        var before = world.GetCurrentRuler().TotalResources;
        // The reward is granted and saved here, before any animation plays; on failure the zero
        // Resource is never read, since bounty is used only in the success branch.
        var bounty = success ? ApplyReward() : new Resource(0, 0);

        rewardTweener.gameObject.SetActive(false);
        rewardTweener.Reset();

        result.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);
        progressBar.fillAmount = 0f;
        progressBar.color = Color.white;
        progressBar.alpha = 0f;
        icon.alpha = 0f;
        sprite.sprite2D = ZenvonixData.Get2DIllustration(ZenvonixData.UnitDictionary[heroID].Name);
        dialog.text = string.Empty;

        Resources.UnloadUnusedAssets();

        yield return Show();

        AzureSoundManager2D.PlaySFX("SFX_Dialogue");
        yield return ShowDialog(PreDialog, true);

        progressBar.gameObject.SetActive(true);
        yield return FadeWidget(dialog, true, 0.1f);
        yield return FadeWidget(progressBar, false, 0.2f);

        AzureSoundManager2D.PlaySFX("SFX_ChaseBurglar");
        yield return FillBar(1f);

        result.text = success ? "SUCCESSFUL" : "FAILED";
        progressBar.color = success ? Color.white : Color.red;

        if (success)
        {
            successParticle.Play();
            AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
        }
        else
            AzureSoundManager2D.PlaySFX("SFX_FailAnthem");

        result.gameObject.SetActive(true);
        yield return FadeWidget(result, false, 0.3f);
        yield return new WaitForSeconds(0.5f);

        // Not waited on, so the progress bar fades out alongside the result.
        FadeWidget(progressBar, true, 0.3f);
        yield return FadeWidget(result, true, 0.3f);
        // Entry 0 of the chosen dialog list is shown right away, so that list must not be empty.
        string nextDialog = success ? SuccessDialog[0] : FailedDialog[0];
        dialog.text = NormalizeDialog(nextDialog);
        yield return FadeWidget(dialog, false, 0.1f);
        yield return FadeWidget(icon, true, 0.3f);

        if (success)
        {
            yield return ShowDialog(SuccessDialog);

            reward.spriteName = bounty.gold > 0 ? "icongold.psd" : "iconstone.psd";
            rewardValue.text = bounty.gold > 0 ? bounty.gold.ToString() : bounty.stone.ToString();
            rewardTweener.gameObject.SetActive(true);
            rewardTweener.Tween();
            AzureSoundManager2D.PlaySFX("SFX_ResourceGet");

            // The top bar animation starts only after the reward pop-up finishes tweening.
            while (rewardTweener.IsTweening)
                yield return null;

            topBar.AnimateResources(before, bounty);
        }
        else
            yield return ShowDialog(FailedDialog);

        // Closing needs a press that starts inside this loop followed by a release, so a touch
        // already held down when the loop begins cannot close the panel by lifting.
        bool isTapped = false;
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapped = true;
            }
            else if (isTapped && Input.GetMouseButtonUp(0))
            {
                break;
            }
            yield return null;
        }

        AzureSoundManager2D.PlaySFX("SFX_DialogueClose");
        yield return Hide();
    }
}
