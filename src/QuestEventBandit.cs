/*
 * Runs a quest event in which a hero's fight is settled by a per-hero chance, and a success adds a
 * unit to the current ruler and saves the world. Trigger plays the full interactive sequence. It
 * rolls and applies the reward first, then fades the panel in, shows the pre-dialog, fills the
 * progress bar, announces the result, plays the matching dialog and reward popup, waits for a tap
 * and hides. DoQuest makes the same roll without any UI and charges the quest EP cost.
 * CanBeTriggered blocks the event once the ruler's population is maxed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class QuestEventBandit : QuestEventModule
{
    /// <summary>
    /// These are reset before the panel is activated and tweened forward on show, then tweened back
    /// on hide.
    /// </summary>
    public AzureTweener[] tweeners;

    public UISprite reward;
    public AzureTweener rewardTweener;

    /// <summary>
    /// This is cached from the singleton in Start. CanBeTriggered, DoQuest and ApplyReward read it,
    /// so they depend on Start having run first.
    /// </summary>
    private WorldController world;
    private void Start()
    {
        this.world = WorldController.Instance;
    }

    #region Success Rate
    /// <summary>
    /// The success chance for each hero ID, passed to AzureRNG.TryChance. Indexing with a hero ID
    /// not listed here throws KeyNotFoundException in both DoQuest and StartTrigger.
    /// </summary>
    private Dictionary<int, float> SUCCESS_RATE = new Dictionary<int, float>()
    { 
        {ZenvonixData.JINJO_ID, 70f},//JINJO REX //8 9
        {ZenvonixData.JOANNAIL_ID, 75f},//JOANNAIL BLESS //9 10
        {ZenvonixData.MAELSTORM_ID, 80f},//MAESTRO NICK //10 12
        {ZenvonixData.MORGANA_ID, 50f},//MORGANA SILVA //10 11
        {ZenvonixData.ROSHAN_ID, 90f}, // ROSHAN PASHA 11 13
        {ZenvonixData.SOLARION_ID, 75f},//SOLARION ALMEIDA //11 14
        {ZenvonixData.SUNDIKO_ID, 55f},//SUNDIKO //12 15
        { ZenvonixData.TIRIKA_ID, 85f },//TIRIKA THAKUR //13 16
        {ZenvonixData.SKYKAMI_ID, 70f},//SKYKAMI
        {ZenvonixData.TATSUMAKI_ID, 70f},//TATSUMAKI
        {ZenvonixData.ZURAFFA_ID, 90f},//ZURAFFA
        {ZenvonixData.LAUREN_ID, 70f}//LAUREN
     };
    #endregion

    #region SHOW-HIDE
    public override Coroutine Trigger(int heroID)
    {
        return StartCoroutine(StartTrigger(heroID));
    }
    public Coroutine Show()
    {
        return StartCoroutine(StartShowing());
    }
    /// <summary>
    /// Tweeners are reset before the panel is activated so they start from their initial pose.
    /// Alpha then ramps from 0 to 1 over 0.3 s and is clamped so the last frame lands exactly on 1.
    /// For example, t = 0.31 is clamped to 0.3, giving alpha 1.
    /// </summary>
    private IEnumerator StartShowing()
    {
        for (var a = 0; a < this.tweeners.Length; a++)
        {
            this.tweeners[a].Reset();
        }

        this.panel.gameObject.SetActive(true);

        for (var a = 0; a < this.tweeners.Length; a++)
        {
            this.tweeners[a].Tween();
        }

        var t = 0f;
        var dur = 0.3f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            this.panel.alpha = (t / dur);
            yield return null;
        }
    }
    public Coroutine Hide()
    {
        return StartCoroutine(StartHiding());
    }
    /// <summary>
    /// This mirrors StartShowing: alpha ramps from 1 to 0. The success particle is then stopped,
    /// the panel is deactivated one frame later, and the Android back button is re-enabled after a
    /// further 0.5 s.
    /// </summary>
    private IEnumerator StartHiding()
    {
        for (var a = 0; a < this.tweeners.Length; a++)
        {
            this.tweeners[a].TweenBack();
        }

        var t = 0f;
        var dur = 0.3f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            this.panel.alpha = 1f - (t / dur);
            yield return null;
        }

        this.successParticle.Stop();
        yield return null;
        this.panel.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        AndroidBackButtonController.instance.isActive = true;
    }
    #endregion

    public override bool CanBeTriggered()
    {
        var ruler = world.GetCurrentRuler();
        return !ruler.IsPopulationMaxed;
    }

    /// <summary>
    /// This is the AI path, with the same roll as StartTrigger but no visuals. The EP cost is
    /// deducted whether or not the roll succeeds, and the unit ID from ApplyReward is ignored.
    /// </summary>
    public override void DoQuest(int heroID)
    {
        var success = AzureRNG.TryChance(this.SUCCESS_RATE[heroID]);
        if (success)
        {
            ApplyReward();
        }
        world.GetCurrentRuler().ReduceEP(ZenvonixConstants.ACTION_QUEST_COST);
        
    }
    /// <summary>
    /// Returns the ID of the unit that joined, or -1 when the population is maxed. The pool is only
    /// unit 23 when the duelist roll is won, and otherwise it is the ruler's unlocked units minus
    /// both heroes and unit 23. A random pick is unlocked if needed, then added, and the world is
    /// saved.
    /// </summary>
    private int ApplyReward()
    {
        var ruler = world.GetCurrentRuler();
        if (ruler.IsPopulationMaxed)
        {
            return -1;
        }
        else
        {
            // The DUELIST_CHANCE roll only happens when LoadDuelist returns true; otherwise
            // eligible is false without any roll.
            var eligible = Data.LoadDuelist() ? AzureRNG.TryChance(ZenvonixConstants.DUELIST_CHANCE) : false;
            var list = eligible ? new List<int>() : new List<int>(ruler.GetUnlockedUnitID());

            if(!eligible)
            {
                list.Remove(ruler.Hero1ID);
                list.Remove(ruler.Hero2ID);
                //Remove pheonix
                list.Remove(23);
            }
            else
                list.Add(23);

            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count
            // - 1.
            var joinedUnit = list[UnityEngine.Random.Range(0, list.Count)];
            if (!ruler.IsUnitUnlocked(joinedUnit))
            {
                ruler.UnlockUnit(joinedUnit);
            }
            ruler.AddNewUnit(joinedUnit, false);
            this.world.SaveWorld();
            return joinedUnit;
        }
    }

    #region IEnumerator
    /// <summary>
    /// The reward is applied before any animation, so the ruler's state and the save already
    /// reflect the outcome while the sequence plays.
    /// </summary>
    private IEnumerator StartTrigger(int hero)
    {
        this.heroID = hero;
        var success = AzureRNG.TryChance(this.SUCCESS_RATE[heroID]);
        var joined = success ? ApplyReward() : -1;

        //minus ur-self.
        if (joined < 1)
        {
            // A successful roll that produced no unit, such as the -1 from a maxed population, is
            // shown as a failure. Any joined ID below 1 is treated the same way.
            success = false;   
        }



        // The reward popup, result label and progress bar are put back into a hidden, empty state
        // so a repeated trigger starts clean.
        this.rewardTweener.gameObject.SetActive(false);
        this.rewardTweener.Reset();

        this.result.gameObject.SetActive(false);
        this.progressBar.gameObject.SetActive(false);
        this.progressBar.fillAmount = 0f;
        this.progressBar.color = Color.white;
        this.progressBar.alpha = 0f;
        this.icon.alpha = 0f;
        this.sprite.sprite2D = ZenvonixData.Get2DIllustration(ZenvonixData.UnitDictionary[heroID].Name);
        this.dialog.text = string.Empty;
        // Unloads the previous illustration's assets now that sprite2D points at this hero's
        // illustration.
        Resources.UnloadUnusedAssets();
        yield return Show();
        AzureSoundManager2D.PlaySFX("SFX_Dialogue");
        yield return ShowDialog(this.PreDialog, true);

        this.progressBar.gameObject.SetActive(true);
        yield return FadeWidget(this.dialog, true, 0.1f);
        // Passing false fades the widget in, so the bar becomes visible as the dialog label fades
        // out.
        yield return FadeWidget(this.progressBar, false, 0.2f);
        AzureSoundManager2D.PlaySFX("SFX_SwordFight");
        // The argument is a duration, so the bar fills from 0 to 1 over one second.
        yield return FillBar(1f);

        //success
        this.result.text = success? "SUCCESSFUL" : "FAILED";
        this.progressBar.color = success ? Color.white : Color.red;
        if (success)
        {
            this.successParticle.Play();
            AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
        }
        else
            AzureSoundManager2D.PlaySFX("SFX_FailAnthem");

        this.result.gameObject.SetActive(true);
        yield return FadeWidget(this.result, false, 0.3f);

        yield return new WaitForSeconds(0.5f);
        // This fade is not yielded, so the progress bar fades out at the same time as the result
        // label.
        FadeWidget(this.progressBar, true, 0.3f);
        yield return FadeWidget(this.result, true, 0.3f);
        // The first outcome line is set directly while the label is hidden so that it can fade in.
        // ShowDialog then finds the text already matching, skips the swap for that line, and only
        // waits for a tap.
        this.dialog.text = NormalizeDialog(success? SuccessDialog[0] : FailedDialog[0]);
        yield return FadeWidget(this.dialog, false, 0.1f);
        // Passing true fades the hero icon out.
        yield return FadeWidget(this.icon, true, 0.3f);
        if (success)
        {
            yield return ShowDialog(this.SuccessDialog);
            // The reward sprite is looked up by the joined unit's Name.
            this.reward.spriteName = ZenvonixData.UnitDictionary[joined].Name;

            this.rewardTweener.gameObject.SetActive(true);
            this.rewardTweener.Tween();
            AzureSoundManager2D.PlaySFX("SFX_RewardItem");
            //JOINED
            this.world.GetCurrentRuler().OnPopulationChanged();
            

            // Waits for the reward tween to finish before accepting the closing tap.
            while (this.rewardTweener.IsTweening)
            {
                yield return null;
            }
            
        }
        else
        {
            yield return ShowDialog(this.FailedDialog);
        }




        // A press followed by a release is required, so a touch still held from the last dialog
        // cannot close the panel at once.
        var isTapped = false;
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
    #endregion
}
