/*
 * Plays a level-up dialog the first time RankInfoController.LeveledUp fires, unless Data says it
 * was already seen. StartTrigger chains three stages: showing the panel, stepping through the
 * dialogs strings one completed tap at a time, and hiding it. The seen flag is saved only after
 * all three finish. The fade and text-swap helpers start their own coroutines and return them so
 * each stage can be yielded on.
 */
using UnityEngine;
using System.Collections;

public class TutorialLevelUp : MonoBehaviour {
	public UIPanel panel;
	public string[] dialogs;
	public UILabel dialog;

	public AzureTweener[] tweeners;
	bool isRegistered;

	void Start() {
		if(Data.LoadLevelUpInfo()) {
			// When already seen, no handler is attached, so the dialog cannot trigger in this
			// scene.
			enabled = false;
		} else {
			RankInfoController.LeveledUp += HandleLeveledUp;
			isRegistered = true;
		}
	}

	void OnDestroy() {
		if(isRegistered) {
			RankInfoController.LeveledUp -= HandleLeveledUp;
		}
	}

	void HandleLeveledUp() {
		// Shown once a scene; a later scene shows it again only if it was never saved.
		RankInfoController.LeveledUp -= HandleLeveledUp;
		isRegistered = false;
		Trigger();
	}

	Coroutine Trigger() {
		return StartCoroutine(StartTrigger());
	}

	IEnumerator StartTrigger() {
		yield return Show();
		yield return ShowDialog();
		yield return Hide();

		Data.SaveLevelUpInfo();
	}

	Coroutine Show() {
		return StartCoroutine(StartShowing());
	}

	/// <summary>
	/// Sets the first dialog string and resets the tweeners before the panel activates, so dialogs
	/// needs at least one entry; the 0.3 s alpha ramp runs alongside the tweens without waiting for
	/// them.
	/// </summary>
	IEnumerator StartShowing() {
		dialog.text = dialogs[0];
		for(int a = 0; a < tweeners.Length; a++) {
			tweeners[a].Reset();
		}

		panel.gameObject.SetActive(true);

		for(int a = 0; a < tweeners.Length; a++) {
			tweeners[a].Tween();
		}
		AzureSoundManager2D.PlaySFX("SFX_ShowDialog");

		float t = 0;
		float dur = 0.3f;
		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = t / dur;
			yield return null;
		}
	}

	Coroutine Hide() {
		return StartCoroutine(StartHiding());
	}

	IEnumerator StartHiding() {
		for(int a = 0; a < tweeners.Length; a++) 
			tweeners[a].TweenBack();

		AzureSoundManager2D.PlaySFX("SFX_DialogueClose");

		float t = 0;
		float dur = 0.3f;

		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = 1 - t / dur;
			yield return null;
		}

		panel.gameObject.SetActive(false);
	}

	protected Coroutine ShowDialog() {
		return StartCoroutine(StartShowingDialog());
	}

	/// <summary>
	/// The label already holds dialogs[0], so the first swap returns at once; each later string
	/// fades out and back in over 0.1 s each before the tap wait.
	/// </summary>
	IEnumerator StartShowingDialog() {
		if(dialogs.Length <= 0) yield break;
		
		for(int a = 0; a < dialogs.Length; a++) {
			yield return SwapText(dialog, dialogs[a], 0.1f);
			bool isTapped = false;
			while(true) {
				if(Input.GetMouseButtonDown(0)) isTapped = true;
				else if(Input.GetMouseButtonUp(0) && isTapped) {
					break;
				}
				yield return null;
			}

			AzureSoundManager2D.PlaySFX("SFX_Assign");
		}
	}

	protected Coroutine SwapText(UILabel label, string newText, float duration) {
		return StartCoroutine(StartSwapText(label, newText, duration));
	}

	/// <summary>
	/// Identical text skips both fades, so no visible change and no delay.
	/// </summary>
	IEnumerator StartSwapText(UILabel label, string newText, float duration) {
		if(label.text == newText) yield break;

		yield return FadeWidget(label, true, duration);
		label.text = newText;

		yield return FadeWidget(label, false, duration);
	}

	protected Coroutine FadeWidget(UIWidget widget, bool fade, float duration) {
		return StartCoroutine(StartFadingWidget(widget, fade, duration));
	}

	/// <summary>
	/// Non-positive durations become 0.001 s, so the fade completes in one frame instead of being
	/// skipped.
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
}
