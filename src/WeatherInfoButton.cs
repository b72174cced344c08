/*
 * Shows a press-and-hold popup describing the weather of the selected fortress's region and
 * whether that weather is currently active. FortressChanged keeps the fortress. A press fills the
 * labels and fades the panel in. A release fades it out: at once if the panel is fully shown,
 * otherwise after the running fade plus one second. The flags isShowing (target direction),
 * isInterpolating, isFullyShown and isWaiting coordinate the coroutines. Pressing raises the
 * static Showing event, and FortificationButton's Showing makes this popup close.
 */
using System;
using System.Collections;
using UnityEngine;

public class WeatherInfoButton : MonoBehaviour {
	public UIPanel panel;
	public AzureTweener tweener;
	public UIButton infoButton;
	public UILabel weather;
	public UILabel activeLabel;
	public UILabel description;
	public UISprite weatherIcon;

	public static event Action Showing;
	private Fortress fortress;
	/// <summary>
	/// This is the fade position in seconds, from 0 to infoButton.duration. It persists between
	/// runs, so a reversed fade continues from where it stopped.
	/// </summary>
	private float t;
	private bool isShowing;
	private bool isInterpolating;
	private bool isFullyShown;
	private bool isWaiting;
	private ClockController clock;

	void Start() {
		clock = FindObjectOfType<ClockController>();
		WorldController.Instance.FortressChanged += HandleFortressChanged;
		FortificationButton.Showing += HandleShowing;
	}
	
	void OnDestroy() {
		WorldController.Instance.FortressChanged -= HandleFortressChanged;
		FortificationButton.Showing -= HandleShowing;
	}

	private void HandleShowing() {
		// Stopping the coroutines cancels a pending WaitAndUnshow. A restarted Interpolate then
		// fades out from the current t.
		StopAllCoroutines();
		isWaiting = false;
		isShowing = false;
		// A panel already hidden has nothing to fade out.
		if (t > 0 || isInterpolating)
			StartCoroutine(Interpolate());
	}
	
	private void HandleFortressChanged(Fortress fort) {
		this.fortress = fort;
	}

	private void OnPress(bool pressed) {
		if (pressed) {
			// Labels are refreshed only when the popup was not already heading to shown.
			if (!isShowing) {
				UpdateDescription();
			}
			isShowing = true;
			isWaiting = false;
			// If a fade is running, setting isShowing is enough, because Interpolate reads the
			// direction every frame and turns around.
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
			} else if (!isWaiting) {
				StartCoroutine(WaitAndUnshow());
			}
		}
	}

	/// <summary>
	/// Clearing isWaiting, which a new press does, cancels this at either wait. Otherwise it waits
	/// for the current fade, then one second, then fades out.
	/// </summary>
	private IEnumerator WaitAndUnshow() {
		isWaiting = true;
		while (isInterpolating) {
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
			wait += Time.deltaTime;
			yield return null;
		}
		isShowing = false;
		if (!isInterpolating) {
			StartCoroutine(Interpolate());		
		}
	}

	/// <summary>
	/// Direction comes from isShowing on each frame. For example, with dur 0.5 and t 0.2, alpha is
	/// 0.4 and the tweener is set to 0.2.
	/// </summary>
	private IEnumerator Interpolate() {
		isInterpolating = true;
		panel.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX(isShowing ? "REV3 pop up" : "SFX_PopupClose");
		float dur = infoButton.duration;
		tweener.Duration = dur;
		while (isShowing ? t < dur : t > 0) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			float targetT = isShowing ? dur : 0;
			if (isShowing ? t > dur : t < 0) {
				t = targetT;
			}
			panel.alpha = t/dur;
			tweener.Interpolate(t);
			yield return null;
		}
		isFullyShown = isShowing;
		panel.gameObject.SetActive(isShowing);
		isInterpolating = false;
	}

	private string GetWeatherName(int id) {
		string name = "NONE";
		switch (id) {
		case ZenvonixConstants.WEATHER_ACID:
			name = "ACID rAIN";
			break;
		case ZenvonixConstants.WEATHER_METEOR:
			name = "VOLCANIC rAIN";
			break;
		case ZenvonixConstants.WEATHER_BLIZZARD:
			name = "SNOwSTOrm";
			break;
		case ZenvonixConstants.WEATHER_MIST:
			name = "mIASmA";
			break;
		}
		return name;
	}
	
	private string GetWeatherDescription(int id) {
		string text = "No Effect";
		switch (id) {
		case ZenvonixConstants.WEATHER_ACID:
			text = "Poison random units in battle at random chance";
			break;
		case ZenvonixConstants.WEATHER_METEOR:
			text = "Deal damage to random units when battling";
			break;
		case ZenvonixConstants.WEATHER_BLIZZARD:
			text = "Stun random units at random chance when battling";
			break;
		case ZenvonixConstants.WEATHER_MIST:
			text = "Silence random units in battle at random chance";
			break;
		}
		return text;
	}

	private void UpdateDescription() {
		// The region number is compared with clock.CurrentWeather and used as the weather id. A
		// fortress must have arrived through FortressChanged before the first press.
		bool isCurrentWeather = fortress.Region == clock.CurrentWeather;
		weatherIcon.spriteName = "weather_" + fortress.Region;
		weatherIcon.color = isCurrentWeather ? Color.white : Color.gray;
		activeLabel.text = isCurrentWeather ? "ACTIVE" : "INACTIVE";
		weather.text = GetWeatherName(fortress.Region);
		description.text = GetWeatherDescription(fortress.Region);
	}
}
