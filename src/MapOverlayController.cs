/*
 * Fades this object's material alpha between zero and its starting alpha. Start records that
 * alpha, subscribes to world events and deactivates the object. Weather animations, a selection on
 * the player's turn and the SCOUT, RIOT or ASSASSINATE states set isShowing to true, while NORMAL,
 * ATTACK or a cleared selection set it to false. TryInterpolate runs one coroutine at a time, and
 * that coroutine reads isShowing every frame, so a change mid-fade reverses it.
 */
using System.Collections;
using UnityEngine;

public class MapOverlayController : MonoBehaviour 
{
	private bool isShowing = false, isInterpolating = false;
	private float dur = 0.2f, t;
	private float startAlpha;
	private bool isPlayerTurn = false;

	// Use this for initialization
	void Start () 
	{
		startAlpha = GetComponent<Renderer>().material.color.a;

		WorldController.Instance.TurnChanged += HandleTurnChanged;
		WorldController.Instance.FortressChanged += HandleFortressChanged;
		WorldController.Instance.StateChanged += HandleStateChanged;
		WorldController.Instance.WeatherChangeAnimated += HandleWeatherChangeAnimated;

		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		WorldController.Instance.TurnChanged -= HandleTurnChanged;
		WorldController.Instance.FortressChanged -= HandleFortressChanged;
		WorldController.Instance.StateChanged -= HandleStateChanged;
		WorldController.Instance.WeatherChangeAnimated -= HandleWeatherChangeAnimated;
	}

	void HandleWeatherChangeAnimated (bool animating)
	{
		isShowing = animating;
		TryInterpolate();
	}

	void HandleStateChanged (WorldController.STATE state)
	{
		switch(state)
		{
		case WorldController.STATE.NORMAL:
		case WorldController.STATE.ATTACK:
			isShowing = false;
			TryInterpolate();
			break;
		case WorldController.STATE.SCOUT:
		case WorldController.STATE.RIOT:
		case WorldController.STATE.ASSASSINATE:
			isShowing = true;
			TryInterpolate();
			break;
		}
	}

	void HandleTurnChanged (bool player)
	{
		isPlayerTurn = player;
	}

	void HandleFortressChanged (Fortress fort)
	{
		if(!isPlayerTurn)
		{
			isShowing = false;
		}
		else
		{
			isShowing = fort != null;
		}
		TryInterpolate();
	}

	void TryInterpolate()
	{
		if(!isInterpolating)
		{
			gameObject.SetActive(true);
			StartCoroutine(Interpolate());
		}
	}

	IEnumerator Interpolate()
	{
		isInterpolating = true;
		// t moves between 0 and dur, which is 0.2, in the direction isShowing gives each frame;
		// alpha is t/dur times the starting alpha, so t at 0.1 gives half.
		while(isShowing? t < dur : t > 0)
		{
			t += isShowing? Time.deltaTime	: -Time.deltaTime;
			if(isShowing? t > dur : t < 0)
				t = isShowing? dur : 0;

			Color col = GetComponent<Renderer>().material.color;
			col.a = (t/dur)*startAlpha;
			GetComponent<Renderer>().material.color = col;
		
			yield return null;
		}

		// The object stays active only while shown, and TryInterpolate reactivates it before the
		// next fade.
		gameObject.SetActive(isShowing);	
		isInterpolating = false;
	}
}
