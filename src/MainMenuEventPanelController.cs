/*
 * Shows a one-time event panel. StartTrigger fades the panel in alongside the tweener, waits for
 * the close button, fades it out and saves it as seen.
 */
using UnityEngine;
using System.Collections;

public class MainMenuEventPanelController : MonoBehaviour 
{
	public UIPanel panel;
	public AzureTweener tweener;
	public MainMenuEventButton closeButton;

	/// <summary>
	/// Static, so it is shared by every instance for the session. Once it is true, Trigger returns
	/// null and nothing is shown.
	/// </summary>
	static bool hasShown = false;
	
	private bool isShown;
	private bool shouldClose;

	void Awake ()
	{
		if (!hasShown)
			hasShown = Data.LoadPromo3();
	}

	void OnDestroy ()
	{
		closeButton.Pressed -= HandlePressed;
	}
	
	// Use this for initialization
	void Start () 
	{
		closeButton.Pressed += HandlePressed;
	}

	void HandlePressed (MainMenuEventButton.ACTION act)
	{
		// Close presses are ignored until the fade-in has finished and isShown is set.
		if (!isShown)
			return;
		
		switch (act) {
			case MainMenuEventButton.ACTION.CLOSE:
				shouldClose = true;
				break;
		}
	}
	
	public Coroutine Trigger ()
	{
		if (hasShown)
			return null;
		
		return StartCoroutine(StartTrigger());
	}
	
	IEnumerator StartTrigger ()
	{
		tweener.Reset();
		panel.gameObject.SetActive(true);
		
		float t = 0;
		float dur = tweener.Duration;
		
		tweener.Tween();
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			panel.alpha = t / dur;
			yield return null;
		}
		
		while (tweener.IsTweening)
			yield return null;
		
		isShown = true;
		// Marked shown while the panel is still on screen, so a second Trigger call during display
		// returns null.
		hasShown = true;
		
		while(!shouldClose)
			yield return null;
		
		tweener.TweenBack();
		
		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		
		t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			panel.alpha = 1f - (t / dur);
			yield return null;
		}
		
		while (tweener.IsTweening)
			yield return null;
		
		panel.gameObject.SetActive(false);
		
		Data.SavePromo3();
	}
}
