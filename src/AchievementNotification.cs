/*
 * Shows the notif object while any achievement can be claimed, and rechecks whenever achievements
 * change or the achievement menu finishes loading its items.
 */
using UnityEngine;

public class AchievementNotification : MonoBehaviour
{
    public GameObject notif;

    void OnDestroy()
    {
        ZenvonixAchievement.Changed -= HandleChanged;
        AchievementController.Loaded -= HandleChanged;
    }

    void Start()
    {
        ZenvonixAchievement.Changed += HandleChanged;
        AchievementController.Loaded += HandleChanged;
        notif.gameObject.SetActive(AchievementController.ClaimAvailable());
    }

    void HandleChanged()
    {
        notif.gameObject.SetActive(AchievementController.ClaimAvailable());
    }
}
