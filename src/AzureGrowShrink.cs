/*
 * Loops the transform's scale between startScale and endScale forever, shaped by curve. Each pass
 * runs forward over duration and then backward. Enabling the object restarts the loop from the
 * growing phase.
 */
using UnityEngine;
using System.Collections;

public class AzureGrowShrink : MonoBehaviour {
	
	public Vector3 startScale, endScale;
	
	public float duration = 1.0f;
	
	public AnimationCurve curve;
	
	private Transform myTrans;
	
	
	void Awake(){
		myTrans = transform;
	}
	
	void OnEnable(){
		StopAllCoroutines();
		StartCoroutine(Animate());
	}
	
	public void Stop(){
		StopAllCoroutines();
	}
	
	public void Play(){
		StartCoroutine(Animate());
	}
	
	IEnumerator Animate(){
		
		bool grow = true;
		
		while(true){
			float t = 0.0f;
			
			while(t < duration){
				t += Time.deltaTime;
				
				// Clamping makes the last frame of each phase land exactly on the curve's end
				// value before the direction flips.
				if(t > duration){
					t = duration;
				}
				
				float tDur = t / duration;
				
				if(!grow){
					tDur = 1.0f - tDur;
				}
				
				myTrans.localScale = Vector3.Lerp (startScale, endScale, curve.Evaluate(tDur));
					
				yield return null;
				
			}
			
			grow = !grow;
		}
	}
}
