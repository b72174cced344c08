using UnityEngine;

/// <summary>
/// Toggles the menu badge whenever achievements change or the achievement panel finishes loading.
/// </summary>
public class AchievementNotification : MonoBehaviour
{
    public GameObject notif;

    void OnDestroy()
    {
        ZenvonixAchievement.Changed -= HandleClaimed;
        AchievementController.Loaded -= HandleClaimed;
    }

    void Start()
    {
        ZenvonixAchievement.Changed += HandleClaimed;
        AchievementController.Loaded += HandleClaimed;
        // If the panel has not loaded yet this reads false, and the Loaded handler corrects it.
        notif.gameObject.SetActive(AchievementController.ClaimAvailable());
    }

    void HandleClaimed()
    {
        notif.gameObject.SetActive(AchievementController.ClaimAvailable());
    }
}
