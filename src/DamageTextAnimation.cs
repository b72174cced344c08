/*
 * Floats a damage text in, holds it, floats it out again and switches its object off. Show ignores
 * calls while a run is in progress, so one instance shows one message at a time. The coroutine
 * aims the position and scale tweeners from startTransform to endTransform on curve1 and fades the
 * text in over the position tween's duration. After half a second it moves the start points to
 * endTransform2 and tweens back while fading out over the same duration.
 */
using UnityEngine;
using System.Collections;

public class DamageTextAnimation : MonoBehaviour
{
    public AzurePositionTweener posTweener;
    public AzureScaleTweener scaleTweener;
    public tk2dTextMesh text;
    public Transform startTransform, endTransform, endTransform2;

    public AnimationCurve curve1, curve2;

    private bool isPlaying;

    public bool IsPlaying
    {
        get { return isPlaying; }
    }

    void Start()
    {
    }

    public void Show(string message)
    {
        if (!isPlaying)
        {
            gameObject.SetActive(true);
            StartCoroutine(StartShowing(message));
        }
    }

    private IEnumerator StartShowing(string message)
    {
        isPlaying = true;
        this.text.text = message;

        Color startColor = new Color(1,1,1,0);
		
		posTweener.startPosition = startTransform;
		posTweener.targetPosition = endTransform;
		posTweener.curve = curve1;
		
		scaleTweener.startScale = startTransform;
		scaleTweener.targetScale = endTransform;
		scaleTweener.curve = curve1;

        posTweener.Tween();
        scaleTweener.Tween();

        var t = 0f;
        // Both fades use the position tween's duration; e.g. with 0.4 s, alpha is 0.5 at 0.2 s in.
        var duration = posTweener.Duration;

        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration) t = duration;
            startColor.a = t / duration;
            this.text.color = startColor;
            yield return null;
        }

        while (posTweener.IsTweening)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

		// Before the tween back the start points move to endTransform2, and the position curve
		// switches to curve2 while scale stays on curve1.
		posTweener.startPosition = endTransform2;
		posTweener.curve = curve2;
		
		scaleTweener.startScale = endTransform2;
		scaleTweener.curve = curve1;
		
        posTweener.TweenBack();
		scaleTweener.TweenBack();

        t = 0f;

        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration) t = duration;
            startColor.a = 1 - (t / duration);
            this.text.color = startColor;
            yield return null;
        }

        // The tweens must end before the object is switched off: deactivating stops them with
        // IsTweening still set, and the next text on this slot would then wait forever.
        while (posTweener.IsTweening || scaleTweener.IsTweening)
        {
            yield return null;
        }

        gameObject.SetActive(false);

        isPlaying = false;
    }
}
