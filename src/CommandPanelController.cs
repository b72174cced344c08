/*
 * Runs the command panel. It slides in and out on WorldController's ShowIssued requests, handles
 * guild and tactics presses raised through CommandButton, and unfolds the tactics sub-buttons one
 * after another. Each tactics button is shown only once the tutorial is finished or the matching
 * stage has been won. Show and Hide stop every running coroutine, including a tactics animation,
 * so both reset the tactics state before tweening. Button colliders are turned on once the show
 * tween finishes and off as soon as hiding starts.
 */
using UnityEngine;
using System.Collections;

public class CommandPanelController : MonoBehaviour
{
    public UIPanel panel;
    public AzureTweener tweener;

    /// <summary>
    /// Every UIButton and collider under this object, inactive ones included, is cached in Start
    /// for EnableButtons.
    /// </summary>
    private UIButton[] buttons;
    private Collider[] colliders;

    public UIWidget[] tacticsButtons;
    private Collider[] tacticsColliders;
    public AnimationCurve tacticsCurve;
    private bool isTacticsShown;
    private bool isAnimatingTactics;

    void OnDestroy()
    {
        WorldController.Instance.ShowIssued -= HandleShowIssued;
        CommandButton.Pressed -= HandlePressed;
    }

    // Use this for initialization
    void Start ()
    {
        buttons = GetComponentsInChildren <UIButton> (true);
        colliders = GetComponentsInChildren<Collider> (true);

        // An entry stays null for a tactics button without a collider, and later loops check for
        // that.
        tacticsColliders = new Collider[tacticsButtons.Length];

        for (int i = 0; i < tacticsButtons.Length; i++)
        {
            tacticsColliders [i] = tacticsButtons [i].GetComponent<Collider> ();
        }

        bool isTutorialFinished = Data.IsFinishedTutorial ();
        // Needs at least four tactics buttons. The first unlocks with the tutorial and the others
        // with a win in stages one to three.
        tacticsButtons[0].gameObject.SetActive (isTutorialFinished);

        bool wonStage1 = Data.GetVictoryCount (ZenvonixConstants.STAGES.STAGE1) > 0;
        tacticsButtons[1].gameObject.SetActive (wonStage1);

        bool wonStage2 = Data.GetVictoryCount (ZenvonixConstants.STAGES.STAGE2) > 0;
        tacticsButtons[2].gameObject.SetActive (wonStage2);

        bool wonStage3 = Data.GetVictoryCount (ZenvonixConstants.STAGES.STAGE3) > 0;
        tacticsButtons[3].gameObject.SetActive (wonStage3);

        WorldController.Instance.ShowIssued += HandleShowIssued;
        CommandButton.Pressed += HandlePressed;
    }

    void HandlePressed (CommandButton.ACTION act)
    {
        switch (act)
        {
            case CommandButton.ACTION.TACTICS:
                // Toggles the tactics buttons; a press while they are animating is ignored.
                ShowTactics (!isTacticsShown, true, false, true);
                break;
            case CommandButton.ACTION.GUILD:
                // The guild controller is looked up again on every press.
                StartCoroutine (FindObjectOfType<GuildQuestController> ().Show ());
                break;
        }
    }

    void HandleShowIssued (bool show)
    {
        if (show)
            Show ();
        else
            Hide ();
    }

    #region Wrong Places

    void Show()
    {
        // Cancels any show, hide or tactics coroutine still running on this panel before starting
        // the new one.
        StopAllCoroutines ();
        StartCoroutine (ShowAndEnable ());
    }

    void Hide()
    {
        StopAllCoroutines ();
        StartCoroutine (HideAndDisable ());
    }

    #endregion

    public Coroutine ShowTactics(bool show, bool update, bool force, bool sound)
    {
        // force clears the busy flag so a new animation starts even while one runs; otherwise a
        // call while busy returns null.
        if (force)
            isAnimatingTactics = false;

        if (!isAnimatingTactics)
            return StartCoroutine (ExtendTactics (show, update, sound));

        return null;
    }

    void ResetTactics()
    {
        for (int i = 0; i < tacticsButtons.Length; i++)
        {
            UIButtonScale button = tacticsButtons [i].GetComponent<UIButtonScale> ();

            if (button != null)
                button.enabled = false;

            // Scale zero hides each tactics button until ExtendTactics grows it again.
            tacticsButtons [i].transform.localScale = Vector3.zero;
        }

        isTacticsShown = false;
    }

