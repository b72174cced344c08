/*
 * Shows a tooltip panel through static Show and Hide calls on the registered instance, fading the
 * panel's alpha and driving a tweener over the pressed button's duration. One coroutine run fades
 * in, holds while showing (or for one second if hidden already), then fades out. Because t
 * persists between runs, a restarted fade continues from the current alpha.
 */
using UnityEngine;
using System.Collections;
using Azure.Tween.Function;

public class InGameInfoController : MonoBehaviour 
{
	public UIPanel panel;
	public AzureTweener tweener;
	public UILabel infoText;
	private UIButton pressedButton;
	private bool isInterpolating;
	private bool isShowing;
	/// <summary>
	/// Elapsed fade time, clamped between 0 and the duration and kept across coroutine runs.
	/// </summary>
	private float t;

	private static InGameInfoController instance;

	private void Awake()
	{
		if(instance == null)
			instance = this;
	}
	private void OnDestroy()
	{
		instance = null;
	}
	private void Start () 
	{
	}
	
	public static void Show(UIButton button, string desc)
	{
		instance.infoText.text = desc;
		instance.pressedButton = button;
		instance.isShowing = true;
		// While a run is active only the fields change; the running coroutine reads isShowing.
		if(!instance.isInterpolating)
		{
			instance.StartCoroutine(instance.Interpolate());
		}
	}
	public static void Hide()
	{
		instance.isShowing = false;
		if(!instance.isInterpolating)
		{
			instance.StartCoroutine(instance.Interpolate());
		}
	}

	private IEnumerator Interpolate()
	{
		isInterpolating = true;
		panel.gameObject.SetActive(true);
		// The duration comes from pressedButton, which only Show sets.
		float dur = pressedButton.duration;
		tweener.Duration = dur;
		while( t < dur)
		{
			t += Time.deltaTime;
			if(t > dur)
				t = dur;
			// With a duration of 0.5 and t of 0.25, alpha is 0.5.
			panel.alpha = t / dur;
			tweener.Interpolate(t);
			yield return null;
		}
		
		if(isShowing)
		{
			while(isShowing)
				yield return null;
		}
		else
		{
			yield return new WaitForSeconds(1);
		}
		
		
		// Stops early when Show sets isShowing, leaving t where it was.
		while( t > 0 && !isShowing)
		{
			t -= Time.deltaTime;
			if(t < 0)
				t = 0;
			panel.alpha = t / dur;
			tweener.Interpolate(t);
			yield return null;
		}
		// A Show during the fade-out stops it and fades the panel in again.
		panel.gameObject.SetActive(isShowing);
		isInterpolating = false;
		if(isShowing)
			StartCoroutine(Interpolate());
	}
}
