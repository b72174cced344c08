/*
 * Displays one achievement row and animates its claim. UpdateInfo reads the claimed and completed
 * state, icon, texts, reward and progress from ZenvonixAchievement, and cancels any running claim
 * animation, so it can be called at any time to resync the row. Claim runs two coroutines side by
 * side, a notification swap and a button fade, and calls UpdateInfo once both have finished;
 * isClaiming stops repeated claims from stacking.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementItem : MonoBehaviour
{
    public UISprite icon;
    public UISprite notif;
    public UISprite jewelIcon;
    public UILabel title;
    public UILabel desc;
    public UILabel jewel;
    public UILabel progress;
    public UISprite dark;
    public GameObject claimButton;

    public ZenvonixAchievement.Achievement achievementID;

    bool isClaiming;

	const string emeraldIcon = "7.psd";
	const string sapphireIcon = "GUI_SapphireCurrency";

    void Start()
    {
        UpdateInfo();
    }

    /// <summary>
    /// True only for an achievement that is completed and not yet claimed.
    /// </summary>
    public bool CanBeClaimed
    {
        get
        {
            return (ZenvonixAchievement.IsCompleted(achievementID) && !ZenvonixAchievement.IsClaimed(achievementID));
        }
    }

    public void UpdateInfo()
    {
        // Stopping coroutines and restoring alpha and scale undoes a half-finished claim animation
        // before the row is redrawn.
        StopAllCoroutines();
        isClaiming = false;
        notif.alpha = 1;
        notif.transform.localScale = Vector3.one;
        claimButton.GetComponent<UIWidget>().alpha = 1;

        bool claimed = ZenvonixAchievement.IsClaimed(achievementID);
        bool completed = ZenvonixAchievement.IsCompleted(achievementID);
        
        icon.spriteName = ZenvonixAchievement.AchievementIcon[achievementID];
        dark.gameObject.SetActive(false);
        // There are three states: claimed uses the second notification sprite, completed but
        // unclaimed uses the first, and not completed hides the notification and dims the row.
        if (claimed)
        {
            notif.gameObject.SetActive(true);
            notif.spriteName = "GUI_Notification2";
        }
        else if (completed)
        {
            notif.gameObject.SetActive(true);
            notif.spriteName = "GUI_Notification1";
        }
        else
        {
            notif.gameObject.SetActive(false);
            dark.gameObject.SetActive(true);
        }

        title.text = HolyEmpireHelper.Capitalize(ZenvonixAchievement.AchievementName[achievementID]);
        desc.text = ZenvonixAchievement.AchievementDescription[achievementID];

        KeyValuePair<bool, int> reward = ZenvonixAchievement.Rewards[achievementID];
        // A true reward key shows the emerald icon; false shows the sapphire icon.
        jewelIcon.spriteName = (reward.Key) ? emeraldIcon : sapphireIcon;
        jewel.text = reward.Value.ToString();

        bool showClaimButton = completed && !claimed;

        claimButton.SetActive(showClaimButton);
        claimButton.transform.localScale = Vector3.one;

        // Progress is visible only while the achievement is neither claimable nor claimed; for
        // example, 3 of 10 done reads "3/10". The text is still written, though hidden, when the
        // achievement is completed but unclaimed.
        progress.transform.parent.gameObject.SetActive(!(showClaimButton || claimed));
        if (!claimed)
            progress.text = ZenvonixAchievement.GetProgress(achievementID) + "/" + ZenvonixAchievement.GetCompleteCount(achievementID);
    }

    public void Claim()
    {
        if (!isClaiming) StartCoroutine(StartClaiming());
    }

    System.Collections.IEnumerator StartClaiming()
    {
        isClaiming = true;
        Coroutine swap = StartCoroutine(SwapNotif());
        Coroutine fade = StartCoroutine(FadeButton());
        // Both coroutines already run in parallel, so waiting on swap and then fade ends after the
        // longer of the two: 0.4 s for the swap against 0.3 s for the fade.
        yield return swap;
        yield return fade;
        // When this starts from the controller's handler, ZenvonixAchievement.Claim has run by
        // now, so the redraw shows the claimed state.
        UpdateInfo();
        isClaiming = false;
    }

    System.Collections.IEnumerator SwapNotif()
    {
        float t = 0;
        float dur = 0.15f;

        while(t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            notif.alpha = 1 - t / dur;
            yield return null;
        }

        // The sprite is swapped while the notification is fully transparent, so the change is
        // hidden.
        notif.spriteName = "GUI_Notification2";

        Vector3 target = Vector3.one;
        // The new sprite shrinks from double size back to normal while it fades in.
        Vector3 start = new Vector3(2, 2, 1);

        dur = 0.25f;
        t = 0;
        while(t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            notif.alpha = t / dur;
            notif.transform.localScale = Vector3.Lerp(start, target, t / dur);
            yield return null;
        }
    }
    System.Collections.IEnumerator FadeButton()
    {
        float t = 0;
        float dur = 0.3f;

        UIWidget sprite = claimButton.GetComponent<UIWidget>();
        while(t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            float i = t / dur;
            sprite.alpha = 1 - i;
            // The button fades out while growing to 1.25 times its size; UpdateInfo later hides it
            // and restores scale 1.
            claimButton.transform.localScale = Vector3.Lerp(Vector3.one,new Vector3(1.25f,1.25f,1.25f),i);
            yield return null;
        }
    }
}
