/*
 * Tilts this object around its z axis by a value t. Drag input nudges t through AdjustT, and
 * Adjust clamps it to x limits picked from the aspect ratio in Start. After a drag, Bounce eases t
 * back inside the y limits. AdjustT stops that ease first, so the two never write t at the same
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuRotator : MonoBehaviour {

    public Vector2 MinRotationWide = new Vector2(-12.0f, -10.0f);
    public Vector2 MaxRotationWide = new Vector2(12.0f, 10.0f);

    public Vector2 MinRotationIphone = new Vector2(-12.0f, -10.0f);
    public Vector2 MaxRotationIphone = new Vector2(12.0f, 10.0f);

    public Vector2 MinRotationIpad = new Vector2(-12.0f, -10.0f);
    public Vector2 MaxRotationIpad = new Vector2(12.0f, 10.0f);

    private Vector3 MaxRotation;
    private Vector3 MinRotation;

    public float t;

    public float multiplier = 1.0f;

    // Use this for initialization
    void Start () {
        Application.targetFrameRate = 60;
        float ratio = 1f * Screen.width / Screen.height;
        // Wide limits apply from a ratio of 1.775 (16:9 is about 1.778), phone limits from 1.475
        // and tablet limits from 1.3. Below 1.3 no limits are set, so both stay at the zero vector
        // and t is pinned to 0.
        if (ratio >= 1.775f)
        {
            MaxRotation = MaxRotationWide;
            MinRotation = MinRotationWide;
        }
        else if (ratio >= 1.475f)
        {
            MaxRotation = MaxRotationIphone;
            MinRotation = MinRotationIphone;
        }
        else if (ratio >= 1.3f)
        {
            MaxRotation = MaxRotationIpad;
            MinRotation = MinRotationIpad;
        }
    }

    public float T
    {
        set
        {
            t = value;
            Adjust();
        }
    }

    public void AdjustT(Vector3 delta)
    {
        StopAllCoroutines();
        // One full screen width of horizontal drag moves t by 40. For example, 96 px on a 1920 px
        // wide screen adds 2.
        t += delta.x / Screen.width * 40.0f;

        Adjust();
    }

    public void Bounce()
    {
        // With the default limits, Adjust lets t reach ±12, but it comes to rest at ±10. For t =
        // 12, BounceBack eases it to 10 over 0.2 s.
        if (t >= MaxRotation.y || t <= MinRotation.y)
            StartCoroutine(BounceBack());
    }

    void Adjust()
    {
        if (t > MaxRotation.x)
            t = MaxRotation.x;
        else if (t < MinRotation.x)
            t = MinRotation.x;

        // Resetting to identity first makes Rotate set an absolute angle instead of adding to the
        // previous one.
        transform.rotation = Quaternion.identity;
        Vector3 angles = new Vector3(0f, 0f, t * multiplier);
        transform.Rotate(angles);
    }

    IEnumerator BounceBack()
    {
        float targetT = 0f;
        float currT = t;

        if (t <= MinRotation.y)
            targetT = MinRotation.y;
        else if (t >= MaxRotation.y)
            targetT = MaxRotation.y;

        float duration = 0.2f;
        float time = 0.0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            if (time > duration)
                time = duration;

            t = currT + (targetT - currT) * time / duration;
            Adjust();

            yield return null;
        }
    }

    /// <summary>
    /// Sweeps the z angle from MinRotation.y to MaxRotation.y over 12 s without using t or Adjust,
    /// so t stays at MinRotation.y for the whole sweep.
    /// </summary>
    IEnumerator Auto()
    {
        t = MinRotation.y;

        float time = 0f;
        float target = 12f;

        while (time < target)
        {
            time += Time.deltaTime;
            if (time > target)
                time = target;

            Vector2 rotation = Vector2.Lerp(MinRotation, MaxRotation, time / target);

            transform.rotation = Quaternion.identity;
            Vector3 angles = new Vector3(0f, 0f, rotation.y * multiplier);
            transform.Rotate(angles);

            yield return null;
        }
    }
}
