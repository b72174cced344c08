/*
 * Pulses a widget's alpha while isPlaying holds: fade in over fadeDuration, hold for waitDuration,
 * fade out, then repeat. Stop clears the flag, which ends a running fade early, but a hold still
 * waits out its time.
 */
using UnityEngine;
using System.Collections;

public class NGUIFadeInFadeOut : AzureNGUIAnimation {

	public UIWidget widget;
	public float fadeDuration = 0.5f, waitDuration = 1.0f;
	
	void Awake(){
		if(!widget){
			widget = GetComponent<UIWidget>();
		}
	}
	
	public override Coroutine Play(){
		return StartCoroutine(Animate());
	}
	
	public override void Stop(){
		isPlaying = false;
	}
	
	IEnumerator Animate(){
		isPlaying = true;
		
		while(isPlaying){
			widget.alpha = 0.0f;
			yield return StartCoroutine(Fade(false, fadeDuration));
			yield return new WaitForSeconds(waitDuration);
			yield return StartCoroutine(Fade(true, fadeDuration));
		}
	}
	
	IEnumerator Fade(bool fade, float duration){
		float t = 0.0f;
		
		while(t < duration && isPlaying){
			t += Time.deltaTime;
			
			if(t > duration){
				t = duration;
			}
			
			// A true fade means fading out: at t 0.25 of 0.5 the alpha is 0.5 either way, and at
			// the end it is 0 when fading out and 1 when fading in.
			widget.alpha = fade ? 1.0f - (t / duration) : (t / duration);
			
			yield return null;
		}
	}
}
