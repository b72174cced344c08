/*
 * Repeatedly fades a widget in and then out. Before each cycle it turns the widget by a random
 * whole-degree angle around Z, so each flash appears at a new orientation. Stop ends any running
 * fade immediately and the loop exits.
 */
using UnityEngine;
using System.Collections;

public class NGUIRandomZFade : AzureNGUIAnimation {

	public UIWidget widget;
	public float fadeDuration = 0.5f;
	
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
			
			RandomizeRotation();
			
			yield return StartCoroutine(Fade(false, fadeDuration));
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
			
			widget.alpha = fade ? 1.0f - (t / duration) : (t / duration);
			
			yield return null;
		}
	}
	
	void RandomizeRotation(){
		// Rotate adds to the current angle instead of setting it, and Random.Range with int
		// arguments gives a value from 0 to 359.
		widget.transform.Rotate(0.0f, 0.0f, Random.Range(0, 360));
	}
}
