/*
 * Fades an exit panel in and out with a tween and, on Exit, saves the world and loads the main
 * menu scene. The routine field holds whichever fade is running, so Show and Hide start nothing
 * and return null while another fade is active; each coroutine clears the field when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExitController : WorldManager {
	public UIPanel panel;
	public AzureTweener tweener;
	Coroutine routine;
	bool exiting;
	
	static ExitController instance;
	public static ExitController Instance { get { return instance; } }

	/// <summary>
	/// The panel is switched on here and off again in Start.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		panel.gameObject.SetActive(true);
	}
	
	// Use this for initialization
	protected override void Start () {
		panel.gameObject.SetActive(false);
		instance = this;
	}

	
	void OnDestroy () {
		instance = null;
	}
	
	public Coroutine Show () {
		if (routine == null) {
			routine = StartCoroutine(EnableAndShow());
			return routine;
		}
		return null;
	}
	
	public Coroutine Hide () {
		if (routine == null) {
			routine = StartCoroutine(HideAndDisable());
			return routine;
		}
		return null;
	}
	
	/// <summary>
	/// The exiting flag turns later calls into no-ops, so the save and scene load start once; input
	/// is disabled first.
	/// </summary>
	public void Exit () {
		if (exiting) {
			return;
		}
		exiting = true;
		WorldManager.world.EnableInput = false;
		WorldManager.world.SaveWorld();
		LoadingController.LoadLevel(ZenvonixConstants.SCENE_MAINMENU);
	}
	
	IEnumerator EnableAndShow () {
		panel.gameObject.SetActive(true);
		tweener.Tween();
		AzureSoundManager2D.PlaySFX ("REV3 pop up");
		float t=0;
		// Uses the tweener's own duration so alpha and the slide finish together.
		float dur = tweener.duration;
		while (t<dur) {
			t+=Time.deltaTime;
			if (t>dur) t = dur;
			panel.alpha = t/dur;
			yield return null;
		}
		while (tweener.IsTweening) {
			yield return null;
		}
		routine = null;
	}
	
	IEnumerator HideAndDisable () {
		tweener.TweenBack();
		AzureSoundManager2D.PlaySFX ("SFX_PopupClose");
		float t=0;
		float dur = tweener.duration;
		while (t<dur) {
			t+=Time.deltaTime;
			if (t>dur) t = dur;
			panel.alpha = 1-(t/dur);
			yield return null;
		}
		while (tweener.IsTweening) {
			yield return null;
		}
		panel.gameObject.SetActive(false);
		routine = null;
	}
}
