/*
 * Base for tutorial steps. Awake takes the step ID from TutorialController.tutorialIDs when the
 * type is listed, Start subscribes to ModuleChanged, and a broadcast of the matching ID runs the
 * overridable StartTrigger. A subclass calls ThrowFinishedEvent to report its ID through the
 * static ModuleFinished event, which the controller turns into the next step. Protected helpers
 * start coroutines on this component and return them for yielding: tap waits, tweens, and panel
 * and widget fades. The collider toggles search the whole scene on each call.
 */
using UnityEngine;
using System.Collections;

public abstract class TutorialModule : MonoBehaviour {
	public int moduleID;
	public UIPanel panel;

	public static event System.Action<int> ModuleFinished;

	/// <summary>
	/// Awake runs before this object's Start, so the ID is set before the subscription can receive
	/// a broadcast.
	/// </summary>
	protected void Awake() {
		var type = GetType();
		if(TutorialController.tutorialIDs.ContainsKey(type)) {
			moduleID = TutorialController
				.tutorialIDs[GetType()];
		}
	}

	protected virtual void Start() {
		TutorialController.ModuleChanged += HandleModuleChanged;
	}

	protected virtual void OnDestroy() {
		TutorialController.ModuleChanged -= HandleModuleChanged;
	}

	/// <summary>
	/// Matching uses moduleID; a subclass can override this to do something other than Trigger, as
	/// TutorialModule1 shows instead.
	/// </summary>
	protected virtual void HandleModuleChanged(int module) {
		if(module == moduleID) Trigger();
	}

	protected void ThrowFinishedEvent() {
		if(ModuleFinished != null) ModuleFinished(moduleID);
	}

	public Coroutine Show() {
		return StartCoroutine(StartShowing());
	}

	public Coroutine Hide() {
		return StartCoroutine(StartHiding());
	}

	public Coroutine Trigger() {
		return StartCoroutine(StartTrigger());
	}

	protected virtual IEnumerator StartTrigger() {
		yield return null;
	}

	protected virtual IEnumerator StartShowing() {
		panel.gameObject.SetActive(true);
		yield break;
	}

	protected virtual IEnumerator StartHiding() {
		panel.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// FindObjectsOfType returns only colliders on active objects; the given collider is enabled
	/// afterwards even if it was off before.
	/// </summary>
	public void DisableCollidersExcept(Collider col) {
		Collider[] all = FindObjectsOfType<Collider>();
		for(int a = 0; a < all.Length; a++) {
			all[a].enabled = false;
		}

		col.enabled = true;
	}

	public void DisableCollidersExcept(Collider[] cols) {
		Collider[] all = FindObjectsOfType<Collider>();
		for(int a = 0; a < all.Length; a++) {
			all[a].enabled = false;
		}

		for(int a = 0; a < cols.Length; a++) {
			cols[a].enabled = true;
		}
	}

	/// <summary>
	/// Sets every active collider in the scene to the same state, so true does not restore earlier
	/// individual states.
	/// </summary>
	public void EnableColliders(bool enable) {
		Collider[] cols = FindObjectsOfType<Collider>();
		for(int a = 0; a < cols.Length; a++) {
			cols[a].enabled = enable;
		}
	}

	protected Coroutine WaitTap() {
		return StartCoroutine(StartWaitTap());
	}

	protected void EnableButton(bool value) {
		UICamera.eventHandler.useTouch = value;
	}

	/// <summary>
	/// Switches touch back on, which TutorialController turns off whenever a step finishes, and
	/// plays a sound when the tap completes.
	/// </summary>
	IEnumerator StartWaitTap() {
		bool isTapping = false;
		EnableButton(true);
		while(true) {
			if(Input.GetMouseButtonDown(0)) isTapping = true;
			else if(isTapping && Input.GetMouseButtonUp(0)) {
				AzureSoundManager2D.PlaySFX("SFX_Assign");
				yield break;
			}
			yield return null;
		}
	}

	protected Coroutine Tween(AzureTweener tweener, bool show) {
		return StartCoroutine(StartTweener(tweener, show));
	}

	/// <summary>
	/// The object is activated before tweening in either direction and left active only when
	/// showing, so hiding deactivates it once TweenBack ends.
	/// </summary>
	IEnumerator StartTweener(AzureTweener tweener, bool show) {
		tweener.gameObject.SetActive(true);
		if(show) {
			tweener.Reset();
			tweener.Tween();
			AzureSoundManager2D.PlaySFX("SFX_ShowDialog");
		} else {
			AzureSoundManager2D.PlaySFX("SFX_DialogueClose");
			tweener.TweenBack();
		}
		while(tweener.IsTweening) yield return null;
		tweener.gameObject.SetActive(show);
	}

	protected Coroutine TweenAll(AzureTweener[] tweeners, bool show) {
		return StartCoroutine(StartTweeners(tweeners, show));
	}

	/// <summary>
	/// All tweeners start in the same frame and only the last one's coroutine is yielded; an empty
	/// array yields null and ends after one frame.
	/// </summary>
	IEnumerator StartTweeners(AzureTweener[] tweeners, bool show) {
		Coroutine tween = null;
		for(int a = 0; a < tweeners.Length; a++) {
			tween = Tween(tweeners[a], show);
		}

		yield return tween;
	}

	protected Coroutine FadePanel(bool fade, float duration) {
		return StartCoroutine(StartFadingPanel(panel, fade, duration));
	}

	protected Coroutine FadePanel(UIPanel panel, bool fade, float duration) {
		return StartCoroutine(StartFadingPanel(panel, fade, duration));
	}

	/// <summary>
	/// No duration guard here: at zero or below the loop is skipped and alpha stays unchanged.
	/// </summary>
	IEnumerator StartFadingPanel(UIPanel panel, bool fade, float duration) {
		float t = 0;
		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;
			panel.alpha = fade ? (1 - (t / duration)) : (t / duration);
			yield return null;
		}
	}

	protected Coroutine Fade(UIWidget widget, bool fade, float duration) {
		return StartCoroutine(StartFading(widget, fade, duration));
	}

	/// <summary>
	/// Same ramp as the panel fade, but duration is floored at 0.001 s, so a zero fade completes in
	/// one frame.
	/// </summary>
	IEnumerator StartFading(UIWidget widget, bool fade, float duration) {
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
