/*
 * Drives the achievement menu. At Start it collects every AchievementItem under the scroll view,
 * including inactive ones, and then raises Loaded. When a claim button reports an item through
 * ButtonPressed, it pays out that item's reward. Show and Hide share one Interpolate coroutine,
 * which refreshes every item and the page dots and then fades the panel. The static instance lets
 * ClaimAvailable answer for other objects, returning false whenever no instance is live.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchievementController : MainMenuGUIController
{
    public AzureTweener tweener;
    public UIPanel panel;
    public UIScrollView scroll;
    public UISprite[] dots;
    public GameObject[] groups;
    public UICenterOnChild centerer;
    public Transform startPos;
    public Transform endPos;
    public UIDragScrollView[] drags;

    PlayerController player;

    AchievementItem[] achievements;

    bool isAnimating;
    public bool IsAnimating { set { isAnimating = value; } }

    bool isShowing;
    /// <summary>
    /// Fade progress in seconds, from 0 (hidden) to tweener.Duration (shown); it persists between
    /// runs, so Hide counts down from wherever Show stopped.
    /// </summary>
    float t;

    static AchievementController instance;

    public static event Action Loaded;

    void OnDestroy()
    {
        // Static events hold a reference to this handler, so it has to be removed when the object
        // is destroyed.
        AchievementClaimButton.ButtonPressed -= HandleButtonPressed;
        centerer.onFinished -= UpdateDots;
        instance = null;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        AchievementClaimButton.ButtonPressed += HandleButtonPressed;
        centerer.onFinished += UpdateDots;

        if (!player) player = FindObjectOfType<PlayerController>();
        achievements = scroll.gameObject.GetComponentsInChildren<AchievementItem>(true);
        if (Loaded != null)
            Loaded();
    }

    void UpdateAchievements()
    {
        for(int i = 0; i < achievements.Length; ++i)
        {
            achievements[i].UpdateInfo();
        }
    }

    void EnableDrag(bool enable)
    {
        if (drags == null) return;
        for (int i = 0; i < drags.Length; ++i)
        {
            drags[i].enabled = enable;
        }
    }

    void UpdateDots()
    {
        GameObject centered = centerer.centeredObject;
        // Before any centering has finished, the first group counts as centered; groups needs at
        // least as many entries as dots.
        if (centered == null) centered = groups[0];
        for (int i = 0; i < dots.Length; ++i)
        {
            dots[i].color = groups[i] == centered ? Color.white : new Color(0.5f,0.5f,0.5f);
        }
    }

    void HandleButtonPressed(AchievementItem item)
    {
        // Claims are ignored while the panel is fading.
        if (isAnimating) return;
        item.Claim();
        // The Key picks the currency and the Value is the amount; for example, (false, 50) adds 50
        // sapphires.
        KeyValuePair<bool, int> reward = ZenvonixAchievement.Claim(item.achievementID);
        if (reward.Key) player.AddEmerald(reward.Value);
        else player.AddSapphire(reward.Value);
    }

    bool CanClaim()
    {
        if (achievements == null) return false;
        bool claimable = false;
        for(int i = 0; i < achievements.Length; ++i)
        {
            if (achievements[i].CanBeClaimed)
            {
                claimable = true;
                break;
            }
        }
        return claimable;
    }

    public static bool ClaimAvailable()
    {
        if (instance != null) return instance.CanClaim();
        return false;
    }

    // animate

    public override Coroutine Show()
    {
        // While a fade is running, Show and Hide return null, so a caller that yields on the
        // result does not wait.
        if (!isAnimating)
        {
            isShowing = true;
            return StartCoroutine(Interpolate());
        }
        return null;
    }

    public override Coroutine Hide()
    {
        if (!isAnimating)
        {
            isShowing = false;
            return StartCoroutine(Interpolate());
        }
        return null;
    }

    System.Collections.IEnumerator Interpolate()
    {
        IsAnimating = true;

        panel.gameObject.SetActive(true);
        EnableDrag(false);

        scroll.ResetPosition();
        UpdateAchievements();
        UpdateDots();

        float duration = tweener.Duration;

        // Moves t toward duration when showing or toward 0 when hiding, and clamps the last
        // frame's overshoot; for example, with duration 0.5 and t at 0.48, a 0.03 s frame lands on
        // 0.5 and alpha becomes 1.
        while ((isShowing) ? t < duration : t > 0)
        {
            t += (isShowing) ? Time.deltaTime : -Time.deltaTime;
            if ((isShowing) ? t > duration : t < 0)
                t = (isShowing) ? duration : 0;
            panel.alpha = t / duration;
            tweener.Interpolate(t);
            yield return null;
        }

        panel.gameObject.SetActive(isShowing);
        EnableDrag(isShowing);
        ThrowMenuShownEvent(this, isShowing);

        IsAnimating = false;
    }
}
