/*
 * Step that shows its root when its ID is broadcast. Once loading ends, the first completed tap
 * hides it, reports the step finished, and deactivates root a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialModule1 : TutorialModule {
	public GameObject root;
	public AzureTweener[] tweeners;

	bool isShown;

	protected override IEnumerator StartShowing() {
		root.SetActive(true);
		isShown = true;
		StartCoroutine(EnableInput());
		yield break;
	}

	protected override IEnumerator StartHiding() {
		isShown = false;
		ThrowFinishedEvent();
		yield return null;
		root.SetActive(false);
	}

	protected override void HandleModuleChanged(int module) {
		if(module == moduleID) Show();
	}

	/// <summary>
	/// Down and up are checked separately here, so a press and release in the same frame also
	/// counts.
	/// </summary>
	IEnumerator EnableInput() {
		while(LoadingController.IsLoading) {
			yield return new WaitForSeconds(0.1f);
		}

		bool pressed = false;
		while(isShown) {
			if(Input.GetMouseButtonDown(0)) pressed = true;
			if(pressed && Input.GetMouseButtonUp(0)) {
				Hide();
				AzureSoundManager2D.PlaySFX("SFX_Assign");
				yield break;
			}
			yield return null;
		}
	}
}
