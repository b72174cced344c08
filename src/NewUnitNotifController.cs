/*
 * Shows a popup naming a newly unlocked unit and waits for a NewUnitNotifButton press before
 * hiding it. It subscribes to the button's static event only inside WaitInput. It unsubscribes on
 * the first press while waiting, or in OnDestroy if destroyed before that. The unit id is saved as
 * shown through Data only after the fade-out completes.
 */
using UnityEngine;
using System.Collections;

public class NewUnitNotifController : MonoBehaviour
{
    public UIPanel panel;
    public AzureTweener tweener;

    public UILabel label;
    public UISprite sprite;

    bool isWaiting;
    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        NewUnitNotifButton.Pressed -= HandlePressed;
    }

    void HandlePressed()
    {
        if (isWaiting)
        {
            isWaiting = false;
            NewUnitNotifButton.Pressed -= HandlePressed;
        }
    }

    public IEnumerator StartTrigger(int id)
    {
        yield return StartCoroutine(StartShowing(id));
        yield return StartCoroutine(WaitInput());
        yield return StartCoroutine(StartHiding(id));
    }

    IEnumerator StartShowing(int id)
    {
        // The unit's name serves both as the capitalised label text and as the sprite name.
        string unit = ZenvonixData.UnitDictionary[id].Name;
        label.text = HolyEmpireHelper.Capitalize(unit);
        sprite.spriteName = unit;
        float t = 0.0f;
        float dur = tweener.Duration;
        tweener.Reset();
        panel.gameObject.SetActive(true);
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        tweener.Tween();
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = t / dur;

            yield return null;
        }
    }

    IEnumerator StartHiding(int id)
    {
        float t = 0.0f;
        float dur = tweener.Duration;
        tweener.TweenBack();
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = 1f - (t / dur);

            yield return null;
        }
        // Saved after the fade and before deactivation, so a popup stopped mid-hide is not marked
        // as shown.
        Data.SaveUnlockedUnitShown(id);
        panel.gameObject.SetActive(false);
    }

    IEnumerator WaitInput()
    {
        isWaiting = true;
        NewUnitNotifButton.Pressed += HandlePressed;
        while (isWaiting)
        {
            yield return null;
        }
    }
}
