/*
 * Plays out a hero's quest to help villagers. A roll against SUCCESS_RATE decides the outcome, and
 * a success grants the current ruler a set of one to three item IDs from a weighted pool, then
 * saves the world. StartTrigger grants before any animation, then shows the panel, fills the bar,
 * reveals the result, pops one sprite per granted item and closes after a tap. DoQuest does the
 * roll and grant without UI and deducts EP; CanBeTriggered allows it only on the player's turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestEventVillager : QuestEventModule
{
    public AzureTweener[] tweeners;
    public Azure2DLayouter layouter;
    public UISprite[] rewards;
    public AzureTweener[] rewardTweeners;

    WorldController world;

    /// <summary>
    /// An ID not listed here makes the lookup in DoQuest or StartTrigger throw
    /// KeyNotFoundException.
    /// </summary>
    readonly Dictionary<int, float> SUCCESS_RATE = new Dictionary<int, float>()
    {
        { 9, 70f },
        { 10, 70f },
        { 12, 80f },
        { 11, 80f },
        { 13, 40f },
        { 14, 55f },
        { 15, 95f },
        { 16, 85f },
        { 24, 50f },
    };

    /// <summary>
    /// Each Key is the number of copies of its array Awake adds to the pool; the weights total 102,
    /// so with a uniform pick { 1, 1, 1 } comes up 15 times in 102 (about 14.7%) and { 11 } 2 times
    /// in 102.
    /// </summary>
    readonly List<KeyValuePair<int, int[]>> REWARDS_CHANCE = new List<KeyValuePair<int, int[]>>()
    {
        new KeyValuePair<int, int[]>(15, new int[3] { 1, 1, 1 }),
        new KeyValuePair<int, int[]>(10, new int[2] { 2, 2 }),
        new KeyValuePair<int, int[]>(5, new int[1] { 3 }),
        new KeyValuePair<int, int[]>(13, new int[3] { 5, 5, 5 }),
        new KeyValuePair<int, int[]>(10, new int[2] { 6, 6 }),
        new KeyValuePair<int, int[]>(5, new int[1] { 7 }),
        new KeyValuePair<int, int[]>(13, new int[2] { 8, 8 }),
        new KeyValuePair<int, int[]>(13, new int[2] { 9, 9 }),
        new KeyValuePair<int, int[]>(13, new int[2] { 10, 10 }),
        new KeyValuePair<int, int[]>(3, new int[1] { 4 }),
        new KeyValuePair<int, int[]>(2, new int[1] { 11 }),
    };

    List<int[]> itemRewards;

    void Awake()
    {
        // The weights total 102, so the list grows once past this initial capacity of 100.
        itemRewards = new List<int[]>(100);
        foreach (var reward in REWARDS_CHANCE)
        {
            for (int i = 0; i < reward.Key; i++)
                itemRewards.Add(reward.Value);
        }
    }

    void Start()
    {
        world = WorldController.Instance;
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

        float t = 0f;
        // Fade-in over 0.3 s; clamping t makes the last frame set alpha to exactly 1.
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
        yield return new WaitForSeconds(0.5f);
        // The back button is re-enabled only 0.5 s after hiding.
        AndroidBackButtonController.instance.isActive = true;
    }

    public override bool CanBeTriggered()
    {
        return world.IsPlayerTurn;
    }

    public override void DoQuest(int heroID)
    {
        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);

        if (success)
            ApplyReward();

        world.GetCurrentRuler().ReduceEP(ZenvonixConstants.ACTION_QUEST_COST);
    }

    int[] ApplyReward()
    {
        var ruler = world.GetCurrentRuler();
        var itemRewardIndex = AzureRNG.PickRandomIndex(itemRewards.Count);
        var itemRewardIDs = itemRewards[itemRewardIndex];
        // Every element is granted separately, so { 1, 1, 1 } adds item 1 three times.
        for (int i = 0; i < itemRewardIDs.Length; i++)
            ruler.AddItem(itemRewardIDs[i]);
        world.SaveWorld();
        return itemRewardIDs;
    }

    IEnumerator StartTrigger(int hero)
    {
        heroID = hero;
        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);
        // Granted and saved before any animation; on failure items is null and is read only in the
        // success branch.
        int[] items = success ? ApplyReward() : null;

        // Hides every reward slot from the previous run before the panel appears.
        for (int i = 0; i < rewardTweeners.Length; i++)
        {
            rewardTweeners[i].gameObject.SetActive(false);
            rewardTweeners[i].Reset();
        }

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

        AzureSoundManager2D.PlaySFX("SFX_VillageBuild");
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

        // Not waited on, so the bar fades out alongside the result.
        FadeWidget(progressBar, true, 0.3f);
        yield return FadeWidget(result, true, 0.3f);
        dialog.text = NormalizeDialog(success ? SuccessDialog[0] : FailedDialog[0]);
        yield return FadeWidget(dialog, false, 0.1f);
        yield return FadeWidget(icon, true, 0.3f);

        if (success)
        {
            yield return ShowDialog(SuccessDialog);

            // Slots from items.Length on are hidden; the loops here and below index rewardTweeners
            // by slot, so it needs at least as many entries as rewards and as the longest grant
            // (three).
            for (int i = 0; i < rewards.Length; i++)
            {
                var itemName = "";
                if (i < items.Length)
                {
                    itemName = ZenvonixData.ItemDictionary[items[i]].Name;
                    rewards[i].spriteName = itemName;
                    rewardTweeners[i].gameObject.SetActive(true);
                }
                else
                    rewardTweeners[i].gameObject.SetActive(false);
            }

            layouter.ApplyLayout();
            // Pops each item 0.1 s after the previous one, e.g. three items start at 0, 0.1 and
            // 0.2 s.
            for (int i = 0; i < items.Length; i++)
            {
                rewardTweeners[i].Tween();
                AzureSoundManager2D.PlaySFX("SFX_RewardItem");
                yield return new WaitForSeconds(0.1f);
            }

            // Waits on the last-started tweener only, as it is the last one to begin.
            while (rewardTweeners[items.Length - 1].IsTweening)
            {
                yield return null;
            }
        }
        else
            yield return ShowDialog(FailedDialog);

        // A press must start inside this loop and then be released, so a touch held from earlier
        // cannot close the panel.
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
