using UnityEngine;
using System;
using System.Collections;

public class DungeonGameOverButtonGlower : MonoBehaviour
{

    public AzureTweener tweener;
    public Color startColor, endColor;
    public UISprite sprite;

    private Boolean isGlowing;

    void Start()
    {
        if (!isGlowing)
            StartCoroutine(Glow());
    }

    void OnEnable()
    {
        if (!isGlowing)
            StartCoroutine(Glow());
    }

    void OnDisable()
    {
        // A disabled component's coroutines keep running, so the loop is stopped here.
        StopAllCoroutines();
        isGlowing = false;
    }

    /// <summary>
    /// Replays the tween and colour lerp back to back until disabled; dur is re-read each cycle so
    /// a changed tween duration takes effect.
    /// </summary>
    IEnumerator Glow()
    {
        isGlowing = true;
		var t = 0f;
		var dur = 1f;

        // OnDisable stops this loop and clears isGlowing, which lets OnEnable start a new one.
        while (isGlowing)
        {
            t = 0;
            dur = tweener.Duration;
            tweener.Reset();
			
            while (t < dur)
            {
                t += Time.deltaTime;
                if (t > dur)
                    t = dur;
				
                tweener.Interpolate(t);
                sprite.color = Color.Lerp(startColor, endColor, t / dur);
				
                yield return null;
            }
        }

        isGlowing = false;
    }
}
