/*
 * Tweens the sprite's colour between startColor and targetColor through curve. A coroutine moves
 * currentT toward duration when going forward, or toward zero when going back. If a run is already
 * active, Tween and TweenBack only change the direction, so the running coroutine turns around
 * midway instead of a second one starting. Reset and Finish stop the coroutine and jump to either
 * end.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Azure/AzureTweener/AzureMaterialColorTweener")]
public class AzureMaterialColorTweener : AzureTweener {
	public AnimationCurve curve;
	public Color startColor, targetColor;
	public UI2DSprite sprMat;
	
	private bool forward;
	private float currentT;
	
	public override float CurrentT {
		get{
			return currentT;
		}
	}
	
	protected override void Start () {
	}
	public override void Tween(){
		forward = true;
		if (!isTweening) {
			StartCoroutine(StartTweening ());
		}
	}
	
	public override void TweenBack(){
		forward = false;
		if (!isTweening) {
			StartCoroutine(StartTweening ());
		}
	}
	public override void Reset(){
		StopAllCoroutines ();
		
		isTweening = false;
		currentT = 0;
		sprMat.color = startColor;
	}
	
	public override void Finish(){
		StopAllCoroutines ();
		
		isTweening = false;
		currentT = duration;
		sprMat.color = targetColor;
	}
	
	public override void Interpolate(float newT){
		currentT = newT;
		
		// Progress is mapped through curve before blending: currentT 0.15 of 0.3 evaluates the
		// curve at 0.5.
		float t = currentT / duration;
		
		t = curve.Evaluate (t);
		
		sprMat.color = Color.Lerp (startColor, targetColor, t);
	}
	
	IEnumerator StartTweening(){
		isTweening = true;
		
		// A zero duration would make Interpolate divide by zero, so it is raised to a tiny value
		// and stays changed.
		if (duration == 0.0f) {
			duration = 0.001f;
		}
		
		while ((forward && currentT < duration) || (!forward && currentT > 0.0f)) {
			
			if (forward){
				currentT += Time.deltaTime;
				
				if (currentT > duration) {
					currentT = duration;
				}
			}
			else{
				currentT -= Time.deltaTime;
				
				if (currentT < 0.0f) {
					currentT = 0.0f;
				}
			}
			
			Interpolate(currentT);
			
			yield return null;
		}
		
		isTweening = false;
	}
}
