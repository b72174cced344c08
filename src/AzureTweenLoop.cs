/*
 * Replays a tweener from its start over and over while isPlaying holds. Stop only clears the flag,
 * so the current pass finishes before the loop ends.
 */
using UnityEngine;
using System.Collections;

public class AzureTweenLoop : AzureNGUIAnimation {

	public AzureTweener tweener;
	
	void Awake(){
		if(!tweener){
			tweener = GetComponent<AzureTweener>();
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
			
			tweener.Reset();
			tweener.Tween();
			
			while(tweener.IsTweening){
				yield return null;
			}
		}
	}
}
