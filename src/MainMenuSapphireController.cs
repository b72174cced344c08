/*
 * Shows the player's sapphire count in a label and keeps it current through the SapphireChanged
 * event. It flashes the label red when a shop reports too few sapphires. Both handlers are added
 * in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class MainMenuSapphireController : MonoBehaviour
{
    public UILabel sapphireAmount;
    bool isBlinking;
    // Use this for initialization
    void Start()
    {
        PlayerController player = FindObjectOfType<PlayerController>();
        HandleSapphireChanged(player.Sapphire);
        PlayerController.SapphireChanged += HandleSapphireChanged;
        ShopJewelController.NotEnoughSapphire += HandleNotEnoughSapphire;
    }

    void OnDestroy()
    {
        PlayerController.SapphireChanged -= HandleSapphireChanged;
        ShopJewelController.NotEnoughSapphire -= HandleNotEnoughSapphire;
    }

    void HandleNotEnoughSapphire()
    {
        if (!isBlinking)
            StartCoroutine(StartBlinkingLabel(sapphireAmount));
    }

    void HandleSapphireChanged(int amount)
    {
        // Counts above 999999 display as 999999. The "#,#" format gives an empty string for 0, so
        // zero is handled separately.
        int shown = amount > 999999 ?
            999999 :
            amount;
        sapphireAmount.text = amount == 0 ? "0" : shown.ToString("#,#");
    }

    IEnumerator StartBlinkingLabel(UILabel label)
    {
        isBlinking = true;
        int blinkCount = 5;
        float duration = 1.0f;

        // Five blinks in 1 s means 10 colour steps, each waiting 0.5 / 5 = 0.1 s.
        float waitTime = duration * 0.5f / blinkCount;
        blinkCount *= 2;

        for (int i = 0; i < blinkCount; i++)
        {
            label.color = i % 2 == 0 ? Color.white : Color.red;
            yield return new WaitForSeconds(waitTime);
        }

        label.color = Color.white;
        isBlinking = false;
    }
}
