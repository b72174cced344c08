/*
 * Plays a cutoff transition on this object's own material. Show raises the _Cutoff value along
 * curve over duration, and Hide plays the curve backwards and then deactivates the object. While
 * one run is active, further Show or Hide calls are ignored.
 */
using UnityEngine;
using System.Collections;

public class TransitionAnimator : MonoBehaviour {
	public AnimationCurve curve;
	public float duration = 1f;
	public Color color;
	int cutoff;
	bool isAnimating;
	
	public bool IsAnimating
	{
		get{ return isAnimating; }
	}

	// Use this for initialization
	void Start ()
	{
		cutoff = Shader.PropertyToID("_Cutoff");
		GetComponent<Renderer>().material.color = color;
	}

	
	public void Show()
	{
		if( !isAnimating )
		{
			// A finished Hide left the object inactive, and an inactive object runs no coroutine.
			gameObject.SetActive(true);
			StartCoroutine(StartShowing());
		}
	}
	
	IEnumerator StartShowing()
	{
                GetComponent<Renderer>().material.color = color;
                GetComponent<Renderer>().material.SetFloat(this.cutoff, 0f);
                gameObject.SetActive(true);
                this.isAnimating = true;
	
		float t = 0f;
		while( t < duration )
		{
			t += Time.deltaTime;
			if( t > duration )
			{
                            t = this.duration;
			}
			
                        // The curve input runs from 0 to 1; halfway through a 1 s duration it is
                        // curve.Evaluate(0.5). Hide passes 1 - t/duration instead.
                        GetComponent<Renderer>().material.SetFloat(this.cutoff, this.curve.Evaluate(t / this.duration));
			
			yield return null;
		}
		
                this.isAnimating = false;
	}
	
	public void Hide()
	{
		if( !isAnimating )
			StartCoroutine(StartHiding());
	}
	
	IEnumerator StartHiding()
	{
                this.isAnimating = true;
	
		float t = 0f;
		while( t < duration )
		{
			t += Time.deltaTime;
			if( t > duration )
			{
                            t = this.duration;
			}
			
                        GetComponent<Renderer>().material.SetFloat(this.cutoff, this.curve.Evaluate(1f - t / this.duration));
			
			yield return null;
		}
		
                this.isAnimating = false;
		// isAnimating is already cleared when the object is deactivated, so the next Show passes
		// its guard.
		gameObject.SetActive(false);
	}
}
