/*
 * Rotates the transform between the world rotations of startRotation and targetRotation. It uses
 * the same forward and backward coroutine as the other tweeners, but does the curve and rotation
 * blend inside the loop instead of in Interpolate. Because Interpolate is not overridden, calling
 * it on this tweener does nothing. Reset and Finish jump straight to either end.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Azure/AzureTweener/AzureRotationTweener")]
public class AzureRotationTweener : AzureTweener {
	public AnimationCurve curve;
	public Transform startRotation, targetRotation;
	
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
		transform.rotation = startRotation.rotation;
	}
	
	public override void Finish(){
		StopAllCoroutines ();
		
		isTweening = false;
		currentT = duration;
		transform.rotation = targetRotation.rotation;
	}
	
	IEnumerator StartTweening(){
		isTweening = true;
		
		// This guards the division below against a zero duration.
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
			
			float t = currentT / duration;
		
			t = curve.Evaluate (t);
			
			Quaternion start = startRotation.rotation;
			Quaternion end = targetRotation.rotation;
			
			// Quaternion.Lerp clamps its factor to 0..1, so curve overshoot is cut off here,
			// unlike in the position and scale tweeners.
			Quaternion newRot = Quaternion.Lerp (start, end, t);
			
			transform.rotation = newRot;
			
			yield return null;
		}
		
		isTweening = false;
	}
}
