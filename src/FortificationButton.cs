/*
 * Shows a fortification info popup while its button is held and hides it after release, sliding
 * and fading it with a tween. A release hides at once when the popup is fully shown, otherwise
 * after the current slide plus one second through WaitAndUnshow. The t field and the isShowing
 * flag are shared, so Interpolate resumes from wherever a previous run stopped and can reverse
 * mid-slide. Showing is raised on each new slide-in, and WeatherInfoButton's Showing event makes
 * this popup slide back.
 */
using UnityEngine;
using System.Collections;

public class FortificationButton : MonoBehaviour {
	public UIPanel panel;
	public AzureTweener tweener;
	public UIButton fortButton;
	public UILabel reductionRate;
	public UILabel level;
	public UILabel description;
	Fortress fortress;
	
	float t;
	bool isShowing;
	bool isFullyShown;
	bool isWaiting;
	bool isInterpolating;
	
	public static event System.Action Showing;
	
	// Use this for initialization
	void Start () {
		WorldController.Instance.FortressChanged += HandleFortressChanged;
		WeatherInfoButton.Showing += HandleShowing;
	}
	
	void OnDestroy () {
		WorldController.Instance.FortressChanged -= HandleFortressChanged;
		WeatherInfoButton.Showing -= HandleShowing;
	}
	
	/// <summary>
	/// Cancels any pending wait or slide and slides back from the current t.
	/// </summary>
	void HandleShowing () {
		StopAllCoroutines();
		isWaiting = false;
		isShowing = false;
		StartCoroutine(Interpolate());
	}
	
	void HandleFortressChanged (Fortress fort) {
		fortress = fort;
	}
	
	void OnPress (bool pressed) {
		if (pressed) {
			// Check if button was just activated
			if (!isShowing) {
				UpdateDescription();
			}
			isShowing = true;
			isWaiting = false;
			if (!isInterpolating) {
				if (Showing != null) {
					Showing();
				}
				StartCoroutine(Interpolate());
			}
		} else {
			if (isFullyShown) {
				isShowing = false;
				if (!isInterpolating) {
					StartCoroutine(Interpolate());
				}
			} else {
				if (!isWaiting) {
					StartCoroutine(WaitAndUnshow());
				}
			}
		}

	}
	
	IEnumerator WaitAndUnshow () {
		isWaiting = true;
		
		while (isInterpolating) {
			// A new press clears isWaiting, which cancels this delayed hide.
			if (!isWaiting) {
				yield break;
			}
			yield return null;
		}
		float wait = 0;
		while (wait < 1) {
			if (!isWaiting) {
				yield break;
			}
			wait+=Time.deltaTime;
			yield return null;
		}
		
		isShowing = false;
		if (!isInterpolating) {
			StartCoroutine(Interpolate());
		}
	}
	
	IEnumerator Interpolate () {
		isInterpolating = true;
		
		panel.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX (isShowing ? "REV3 pop up" : "SFX_PopupClose");
		
		float dur = fortButton.duration;
		tweener.Duration = dur;
		// Direction is re-read each frame, so a change of isShowing turns the slide around; with a
		// 0.3 second duration, t at 0.15 gives alpha 0.5.
		while (isShowing ? t<dur : t>0) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			float targetT = isShowing ? dur : 0;
			if (isShowing ? t>dur : t < 0) {
				t = targetT;
			} 
			panel.alpha = t / dur;
			tweener.Interpolate(t);
			yield return null;
		}
		
		isFullyShown = isShowing;
		panel.gameObject.SetActive(isShowing);
		isInterpolating = false;
	}
	
	void UpdateDescription () {
		// Uses the fortress from the last FortressChanged event; the weather immunity shown is
		// twice the reduction, so 10 gives "10%" and 20%.
		float dr = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[fortress.type][fortress.Level];
		string drString = dr.ToString() + "%"; 
		reductionRate.text = drString;
		level.text = "LEVEL " + fortress.Level;
		description.text = "Reduce " + drString + " damage taken by defending units and bestow " + (dr*2) + "% immunity to bad status from weather.";
	}
}
