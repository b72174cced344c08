/*
 * Random event in which one of ruler 0's two heroes is offered a potion. TriggerFlow runs Show,
 * WaitButtonPress, AnimateResult and Hide in that order, each awaited. Show picks heroID, which
 * AnimateResult later raises or lowers a skill for. The static RandomEventButton.Pressed event
 * reaches HandlePressed, which sets the isClicked and isCanceled flags that the coroutines poll.
 * If the potion is drunk, the world is saved and the player must tap before the dialog closes.
 */
using System.Collections;
using UnityEngine;

// RANDOM EVENT
public class RandomEventMysteriousPotion : RandomEventModule
{
    // - Random effect when the player drink potion
    // > Effect list:
    // - No effect
    // - Hero get skill +1
    // - Random hero get skill -1

    #region INITIALIZE
    public UIPanel panel;
    public UI2DSprite sprite;
    public UILabel nameLabel;
    public UILabel description;
    public AzureNGUIAnimation lightAnim;
    public UISprite skillIcon;
    public GameObject upArrow;
    public GameObject downArrow;
    /// <summary>
    /// These colliders are enabled only while the event waits for the YES/NO choice.
    /// </summary>
    public Collider[] buttons;
    public AzureTweener[] tweeners;
    /// <summary>
    /// These widgets fade in as the dialog shows and fade out before the result appears.
    /// </summary>
    public UIWidget[] alphaSprites;
    public ParticleSystem particle;
    public UIWidget screenOverlay;

    private bool isCanceled;
    private bool isClicked;
    /// <summary>
    /// Guards against subscribing to RandomEventButton.Pressed twice or unsubscribing when not
    /// subscribed.
    /// </summary>
    private bool isButtonRegistered;
    private int result;

    // ID
    private int heroID;
    private int skillID;
    private string heroName;

    private WorldController world;
    #endregion

    private void Start()
    {
        world = WorldController.Instance;
    }

    private void OnDestroy()
    {
        // Removes the handler from the static event so a destroyed instance is not left
        // subscribed.
        DeactivateButton();
    }

    // MODULE
    public override bool CanBeTriggered()
    {
        // The event is offered only if at least one hero has a skill that is not maxed, which Show
        // relies on when it picks a hero.
        Ruler player = WorldController.Instance.GetRuler(0);

        bool hero1 = !player.IsSkill1Maxed(player.Hero1ID) || !player.IsSkill2Maxed(player.Hero1ID);
        bool hero2 = !player.IsSkill1Maxed(player.Hero2ID) || !player.IsSkill2Maxed(player.Hero2ID);

        return hero1 || hero2;
    }

    public override Coroutine Trigger()
    {
        // Returns the coroutine so the caller can yield until the whole event, including Hide, is
        // done.
        return StartCoroutine(TriggerFlow());
    }

    // TRIGGER
    private IEnumerator TriggerFlow()
    {
        // 1. Show dialogue
        yield return StartCoroutine(Show());

        // 2. Wait button
        yield return StartCoroutine(WaitButtonPress());

        // 3. Process result
        yield return StartCoroutine(AnimateResult());

        // 4. Hide dialogue
        yield return StartCoroutine(Hide());
    }

    private IEnumerator Show()
    {
        Ruler player = WorldController.Instance.GetRuler(0);

        skillIcon.gameObject.SetActive(false);

        // Pick random hero
        bool skill11 = !player.IsSkill1Maxed(player.Hero1ID);
        bool skill12 = !player.IsSkill2Maxed(player.Hero1ID);
        bool hero1 = skill11 || skill12;

        bool skill21 = !player.IsSkill1Maxed(player.Hero2ID);
        bool skill22 = !player.IsSkill2Maxed(player.Hero2ID);
        bool hero2 = skill21 || skill22;

        if (hero1 && hero2)
        {
            // If both heroes can still improve, a coin flip picks one of them.
            heroID = AzureRNG.FlipCoin() ? player.Hero1ID : player.Hero2ID;
        }
        else
        {
            // If only one hero can improve, that hero is picked. This branch picks Hero2 even when
            // neither hero can improve, so CanBeTriggered must be true before Trigger is called.
            heroID = hero1 ? player.Hero1ID : player.Hero2ID;
        }

        heroName = ZenvonixData.UnitDictionary[heroID].Name;
        nameLabel.text = heroName.ToUpper();

        // Update illustration
        sprite.sprite2D = ZenvonixData.Get2DIllustration(heroName);
        // Frees assets that are no longer referenced, which can include the illustration that was
        // just replaced.
        Resources.UnloadUnusedAssets();

        // Update dialogue
        description.text = "Leprechaun gave me a mysterious potion. Should I drink it?";

        // Bring it up
        for (int i = 0; i < tweeners.Length; i++)
        {
            // Tweeners are reset before the panel is activated so they start from their first
            // state.
            tweeners[i].Reset();
        }

        panel.gameObject.SetActive(true);

        AzureSoundManager2D.PlaySFX("SFX_Dialogue");

        for (int i = 0; i < tweeners.Length; i++)
        {
            tweeners[i].Tween();
        }

        // This coroutine is not awaited. With a 0.001 s duration, the first frame's deltaTime
        // already exceeds it, so the widgets reach alpha 1 right away.
        StartCoroutine(FadeAlphaWidgets(false, 0.001f));

        float t = 0f;
        // tweeners must not be empty. Example: dur 0.5 and deltaTime 0.1 give panel alpha 0.2,
        // 0.4, and so on; the clamp makes the last value exactly 1.
        float dur = tweeners[0].Duration;

        while (t < dur)
        {
            t = t + Time.deltaTime;
            if (t > dur) t = dur;
            panel.alpha = t / dur;
            yield return null;
        }

        lightAnim.gameObject.SetActive(true);

        // Cleared here so an earlier click cannot skip WaitButtonPress.
        isClicked = false;
    }