    IEnumerator ShowButton(UIWidget button, bool show)
    {
        float t = 0;
        float dur = .2f;

        UIButtonScale scaler = button.GetComponent<UIButtonScale> ();

        // UIButtonScale is turned off while this coroutine drives the scale, and back on only
        // after a show.
        if (scaler != null)
            scaler.enabled = false;

        while (t < dur)
        {
            t += Time.deltaTime;

            if (t > dur)
                t = dur;

            float progress = t / dur;

            // Hiding runs the same curve backwards, with progress going from 1 to 0, while alpha
            // follows progress directly.
            if (!show)
                progress = 1 - progress;

            float scale = tacticsCurve.Evaluate (progress);

            button.alpha = progress;
            button.transform.localScale = new Vector3 (scale, scale, scale);
            yield return null;
        }

        if (show && scaler != null)
            scaler.enabled = true;
    }

    IEnumerator ExtendTactics(bool show, bool updatePrev, bool sound)
    {
        isAnimatingTactics = true;

        // Asking for the state already shown finishes at once without animating.
        if (isTacticsShown == show)
        {
            isAnimatingTactics = false;
            yield break;
        }

        Coroutine routine = null;

        // Colliders stay off during the animation so half-grown buttons can't be clicked, and they
        // come back only after a show.
        for (int i = 0; i < tacticsColliders.Length; i++)
        {
            if (tacticsColliders [i] != null)
                tacticsColliders [i].enabled = false;
        }

        if (show)
        {
            for (int i = 0; i < tacticsButtons.Length; i++)
            {
                if (!tacticsButtons [i].gameObject.activeSelf)
                    continue;

                if (sound)
                    AzureSoundManager2D.PlaySFX ("SFX_GuildOpenClose");

                routine = StartCoroutine (ShowButton (tacticsButtons [i], true));
                // Each active button starts 0.05 seconds after the previous one; inactive buttons
                // are skipped, and hiding goes in reverse order.
                yield return new WaitForSeconds (.05f);
            }
        }
        else
        {
            for (int i = tacticsButtons.Length - 1; i >= 0; i--)
            {
                if (!tacticsButtons [i].gameObject.activeSelf)
                    continue;

                if (sound)
                    AzureSoundManager2D.PlaySFX ("SFX_GuildClose");

                routine = StartCoroutine (ShowButton (tacticsButtons [i], false));
                yield return new WaitForSeconds (.05f);
            }
        }

        // Waits for the last button started. With no active buttons, routine is null and this
        // waits one frame.
        yield return routine;

        if (show)
        {
            for (int i = 0; i < tacticsColliders.Length; i++)
            {
                if (tacticsColliders [i] != null)
                    tacticsColliders [i].enabled = true;
            }
        }

        isTacticsShown = show;
        isAnimatingTactics = false;
    }

    IEnumerator ShowAndEnable()
    {
        // widgetsAreStatic stays off while the panel moves and is set back on only after it is
        // hidden.
        panel.widgetsAreStatic = false;

        ResetTactics ();
        isTacticsShown = false;
        isAnimatingTactics = false;

        tweener.gameObject.SetActive (true);
        // The tweener's object is activated one frame before Tween starts.
        yield return null;

        tweener.Tween ();

        while (tweener.IsTweening)
            yield return null;

        EnableButtons (true);
    }

    IEnumerator HideAndDisable()
    {
        EnableButtons (false);
        ResetTactics ();
        isTacticsShown = false;
        isAnimatingTactics = false;

        // The tweener object is activated if needed so TweenBack can run before it is switched off
        // at the end.
        if (!tweener.gameObject.activeSelf)
            tweener.gameObject.SetActive (true);

        tweener.TweenBack ();

        while (tweener.IsTweening)
            yield return null;

        yield return null;

        tweener.gameObject.SetActive (false);

        panel.widgetsAreStatic = true;
    }

    // Assume always disabled by default
    void EnableButtons(bool enable)
    {
        // Enable on show
        if (enable)
        {
            // Enable collider first
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders [i].enabled = enable;
            }

            // Then the buttons
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons [i].enabled = enable;
            }
        }
        else // Disable on hiding
        {
            // Disable the button first
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons [i].enabled = enable;
            }

            // Then the collider
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders [i].enabled = enable;
            }
        }
    }
}
