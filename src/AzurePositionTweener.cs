/*
 * Moves the transform in world space between startPosition and targetPosition, reading both
 * markers on every call so that moving markers are followed. A coroutine advances currentT forward
 * or backward by frame time, clamped to 0..duration. Interpolate maps currentT through curve and
 * blends linearly. Calling Tween or TweenBack during a run only flips the direction of the running
 * coroutine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Azure/AzureTweener/AzurePositionTweener")]
public class AzurePositionTweener : AzureTweener {
	public AnimationCurve curve;
	public Transform startPosition, targetPosition;
	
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
	
	public void TweenTo(){
	
	}
	
	public override void Reset(){
		StopAllCoroutines ();
		
		isTweening = false;
		currentT = 0;
		transform.position = startPosition.position;
	}
	
	public override void Finish(){
		StopAllCoroutines ();
		
		isTweening = false;
		currentT = duration;
		transform.position = targetPosition.position;
	}
	
	public override void Interpolate(float newT){
		currentT = newT;
		
		float t = currentT / duration;
		
		t = curve.Evaluate (t);
		
		Vector3 start = startPosition.position;
		Vector3 end = targetPosition.position;
		
		// The blend is not clamped, so curve values above 1 or below 0 overshoot past the markers.
		Vector3 newPos = start + ((end - start) * t);
		
		transform.position = newPos;
	}
	
	IEnumerator StartTweening(){
		isTweening = true;
		
		// This guards the division in Interpolate against a zero duration.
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
