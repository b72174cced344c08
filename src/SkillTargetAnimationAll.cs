/*
 * Marks every living character on a set of battle positions with a circle that pulses. Start puts
 * the root at the center point and puts each circle at its position, hiding circles for empty,
 * dead or absent slots. Show reruns Start so placement follows the current battle. StartShowing
 * then loops until Hide stops it.
 */
using UnityEngine;

public class SkillTargetAnimationAll : SkillTargetAnimation
{
    public GameObject root;
    public Transform offsetY;
    public tk2dSprite[] circles;
    private bool isShowing;
    public Transform centerPos;

    /// <summary>
    /// This array runs parallel to circles: circles[i] marks affectedPos[i].
    /// </summary>
    public BattlePosition[] affectedPos;

    protected override void Start()
	{
        root.transform.position = centerPos.position;
        for (int i = 0; i < circles.Length; ++i)
        {
            if (affectedPos[i].Character == null)
            {
                circles[i].GetComponent<Renderer>().enabled = false;
            }
            //small fix for character ally always returning true
            else if (affectedPos[i].Character.IsDead || !affectedPos[i].Character.IsExist)
            {
                circles[i].GetComponent<Renderer>().enabled = false;
            }
            else
            {
                circles[i].GetComponent<Renderer>().enabled = true;
                Vector3 pos = affectedPos[i].transform.position;
                pos.y += offsetY.position.y;
                pos.z = 110;
                circles[i].transform.position = pos;
            }
        }
	}

    public override void Show()
    {
        // Placement refreshes on every Show, even while a pulse is already running, so a repeated
        // Show moves the circles without restarting the pulse.
        this.Start();
        if (!isShowing)
        {
            StartCoroutine(StartShowing());
        }
    }

    private System.Collections.IEnumerator StartShowing()
    {
        isShowing = true;
        root.SetActive(true);

        Color currColor = new Color(1, 1, 1, .3f);
        for (int i = 0; i < circles.Length; ++i)
        {
            circles[i].color = currColor;
        }

        while (isShowing)
        {
            float t = 0;
            float dur = .5f;
            while (t < dur)
            {
                t += Time.deltaTime;
                if (t > dur) t = dur;
                // Alpha rises from 0.3 to 0.7; for example, at t = 0.125 it is 0.3 + 0.4 × 0.25 =
                // 0.4.
                currColor.a = .3f + .4f * t / dur;
                for (int i = 0; i < circles.Length; ++i)
                {
                    circles[i].color = currColor;
                }
                yield return null;
            }

            yield return new WaitForSeconds(.5f);

            t = 0;
            dur = .5f;
            while (t < dur)
            {
                t += Time.deltaTime;
                if (t > dur) t = dur;
                currColor.a = .3f + .4f * (1f - t / dur);
                for (int i = 0; i < circles.Length; ++i)
                {
                    circles[i].color = currColor;
                }
                yield return null;
            }

            yield return new WaitForSeconds(.5f);
        }
        isShowing = false;
    }

    public override void Hide()
    {
        isShowing = false;
        // The coroutine is stopped mid-loop and never reaches its last line, so the flag is
        // cleared here to let the next Show start a new pulse.
        this.StopAllCoroutines();
        root.SetActive(false);
    }

}
