/*
 * Shows a yes/no confirmation window for ending the turn or attacking a fortress. Showing fades
 * the background in and then tweens the window; hiding reverses this and deactivates the panel. An
 * isAnimating flag makes Show and Hide ignore calls made during either animation. Confirm hides
 * the window first and acts on the stored state only afterwards. The attack prompt opens by itself
 * when an attacker is assigned and the world reports that an instant win is possible.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("World/ConfirmWindowController")]
public class ConfirmWindowController : WorldManager
{
    public GameObject ConfirmPanel;
    public UILabel text;
    public UILabel subText;
    public UISprite background;
    public AzureTweener windowTweener;
    public UIButton[] buttons;

    private float targetAlpha;

    public enum STATE
    {
        END_TURN,
        ATTACK
    }

    private STATE state;
    private bool isAnimating;

    protected override void Start ()
    {
        AssignUnitButton.ButtonPressed += AssignButtonHandler;
        // The background alpha set in the scene is kept as the fade target, so it must be read
        // before the first show sets it to zero.
        targetAlpha = background.alpha;
    }

    void OnDestroy()
    {
        AssignUnitButton.ButtonPressed -= AssignButtonHandler;
    }

    void AssignButtonHandler (AssignUnitButton.ACTION action)
    {
        if (action == AssignUnitButton.ACTION.ASSIGN_ATTACKER)
        {
            if (world.CanInstantWin ())
                Show (STATE.ATTACK);
        }
    }

    void EnableButtons(bool enable)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Every entry in buttons needs a collider. Only the colliders are toggled, which
            // blocks clicks while the window moves.
            buttons [i].GetComponent<Collider> ().enabled = enable;
        }
    }

    public void Show (STATE state)
    {
        if (!isAnimating)
            StartCoroutine (StartShowing (state));
    }

    IEnumerator StartShowing(STATE state)
    {
        isAnimating = true;
        // The state is stored so StartConfirming knows which action to take after hiding.
        this.state = state;

        switch (state)
        {
            case STATE.END_TURN:
                text.text = "Are you sure want to end your turn?";
                subText.gameObject.SetActive (true);
                break;

            case STATE.ATTACK:
                text.text = "Are you sure want to attack this fortress?";
                subText.gameObject.SetActive (false);
                break;
        }

        ConfirmPanel.SetActive (true);
        AzureSoundManager2D.PlaySFX ("REV3 pop up");

        background.alpha = 0;

        windowTweener.Reset ();
        EnableButtons (false);

        float t = 0;
        float duration = .15f;

        while (t < duration)
        {
            t += Time.deltaTime;

            if (t > duration)
                t = duration;

            // A linear fade over 0.15 seconds; halfway through, the alpha is half of targetAlpha.
            background.alpha = targetAlpha * (t / duration);
            yield return null;
        }

        windowTweener.Tween ();

        while (windowTweener.IsTweening)
            yield return null;

        EnableButtons (true);
        yield return null;

        isAnimating = false;
    }

    public void Hide()
    {
        if (!isAnimating)
            StartCoroutine (StartHiding ());
    }

    IEnumerator StartHiding()
    {
        isAnimating = true;
        EnableButtons (false);

        AzureSoundManager2D.PlaySFX ("SFX_PopupClose");
        windowTweener.TweenBack ();

        while (windowTweener.IsTweening)
            yield return null;

        float t = 0;
        // The background fades out over the same length of time as the window tween.
        float duration = windowTweener.Duration;

        while (t < duration)
        {
            t += Time.deltaTime;

            if (t > duration)
                t = duration;

            background.alpha = targetAlpha * (1 - (t / duration));
            yield return null;
        }

        yield return null;
        ConfirmPanel.SetActive (false);

        isAnimating = false;
    }

    public void Confirm()
    {
        StartCoroutine (StartConfirming ());
    }

    IEnumerator StartConfirming()
    {
        Hide ();

        // If a show animation is still running, Hide does nothing and this waits for that
        // animation to finish. Confirming an attack takes no action here beyond hiding.
        while (isAnimating)
            yield return null;

        switch (state)
        {
            case STATE.END_TURN:
                WorldManager.world.NextTurn ();
                break;

            case STATE.ATTACK:
                break;
        }
    }

    public void Cancel()
    {
        Hide ();
    }
}
