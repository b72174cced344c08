/*
 * Plays the PVP result overlay: a bar fades in, the result widget scales and fades in, the medal
 * count changes to the medals gained, and then everything fades out. The component enables itself
 * only in PVP, and the static Play and IsPlaying go through the last instance that ran Awake. Each
 * step is a coroutine waited on in turn, and the fade helpers clamp elapsed time to the duration
 * so the last frame lands exactly on the end alpha.
 */
using UnityEngine;
using System.Collections;

public class InGamePVPResultAnimation : MonoBehaviour {
	
	private static InGamePVPResultAnimation instance;
	
	public UIPanel panel;

	private bool isPlaying;
	public static bool IsPlaying { get { return instance.isPlaying; } }

	public AzureTweener barTweener;
	public UISprite bar;

	public AzureScaleTweener tweener;
	public UIWidget resultRoot;
	public UILabel medalLabel, medalGainLabel;

	void Awake()
	{
		instance = this;
		enabled = Communicator.IsPVP;
	}
	
	void Start () 
	{

	}
	
	public static void Play(bool win)
	{
		instance.panel.gameObject.SetActive(true);
		instance.StartCoroutine(instance.StartPlaying(win));
	}
	
	private IEnumerator StartPlaying(bool win)
	{
		instance.isPlaying = true;
		
		int gained = 0;
		
		// Medals gained depend on LoadRivalPower and the outcome: 1 gives 10 or 3, 0 gives 7 or 2,
		// and -1 gives 5 or 1, while any other value leaves 0.
		switch (Data.LoadRivalPower())
		{
		case 1:
			gained = win ? 10 : 3;
			break;
			
		case 0:
			gained = win ? 7 : 2;
			break;

		case -1:
			gained = win ? 5 : 1;
			break;
		}

		barTweener.Reset();
		tweener.Reset();
		resultRoot.alpha = 0;
		medalGainLabel.alpha = 0;
		medalGainLabel.text = "+" + gained;
		medalLabel.text = "0";

		yield return StartCoroutine(ShowBar());
		yield return StartCoroutine(ShowResult(true));
		yield return StartCoroutine(AnimateResult(gained));
		yield return new WaitForSeconds(1);
		// The result fade-out is not waited on, so it runs alongside the bar hiding.
		StartCoroutine(ShowResult(false));
		yield return StartCoroutine(HideBar());

		instance.isPlaying = false;
		instance.panel.gameObject.SetActive(false);
	}

	private IEnumerator AnimateResult(int gainedMedal)
	{
		yield return StartCoroutine(FadeLabel(medalGainLabel, true, 0.1f));
		yield return new WaitForSeconds(0.25f);
		AzureSoundManager2D.PlaySFX("SFX_VictoryScore3");
		yield return StartCoroutine(ChangeText(medalLabel, gainedMedal.ToString()));
		yield return new WaitForSeconds(0.25f);
		yield return StartCoroutine(FadeLabel(medalGainLabel, false, 0.1f));
	}

	private IEnumerator FadeLabel(UILabel label, bool show, float dur)
	{
		float t = 0;
		while (t < dur)
		{
			t += Time.deltaTime;
			
			if (t > dur) 
				t = dur;
			
			// With dur 0.1 and 0.04-second frames, alpha goes 0.4, then 0.8, then clamps to 1 on
			// the third frame.
			label.alpha = show ? t / dur : 1 - t / dur;
			
			yield return null;
		}
	}

	private IEnumerator ScaleLabel(UILabel label, bool bigger, float dur)
	{
		Vector3 target = new Vector3(1.2f, 1.2f, 1);
		Vector3 start = Vector3.one;

		float t = 0;
		while (t < dur)
		{
			t += Time.deltaTime;
			
			if (t > dur) 
				t = dur;
			
			label.transform.localScale = Vector3.Lerp(start, target, bigger ? t / dur : 1 - t / dur);
			
			yield return null;
		}
	}

	private IEnumerator ChangeText(UILabel label, string newText)
	{
		float dur = 0.1f;

		// Scale and fade run together: the label grows to 1.2 while fading out, takes the new
		// text, then shrinks back to 1 while fading in.
		StartCoroutine(ScaleLabel(label, true, dur));
		yield return StartCoroutine(FadeLabel(label, false, dur));
		label.text = newText;
		StartCoroutine(ScaleLabel(label, false, dur));
		yield return StartCoroutine(FadeLabel(label, true, dur));
	}

	private IEnumerator ShowResult(bool show)
	{
		if (show)
			tweener.Tween();
		else tweener.TweenBack();

		float t = 0;
		float dur = tweener.Duration;
		while (t < dur)
		{
			t += Time.deltaTime;
			
			if (t > dur) 
				t = dur;
			
			resultRoot.alpha = show ? t / dur : 1 - t / dur;
			
			yield return null;
		}
	}

	private IEnumerator ShowBar()
	{
		barTweener.Tween();

		float t = 0;
		float dur = barTweener.Duration;
		while (t < dur)
		{
			t += Time.deltaTime;
			
			if (t > dur) 
				t = dur;
			
			// The bar tops out at 0.78 alpha rather than full opacity.
			bar.alpha = t / dur * 0.78f;

			yield return null;
		}
	}

	private IEnumerator HideBar()
	{
		barTweener.TweenBack();
		
		float t = 0;
		float dur = barTweener.Duration;
		while (t < dur)
		{
			t += Time.deltaTime;
			
			if (t > dur) 
				t = dur;
			
			bar.alpha = (1 - t / dur) * 0.78f;
			
			yield return null;
		}
	}
}
