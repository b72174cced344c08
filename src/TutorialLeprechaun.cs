/*
 * Shows a paged dialog after the leprechaun finishes animating, unless Data reports it was already
 * seen. Show fades the panel in while driving every tweener on one clock, then ReadInput advances
 * a page per completed tap. After the last page, Hide plays the tweeners in reverse, raises
 * Shown(false) and saves the seen flag.
 */
using UnityEngine;
using System.Collections;

public class TutorialLeprechaun : MonoBehaviour {
	public UIPanel panel;
	public AzureTweener[] tweeners;
	public UILabel[] texts;

	bool enableInput;
	int page;
	bool isRegistered;

	public static event System.Action<bool> Shown;

	void Start() {
		if(Data.LoadLeprechaunInfo()) {
			gameObject.SetActive(false);
		} else {
			LeprechaunController.LeprechaunFinishAnimating += HandleLeprechaunShowing;
			isRegistered = true;
		}
	}

	void OnDestroy() {
		if(isRegistered) {
			LeprechaunController.LeprechaunFinishAnimating -= HandleLeprechaunShowing;
		}
	}

	void HandleLeprechaunShowing() {
		if(!Data.LoadLeprechaunInfo()) {
			StartCoroutine(Show());
		}
	}

	/// <summary>
	/// Copies the text of texts[index] into texts[0], which serves as the visible label; an index
	/// outside the array writes an empty string.
	/// </summary>
	void ShowPage(int index) {
		string text = string.Empty;
		for(int a = 0; a < texts.Length; a++) {
			if(a != index) continue;
			text = texts[a].text;
		}

		texts[0].text = text;
	}

	IEnumerator Show() {
		if(Shown != null) Shown(true);

		ShowPage(0);

		panel.alpha = 0;
		for(int a = 0; a < tweeners.Length; a++) tweeners[a].Reset();
		panel.gameObject.SetActive(true);
		
		float t = 0;
		// The fade length is taken from the first tweener, so tweeners needs at least one entry,
		// and the others are interpolated on that same clock.
		float dur = tweeners[0].Duration;

		AzureSoundManager2D.PlaySFX("SFX_ShowDialog");

		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = t / dur;
			for(int a = 0; a < tweeners.Length; a++) { tweeners[a].Interpolate(t); }
			yield return null;
		}

		enableInput = true;

		StartCoroutine(ReadInput());
	}

	IEnumerator Hide() {
		float t = 0;
		float dur = tweeners[0].Duration;
		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = 1 - (t / dur);
			// Interpolating at dur - t plays the tweeners backwards; with dur 0.4 at t 0.1 they
			// sit at 0.3.
			for(int a = 0; a < tweeners.Length; a++) { tweeners[a].Interpolate(dur - t); }
			yield return null;
		}
		panel.gameObject.SetActive(false);

		if(Shown != null) Shown(false);
		Data.SaveLeprechaunInfo();
	}

	IEnumerator ReadInput() {
		bool wasTapped = false;
		while(enableInput) {
			if(Input.GetMouseButtonDown(0)) wasTapped = true;
			else if(Input.GetMouseButtonUp(0) && wasTapped) {
				NextPage();
				wasTapped = false;
			}
			yield return null;
		}
	}

	/// <summary>
	/// With three texts, taps move page to 1, 2, then 3, and reaching 3 stops input and closes the
	/// dialog.
	/// </summary>
	void NextPage() {
		page++;
		if(page >= texts.Length) {
			enableInput = false;
			AzureSoundManager2D.PlaySFX("SFX_DialogueClose");
			StartCoroutine(Hide());
		} else {
			ShowPage(page);
			AzureSoundManager2D.PlaySFX("SFX_Assign");
		}
	}
}
