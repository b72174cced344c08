/*
 * Offers the player a mysterious box for 50 through a panel, run by Trigger as Show,
 * WaitButtonPress, AnimateResult and Hide in order. The choice arrives through the static
 * RandomEventButton.Pressed event, subscribed only while waiting: YES deducts the price at once,
 * NO sets isCanceled so AnimateResult does nothing. On a purchase one item set is drawn from a
 * weighted pool with UnityEngine.Random, granted to ruler 0 and saved, and the panel closes after
 * a tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomEventMysteriousBox : RandomEventModule
{
    /// <summary>
    /// Checked against the player's gold in CanBeTriggered and subtracted as Resource(cost, 0) on
    /// YES.
    /// </summary>
    const int cost = 50;

    public UIPanel panel;
    public UILabel nameLabel;
    public UILabel costLabel;
    public UILabel description;
    public AzureNGUIAnimation lightAnim;
    public Azure2DLayouter layouter;
    public UISprite[] itemSprites;
    public Collider[] buttons;
    public AzureTweener[] tweeners;
    public UIWidget[] alphaSprites;
    public ParticleSystem particle;
    public UIWidget screenOverlay;

    /// <summary>
    /// Set by HandlePressed and read by AnimateResult to skip the reveal after NO.
    /// </summary>
    bool isCanceled;
    /// <summary>
    /// Set by HandlePressed to end WaitButtonPress; reset at the end of Show.
    /// </summary>
    bool isClicked;
    /// <summary>
    /// Guards the static event so HandlePressed is never subscribed twice or removed when not
    /// subscribed.
    /// </summary>
    bool isButtonRegistered;

    WorldController world;

    /// <summary>
    /// Each Key is how many copies of its array Awake puts in the pool; the weights total 100, so {
    /// 1, 1, 1 } is drawn 15 times in 100 and { 4, 4 } 6 times in 100.
    /// </summary>
    readonly List<KeyValuePair<int, int[]>> REWARDS_CHANCE = new List<KeyValuePair<int, int[]>>()
    {
        new KeyValuePair<int, int[]>(15, new int[3] { 1, 1, 1 }),
        new KeyValuePair<int, int[]>(10, new int[3] { 2, 2, 2 }),
        new KeyValuePair<int, int[]>(8, new int[3] { 3, 3, 3 }),
        new KeyValuePair<int, int[]>(15, new int[3] { 5, 5, 5 }),
        new KeyValuePair<int, int[]>(10, new int[3] { 6, 6, 6 }),
        new KeyValuePair<int, int[]>(6, new int[3] { 7, 7, 7 }),
        new KeyValuePair<int, int[]>(10, new int[2] { 8, 8 }),
        new KeyValuePair<int, int[]>(10, new int[2] { 9, 9 }),
        new KeyValuePair<int, int[]>(10, new int[2] { 10, 10 }),
        new KeyValuePair<int, int[]>(6, new int[2] { 4, 4 }),
    };

    List<int[]> rewards;

    void Awake()
    {
        rewards = new List<int[]>(100);
        foreach (var reward in REWARDS_CHANCE)
        {
            for (int i = 0; i < reward.Key; i++)
                rewards.Add(reward.Value);
        }
    }

    void Start()
    {
        world = WorldController.Instance;
    }

    /// <summary>
    /// Removes the handler from the static event, which would otherwise keep calling into this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        DeactivateButton();
    }

    public override bool CanBeTriggered()
    {
        var player = WorldController.Instance.GetRuler(0);
        return player.TotalResources.gold >= cost;
    }

    public override Coroutine Trigger()
    {
        return StartCoroutine(TriggerFlow());
    }

    IEnumerator TriggerFlow()
    {
        yield return StartCoroutine(Show());
        yield return StartCoroutine(WaitButtonPress());
        yield return StartCoroutine(AnimateResult());
        yield return StartCoroutine(Hide());
    }

    IEnumerator Show()
    {
        nameLabel.text = "LEPRECHAUN";
        costLabel.text = cost.ToString();
        description.text = "I have a mysterious gift box for sale.\nDo you want to buy it?";
        for (int i = 0; i < itemSprites.Length; i++)
            itemSprites[i].gameObject.SetActive(false);
        
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Reset();
        panel.gameObject.SetActive(true);

        AzureSoundManager2D.PlaySFX("SFX_Dialogue");
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Tween();

        // Not waited on; with a 0.001 s duration the first frame's deltaTime already exceeds it,
        // so the widgets jump to full alpha almost at once.
        StartCoroutine(FadeAlphaWidgets(false, 0.001f));
        
        float t = 0f;
        // Fade length follows the first tweener, so tweeners must not be empty.
        float dur = tweeners[0].Duration;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = t / dur;
            yield return null;
        }

        lightAnim.gameObject.SetActive(true);
        // Cleared here so a true left from the last run cannot end the next wait at once.
        isClicked = false;
    }

    IEnumerator WaitButtonPress()
    {
        ActivateButton();
        while (!isClicked)
            yield return null;
        DeactivateButton();
    }

    IEnumerator FadeAlphaWidgets(bool fade, float dur)
    {
        float t = 0f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            var alpha = fade ? 1f - t / dur : t / dur;
            for (int i = 0; i < alphaSprites.Length; i++)
                alphaSprites[i].alpha = alpha;
            yield return null;
        }
    }

    IEnumerator AnimateResult()
    {
        if (isCanceled)
            yield break;

        particle.Play();
        AzureSoundManager2D.PlaySFX("SFX_Chest");

        StartCoroutine(FadeAlphaWidgets(true, 0.25f));
        lightAnim.gameObject.SetActive(false);
        // Waits half the particle's duration, then covers the screen while the content changes
        // underneath.
        yield return new WaitForSeconds(particle.duration * 0.5f);

        yield return StartCoroutine(FlashScreen(true, 0.25f));

        description.text = "Thank you for your patronage.";

        // The int overload excludes the upper bound, so the index is 0 to Count - 1; indexes 0 to
        // 14 give { 1, 1, 1 }.
        var rewardIndex = Random.Range(0, rewards.Count);
        var reward = rewards[rewardIndex];

        for (int i = 0; i < itemSprites.Length; i++)
        {
            // Slots past the reward's length (two or three items) are hidden.
            var on = (i < reward.Length);
            itemSprites[i].gameObject.SetActive(on);
            if (on)
            {
                itemSprites[i].spriteName = ZenvonixData.ItemDictionary[reward[i]].Name;
            }
        }
        layouter.ApplyLayout();

        AzureSoundManager2D.PlaySFX("SFX_RewardItem");
        // Items always go to ruler 0, the same ruler charged in HandlePressed.
        var player = world.GetRuler(0);
        for (int i = 0; i < reward.Length; i++)
            player.AddItem(reward[i]);
        world.SaveWorld();

        yield return StartCoroutine(FlashScreen(false, 0.25f));

        // A press must begin inside this loop and then be released before the panel closes.
        bool isTapped = false;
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
    }

    IEnumerator Hide()
    {
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].TweenBack();

        AzureSoundManager2D.PlaySFX("SFX_DialogueClose");

        float t = 0f;
        float dur = tweeners[0].Duration;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = 1f - t / dur;
            yield return null;
        }

        // Also waits for the last tweener to finish before deactivating the panel.
        while (tweeners[tweeners.Length - 1].IsTweening)
        {
            yield return null;
        }

        panel.gameObject.SetActive(false);
    }

    IEnumerator FlashScreen(bool on, float dur)
    {
        float t = 0;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            screenOverlay.alpha = on ? t / dur : 1f - t / dur;
            yield return null;
        }
    }

    void HandlePressed(RandomEventButton.ACTION action)
    {
        switch (action)
        {
            case RandomEventButton.ACTION.YES:
                isCanceled = false;
                // The price is taken at the press, before the reveal; no SaveWorld call follows
                // here.
                world.GetRuler(0).TotalResources -= new Resource(cost, 0);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            case RandomEventButton.ACTION.NO:
                isCanceled = true;
                break;
        }

        // Set after either case so WaitButtonPress stops waiting.
        isClicked = true;
    }

    void ActivateButton()
    {
        if (!isButtonRegistered)
        {
            RandomEventButton.Pressed += HandlePressed;
            isButtonRegistered = true;

            for (int i = 0; i < buttons.Length; i++)
                buttons[i].enabled = true;
        }
    }

    void DeactivateButton()
    {
        if (isButtonRegistered)
        {
            RandomEventButton.Pressed -= HandlePressed;
            isButtonRegistered = false;

            for (int i = 0; i < buttons.Length; i++)
                buttons[i].enabled = false;
        }
    }
}
