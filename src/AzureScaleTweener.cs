/*
 * Tweens localScale between the local scales of the startScale and targetScale transforms, which
 * serve only as scale templates. The coroutine steps currentT toward duration or zero by frame
 * time, and Interpolate applies curve and then a linear blend. A Tween or TweenBack call during a
 * run just reverses the direction. Reset and Finish stop the coroutine and snap to an end.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Azure/AzureTweener/AzureScaleTweener")]
public class AzureScaleTweener : AzureTweener {
	public AnimationCurve curve;
	public Transform startScale, targetScale;
	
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
		transform.localScale = startScale.localScale;
	}
	
	public override void Finish(){
		StopAllCoroutines ();
		
		isTweening = false;
		currentT = duration;
		transform.localScale = targetScale.localScale;
	}
	
	public override void Interpolate(float newT){
		currentT = newT;
		
		// Interpolate can also be called directly to scrub: newT 0.1 of duration 0.3 evaluates the
		// curve at about 0.33.
		float t = currentT / duration;
		
		t = curve.Evaluate (t);
		
		Vector3 start = startScale.localScale;
		Vector3 end = targetScale.localScale;
		
		Vector3 newScale = start + ((end - start) * t);
		
		transform.localScale = newScale;
	}
	
	IEnumerator StartTweening(){
		isTweening = true;
		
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