    private IEnumerator WaitButtonPress()
    {
        ActivateButton();

        // isClicked is set by HandlePressed through the event registered just above.
        while (!isClicked)
        {
            yield return null;
        }

        DeactivateButton();
    }

    private IEnumerator FadeAlphaWidgets(bool fade, float dur)
    {
        float t = 0f;

        while (t < dur)
        {
            t = t + Time.deltaTime;
            if (t > dur) t = dur;
            // fade true takes alpha from 1 to 0, and false takes it from 0 to 1. A duration of 0
            // or less skips the loop and leaves alpha unchanged.
            float a = fade ? 1f - (t / dur) : (t / dur);
            for (int i = 0; i < alphaSprites.Length; i++)
            {
                alphaSprites[i].alpha = a;
            }
            yield return null;
        }
    }

    private void ShowSkillIcon(bool up, int id)
    {
        skillIcon.gameObject.SetActive(true);
        // The sprite name is the skill's name from SkillDictionary; the arrows show up for a gain
        // and down for a loss.
        skillIcon.spriteName = ZenvonixData.SkillDictionary[id].Name;
        upArrow.SetActive(up);
        downArrow.SetActive(!up);
    }

    private IEnumerator AnimateResult()
    {
        // Choosing NO skips the effect, the save and the tap wait; Hide still runs after this.
        if (isCanceled)
        {
            // Do nothing
            yield break;
        }

        AzureSoundManager2D.PlaySFX("Potion");
        AzureSoundManager2D.PlaySFX("Heal");

        particle.Play();
        yield return StartCoroutine(FadeAlphaWidgets(true, 0.25f));
        lightAnim.gameObject.SetActive(false);

        // The flow resumes only after the particle system stops playing, so a looping system would
        // hold the event here.
        while (particle.isPlaying)
        {
            yield return null;
        }

        // The overlay rises over 0.25 s, the result is applied while the screen is covered, and
        // the overlay falls at the second FlashScreen.
        yield return StartCoroutine(FlashScreen(true, 0.25f));

        Ruler player = WorldController.Instance.GetRuler(0);

        // Process result
        result = Random.Range(0, 4);
        switch (result)
        {
            case 0:
                description.text = "Hmm... I don't feel any changes.\n(Nothing happened...)";
                AzureSoundManager2D.PlaySFX("SFX_Assign");
                break;
            case 1:
            case 2:
                bool canRaiseSkill1 = !player.IsSkill1Maxed(heroID);
                bool canRaiseSkill2 = !player.IsSkill2Maxed(heroID);
                bool isSkill1;
                // Only a skill that is not maxed can be raised. With two choices a coin decides;
                // otherwise the open skill is used, and Show has already ensured the hero has one.
                if (canRaiseSkill1 && canRaiseSkill2)
                {
                    isSkill1 = AzureRNG.FlipCoin();
                }
                else if (canRaiseSkill1)
                {
                    isSkill1 = true;
                }
                else
                {
                    isSkill1 = false;
                }
                if (isSkill1)
                {
                    player.UpgradeSkill1(heroID);
                    skillID = ZenvonixData.UnitDictionary[heroID].Skill1;
                    description.text = "I feel stronger!\n[00FB10](" + heroName + "'s skill has increased.)";
                    ShowSkillIcon(true, skillID);
                }
                else
                {
                    player.UpgradeSkill2(heroID);
                    skillID = ZenvonixData.UnitDictionary[heroID].Skill2;
                    description.text = "I feel great!\n[00FB10](" + heroName + "'s skill has increased.)";
                    ShowSkillIcon(true, skillID);
                }
                AzureSoundManager2D.PlaySFX("StatsUp");
                break;
            case 3:
                bool lowerSkill1 = AzureRNG.FlipCoin(); // FLIP COIN IF IT'S SKILL1 OR SKILL2
                // The coin picks the skill before checking whether it can drop. When the downgrade
                // call returns false, the text says nothing happened and no icon is shown.
                if (lowerSkill1)
                {
                    bool skill1down = player.DowngradeSkill1(heroID);
                    if (skill1down)
                    {
                        description.text = "I'm feeling weak...\n[FB1000](" + heroName + "'s skill has decreased.)";
                    }
                    else
                    {
                        description.text = "I think I'm gonna puke rainbow.\n(Nothing happened...)";
                    }

                    if (skill1down)
                    {
                        AzureSoundManager2D.PlaySFX("StatsDown");
                        skillID = ZenvonixData.UnitDictionary[heroID].Skill1;
                        ShowSkillIcon(false, skillID);
                    }
                }
                else
                {
                    bool skill2down = player.DowngradeSkill2(heroID);
                    if (skill2down)
                    {
                        description.text = "Suddenly, I can't remember some things...\n[FB1000](" + heroName + "'s skill has decreased.)";
                    }
                    else
                    {
                        description.text = "It tasted like a plain water.\n(Nothing happened...)";
                    }
                    
                    if (skill2down)
                    {
                        AzureSoundManager2D.PlaySFX("StatsDown");
                        skillID = ZenvonixData.UnitDictionary[heroID].Skill2;
                        ShowSkillIcon(false, skillID);
                    }
                }
                break;
        }

        // Save
        world.SaveWorld();

        yield return StartCoroutine(FlashScreen(false, 0.25f));

        // Wait the tap
        bool isTapped = false;

        // A tap needs a press followed by a release inside this loop. A release whose press came
        // earlier, such as from the YES button, is ignored.
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapped = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (isTapped)
                {
                    break;
                }
            }

