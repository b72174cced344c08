/*
 * Rolls and awards emerald loot when a character falls: it shows the pickup animation, credits the
 * player and adds to a running total read through CollectedLoot.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootController : MonoBehaviour {
	List<InGameCharacter> chars;

    public int CollectedLoot { get { return collectedLoot; } }

    int collectedLoot;

    void OnDestroy () {
        
    }

    void Start () {
        chars = new List<InGameCharacter> (2);
    }

    public void GenerateLoot (InGameCharacter last) {
        // There is a 75 percent chance of any drop, and within a drop a 20 percent chance of value
        // 2, otherwise 1. That value is both the SPRITES index (EMERALD2 or EMERALD1) and the
        // emerald count added.
        bool success = AzureRNG.TryChance (75);
        if (success) {
            bool isBig = AzureRNG.TryChance (20);
            int sprite = isBig ? 2 : 1;
            LootAnimationController.Show (sprite, last.transform.position);
            PlayerController.Instance.AddEmerald (sprite);
            collectedLoot += sprite;
        }
    }

    void HandleCharacterDied (InGameCharacter chara) {
        if (chars.Contains (chara)) {
            LootAnimationController.Show (LootAnimationController.SPRITES.EMERALD1, chara.transform.position);
            PlayerController.Instance.AddEmerald (1);
            collectedLoot += 1;
            chars.Remove (chara);
        }
    }
}
