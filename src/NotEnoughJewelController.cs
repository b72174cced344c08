/*
 * Runs a popup panel that fades and tweens in through Show and out through Hide. Both are static
 * calls on a scene instance found on first use. Button presses arrive through
 * NotEnoughJewelButton.ButtonPressed: CLOSE just hides, and GO_TO_STORE hides and then raises
 * JewelStoreRequest. isAnimating stays set for a whole show or hide, so calls and presses made
 * during one are dropped.
 */
using UnityEngine;
using System.Collections;

public class NotEnoughJewelController : MonoBehaviour {
    public UIPanel panel;
    public AzureTweener tweener;

    bool isAnimating;
    // Use this for initialization
    void Start()
    {
        NotEnoughJewelButton.ButtonPressed += HandleButtonPressed;
    }

    void OnDestroy()
    {
        NotEnoughJewelButton.ButtonPressed -= HandleButtonPressed;
    }

    void HandleButtonPressed(NotEnoughJewelButton.ACTION action)
    {
        if (isAnimating)
        {
            return;
        }
        switch (action)
        {
            case NotEnoughJewelButton.ACTION.CLOSE:
                Hide(false);
                break;
            case NotEnoughJewelButton.ACTION.GO_TO_STORE:
                Hide(true);
                break;
            default:
                break;
        }
    }

    public static event System.Action JewelStoreRequest;

    private static NotEnoughJewelController instance;
    /// <summary>
    /// Finds the controller in the scene on first use and caches it. Unity's null check also treats
    /// a destroyed instance as null, so the controller is looked up again after that. With no
    /// controller in the scene, Show and Hide throw NullReferenceException.
    /// </summary>
    public static NotEnoughJewelController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<NotEnoughJewelController>();
            }

            return instance;
        }
    }

    public static void Show()
    {
        if (!Instance.isAnimating)
        {
            Instance.StartCoroutine(instance.StartShowing());
        }
    }

    IEnumerator StartShowing()
    {
        isAnimating = true;
        panel.gameObject.SetActive(true);
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        float t = 0.0f;
        float dur = 0.3f;
        tweener.Reset();
        tweener.Tween();
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = t / dur;
            yield return null;
        }

        // The open waits for the tween as well as the 0.3 s fade, so isAnimating clears only when
        // both are done.
        while (tweener.IsTweening)
            yield return null;

        isAnimating = false;
    }

    public static void Hide(bool request)
    {
        if (!Instance.isAnimating)
        {
            Instance.StartCoroutine(instance.StartHiding(request));
        }
    }

    IEnumerator StartHiding(bool request)
    {
        isAnimating = true;
        float t = 0.0f;
        float dur = 0.3f;
        tweener.TweenBack();
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;

            panel.alpha = 1f - t / dur;
            yield return null;
        }

        while (tweener.IsTweening)
            yield return null;

        panel.gameObject.SetActive(false);
        isAnimating = false;

        // The store request goes out only after the panel is deactivated and isAnimating is
        // cleared, so a handler can call Show again at once.
        if (request)
        {
            if (JewelStoreRequest != null)
            {
                JewelStoreRequest();
            }
        }
    }
}
