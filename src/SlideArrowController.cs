/*
 * Shows the left and right slide arrows according to the input state and bounces their tweens back
 * and forth. Start hides both arrows, subscribes to retreat, then waits 0.1 s and for the middle
 * battle text to finish. Outside quests, it then subscribes to state changes and starts MoveArrow.
 * OnDestroy undoes these subscriptions, using the isQuesting value read in Start so it removes
 * only what was added.
 */
using UnityEngine;
using System.Collections;

public class SlideArrowController : MonoBehaviour
{
	public UISprite arrowLeft;
	public UISprite arrowRight;
	public AzureTweener[] tweeners;

    private float t = 0;
    private float dur = 0.5f;
    private bool isForward = true;

    IEnumerator Start()
    {
        // The first tweener's duration sets the ping-pong period, so tweeners must hold at least
        // one entry.
        dur = tweeners[0].Duration;
        isQuesting = Communicator.IsQuesting;

        arrowLeft.transform.parent.gameObject.SetActive(false);
        arrowRight.transform.parent.gameObject.SetActive(false);

        ConfirmRetreatController.Retreated += HandleRetreated;

        input = FindObjectOfType<InGameInputController>();

        yield return new WaitForSeconds(0.1f);

        while (BattleMiddleTextAnimation.IsPlaying)
        {
            yield return null;
        }

        if (!isQuesting)
        {
            input.StateChanged += HandleStateChanged;
            StartCoroutine(MoveArrow());
        }

    }

    void OnDestroy()
    {
        ConfirmRetreatController.Retreated -= HandleRetreated;
        StopAllCoroutines();
        arrowLeft.transform.parent.gameObject.SetActive(false);
        arrowRight.transform.parent.gameObject.SetActive(false);
        // The state-change handler was added only when not questing, so it is removed under the
        // same condition.
        if (!isQuesting)
            input.StateChanged -= HandleStateChanged;
    }

    void HandleRetreated()
    {
        arrowLeft.transform.parent.gameObject.SetActive(false);
        arrowRight.transform.parent.gameObject.SetActive(false);
    }

    InGameInputController input;

    bool isQuesting;

    void HandleStateChanged(InGameInputController.STATE state)
    {

        // In PVP, state changes leave the arrows as they are.
        if (Communicator.IsPVP) return;

        switch (state)
        {
            case InGameInputController.STATE.VIEW:
                {
                    arrowLeft.transform.parent.gameObject.SetActive(false);
                    arrowRight.transform.parent.gameObject.SetActive(true);
                }
                break;
            case InGameInputController.STATE.NONE:
                {
                    arrowLeft.transform.parent.gameObject.SetActive(true);
                    arrowRight.transform.parent.gameObject.SetActive(true);
                }
                break;
            case InGameInputController.STATE.ORGANIZE:
            case InGameInputController.STATE.BATTLE:
                {
                    arrowLeft.transform.parent.gameObject.SetActive(false);
                    arrowRight.transform.parent.gameObject.SetActive(false);
                }
                break;
            case InGameInputController.STATE.VIEW_ENEMY:
                {
                    arrowLeft.transform.parent.gameObject.SetActive(true);
                    arrowRight.transform.parent.gameObject.SetActive(false);
                }
                break;
        }
    }
 
    /// <summary>
    /// t rises from 0 to dur and falls back, clamped at each end. With dur 0.5, t at 0.4 and a 0.2
    /// s frame, t becomes 0.5 and the direction flips. Only active tweeners are moved, and all are
    /// moved to the same t.
    /// </summary>
    IEnumerator MoveArrow()
    {
        while (true)
        {
            if (isForward)
            {
                t += Time.deltaTime;
                if (t > dur)
                {
                    t = dur;
                    isForward = false;
                }
            }
            else
            {
                t -= Time.deltaTime;
                if (t < 0)
                {
                    t = 0f;
                    isForward = true;
                }
            }
          
            for (int i = 0; i < tweeners.Length; i++)
            {
                if (tweeners[i].gameObject.activeSelf)
                    tweeners[i].Interpolate(t);
            }
          
            yield return null;
        }
    }
}
