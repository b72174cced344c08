/*
 * Base for popup notification modules: a subclass implements Trigger and builds it from the
 * protected helpers. Each helper starts a coroutine on this component and returns its Coroutine,
 * so callers can yield on it to wait. The helpers wait for a completed tap or a PopupButton press,
 * fade the panel field or a widget, play tweener arrays forward or back, and swap one label's text
 * and layout for another's. All of them run on this MonoBehaviour, so deactivating its GameObject
 * or destroying it stops them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class PopupNotifModule : MonoBehaviour {
	public UIPanel panel;

	public abstract Coroutine Trigger();

	protected Coroutine WaitTap() {
		return StartCoroutine(StartWaitTap());
	}

	/// <summary>
	/// A tap counts only when the button goes down and later comes up during this wait; a release
	/// with no earlier press here is ignored.
	/// </summary>
	IEnumerator StartWaitTap() {
		bool isTapping = false;
		while(true) {
			if(Input.GetMouseButtonDown(0)) isTapping = true;
			else if(isTapping && Input.GetMouseButtonUp(0)) yield break;
			yield return null;
		}
	}

	protected Coroutine WaitOKButton(PopupButton button) {
		return StartCoroutine(StartWaitOKButton(button));	
	}

	/// <summary>
	/// The handler sets a captured flag, and it is removed once the press has been seen, so later
	/// presses no longer reach it.
	/// </summary>
	IEnumerator StartWaitOKButton(PopupButton button) {
		bool pressed = false;
		System.Action act = () => { pressed = true; };

		button.Pressed += act;
		while(!pressed) yield return null;
		button.Pressed -= act;
	}

	protected Coroutine FadePanel(bool fade, float duration) {
		return StartCoroutine(StartFadingPanel(fade, duration));
	}

	/// <summary>
	/// fade true ramps alpha from 1 to 0, false from 0 to 1; duration has no guard, so at zero or
	/// below the loop is skipped and alpha stays unchanged.
	/// </summary>
	IEnumerator StartFadingPanel(bool fade, float duration) {
		float t = 0;
		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;
			panel.alpha = fade ? (1 - (t / duration)) : (t / duration);
			yield return null;
		}
	}

	protected Coroutine BeginTweener(AzureTweener[] tweeners) {
		return StartCoroutine(StartBeginTweener(tweeners));
	}

	/// <summary>
	/// All tweeners start in the same frame, but only the last one is waited on, so this ends when
	/// it finishes even if earlier ones run longer; an empty array ends at once.
	/// </summary>
	IEnumerator StartBeginTweener(AzureTweener[] tweeners) {
		for(int a = 0; a < tweeners.Length; a++) {
			tweeners[a].Reset();
			tweeners[a].Tween();
			if(a == tweeners.Length - 1) {
				while(tweeners[a].IsTweening) yield return null;
			}
		}
	}

	protected Coroutine EndTweener(AzureTweener[] tweeners) {
		return StartCoroutine(StartEndTweener(tweeners));
	}

	IEnumerator StartEndTweener(AzureTweener[] tweeners) {
		for(int a = 0; a < tweeners.Length; a++) {
			tweeners[a].TweenBack();
			if(a == tweeners.Length - 1) {
				while(tweeners[a].IsTweening) yield return null;
			}
		}
	}

	protected Coroutine FadeWidget(UIWidget widget, bool fade, float duration) {
		return StartCoroutine(StartFadingWidget(widget, fade, duration));
	}

	/// <summary>
	/// Non-positive durations become 0.001 s, so the division stays defined and the fade completes
	/// in a single frame.
	/// </summary>
	IEnumerator StartFadingWidget(UIWidget widget, bool fade, float duration) {
		float t = 0;
		if(duration <= 0) duration = 0.001f;

		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;
			widget.alpha = fade ? (1 - (t / duration)) : (t / duration);
			yield return null;
		}
	}

	protected Coroutine SwapText(UILabel label, UILabel newLabel, float duration) {
		return StartCoroutine(StartSwapText(label, newLabel, duration));
	}

	/// <summary>
	/// Fades label out, copies the new label's text, position and size onto it, then fades it back
	/// in; passing the same label does nothing.
	/// </summary>
	IEnumerator StartSwapText(UILabel label, UILabel newLabel, float duration) {
		if(label == newLabel) yield break;

		yield return FadeWidget(label, true, duration);
		label.text = newLabel.text;
		label.transform.position = newLabel.transform.position;

		label.width = newLabel.width;
		label.height = newLabel.height;

		yield return FadeWidget(label, false, duration);
	}
}