            yield return null;
        }

        AzureSoundManager2D.PlaySFX("SFX_Assign");
    }

    private IEnumerator Hide()
    {
        for (int i = 0; i < tweeners.Length; i++)
        {
            // The panel alpha fades from 1 to 0 over tweeners[0].Duration, then the loop waits for
            // the last tweener to stop before deactivating the panel.
            tweeners[i].TweenBack();
        }

        AzureSoundManager2D.PlaySFX("SFX_DialogueClose");

        float t = 0f;
        float dur = tweeners[0].Duration;

        while (t < dur)
        {
            t = t + Time.deltaTime;
            if (t > dur) t = dur;
            panel.alpha = 1f - (t / dur);
            yield return null;
        }

        while (tweeners[tweeners.Length - 1].IsTweening)
        {
            yield return null;
        }

        // Disable panel
        panel.gameObject.SetActive(false);
    }

    private IEnumerator FlashScreen(bool on, float dur)
    {
        float t = 0f;

        while (t < dur)
        {
            t = t + Time.deltaTime;
            if (t > dur) t = dur;
            screenOverlay.alpha = on ? t / dur : 1f - (t / dur);
            yield return null;
        }
    }

    #region BUTTON HANDLE
    /// <summary>
    /// YES clears isCanceled and NO sets it. Any other action keeps the previous value but still
    /// ends the wait.
    /// </summary>
    private void HandlePressed(RandomEventButton.ACTION action)
    {
        switch (action)
        {
            case RandomEventButton.ACTION.YES:
                isCanceled = false;
                break;
            case RandomEventButton.ACTION.NO:
                isCanceled = true;
                break;
        }

        isClicked = true;
    }

    /// <summary>
    /// ActivateButton and DeactivateButton are paired through isButtonRegistered, so the
    /// subscription and the collider states switch together and only once.
    /// </summary>
    private void ActivateButton()
    {
        if (!isButtonRegistered)
        {
            RandomEventButton.Pressed += HandlePressed;
            isButtonRegistered = true;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].enabled = true;
            }
        }
    }

    private void DeactivateButton()
    {
        if (isButtonRegistered)
        {
            RandomEventButton.Pressed -= HandlePressed;
            isButtonRegistered = false;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].enabled = false;
            }
        }
    }
    #endregion
}
