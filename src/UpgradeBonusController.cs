/*
 * Dialog for buying stat level-ups. UpgradeBonusButton.Pressed stores the stat, fills the texts
 * and fades the panel in. Confirm runs Upgrade, which pays in emerald when the next level has an
 * emerald cost and in sapphire otherwise, saves the level and raises Upgraded. On success it plays
 * the level-up particles with touch disabled and then fades out. Cancel just fades out, and
 * isInterpolating drops presses and confirmations during fades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UpgradeBonusController : MonoBehaviour {

    public static event Action Upgraded;
    
    public UIPanel panel;
    public UI2DSprite costIcon;
    public UILabel costLabel;
    public UILabel title;
    public UILabel desc;
    public ParticleSystem levelUp;

    public Sprite emerald;
    public Sprite sapphire;

    /// <summary>
    /// Chosen in HandlePressed; read by UpdateDescription and by the confirm path.
    /// </summary>
    UpgradeBonus.STATS stat;

    private bool isInterpolating;
    private PlayerController player;

    void Start () {
        player = FindObjectOfType<PlayerController>();
        UpgradeBonusButton.Pressed += HandlePressed;
        UpgradeBonusConfirmButton.Pressed += HandleConfirm;
    }

    void OnDestroy () {
        UpgradeBonusButton.Pressed -= HandlePressed;
        UpgradeBonusConfirmButton.Pressed -= HandleConfirm;
    }

    void HandleConfirm (UpgradeBonusConfirmButton.ACTION act) {
        if (isInterpolating)
        {
            return;
        }
        switch (act)
        {
            case UpgradeBonusConfirmButton.ACTION.CANCEL:
            {
                AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2]);
                // The Hide coroutine sets isInterpolating synchronously on its first step, so a
                // repeated tap in the same frame is rejected.
                StartCoroutine( Hide() );
                break;
            }
            case UpgradeBonusConfirmButton.ACTION.CONFIRM:
            {
                // On failure the dialog stays open, and Upgrade has already shown the
                // not-enough-jewel prompt.
                if (Upgrade(stat))
                {
                    StartCoroutine( LevelUpAndHide() );
                }
                break;
            }
        }
    }

    /// <summary>
    /// Touch is switched off on every UICamera until the particles stop and the fade-out ends,
    /// because isInterpolating is not set while the particles play.
    /// </summary>
    IEnumerator LevelUpAndHide () {
        EnableInput(false);
        levelUp.Play();
        while(levelUp.isPlaying)
        {
            yield return null;
        }
        yield return StartCoroutine( Hide() );
        EnableInput(true);
    }

    void EnableInput (bool enable) {
        // The cameras are searched again on every call.
        UICamera[] cams = FindObjectsOfType<UICamera>();
        for (int i = 0; i < cams.Length; i++)
        {
            cams[i].useTouch = enable;
        }
    }

    void HandlePressed (UpgradeBonus.STATS stat) {
        if (isInterpolating)
        {
            return;
        }
        this.stat = stat;
        StartCoroutine(Show());
    }

    IEnumerator Show () {
        isInterpolating = true;
        UpdateDescription();
        panel.gameObject.SetActive(true);
        panel.alpha = 0;
        float t = 0;
        float dur = 0.2f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
            {
                t = dur;
            }
            panel.alpha = t / dur;
            yield return null;
        }
        isInterpolating = false;
    }

    IEnumerator Hide () {
        isInterpolating = true;
        panel.alpha = 1;
        float t = 0;
        float dur = 0.2f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
            {
                t = dur;
            }
            panel.alpha = 1 - t / dur;
            yield return null;
        }
        panel.gameObject.SetActive(false);
        isInterpolating = false;
    }

    void UpdateDescription () {
        int level = Data.GetUpgradeBonusLevel(stat);
        int nextLevel = level+1;
        title.text = stat.ToString() + " BOOST Lv. " + nextLevel;
        // The bonuses are truncated by the int cast: 12.7 shows as 12.
        int currentBonus = (int)UpgradeBonus.GetBonus(stat, level);
        int nextBonus = (int)UpgradeBonus.GetBonus(stat, nextLevel);
        desc.text = stat.ToString() + " Bonus: " + currentBonus + " -> " + nextBonus;
        int cost = UpgradeBonus.GetEmeraldCost(stat, nextLevel);
        // An emerald cost of 0 with a sapphire cost of 30 shows the sapphire icon and "30".
        costIcon.sprite2D = cost > 0 ? emerald : sapphire;
        if (cost <= 0) {
            cost = UpgradeBonus.GetSapphireCost(stat, nextLevel);
        }
        costLabel.text = cost.ToString();
    }

    /// <summary>
    /// Emerald is charged when the next level's emerald cost is above 0; otherwise sapphire is
    /// charged. The currency is deducted before the level is saved, and Upgraded refreshes the stat
    /// buttons. It returns true only on payment, and false with no prompt when both costs are 0 or
    /// less.
    /// </summary>
    public bool Upgrade (UpgradeBonus.STATS stat) {
        int level = Data.GetUpgradeBonusLevel(stat);
        int nextLevel = level+1;
        int emeraldCost = UpgradeBonus.GetEmeraldCost (stat, nextLevel);
        if (emeraldCost > 0)
        {
            if (player.CanReduceEmerald(emeraldCost))
            {
                player.ReduceEmerald(emeraldCost);
                Data.SaveUpgradeBonus(stat, nextLevel);
                AzureSoundManager2D.PlaySFX("SFX_LevelUpUnit");
                if (Upgraded != null)
                {
                    Upgraded();
                }
                return true;
            }
            else
            {
                NotEnoughJewelController.Show();
                return false;
            }
        }
        int sapphireCost = UpgradeBonus.GetSapphireCost(stat, nextLevel);
        if (sapphireCost > 0)
        {
            if (player.CanReduceSapphire(sapphireCost))
            {
                player.ReduceSapphire(sapphireCost);
                Data.SaveUpgradeBonus(stat, nextLevel);
                AzureSoundManager2D.PlaySFX("SFX_LevelUpUnit");
                if (Upgraded != null)
                {
                    Upgraded();
                }
                return true;
            }
            else
            {
                NotEnoughJewelController.Show();
                return false;
            }
        }
        return false;
    }
}
