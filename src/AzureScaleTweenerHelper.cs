/*
 * Shares one AzureScaleTweener among many objects. The tweener animates this helper's own
 * transform, and that localScale is copied onto the target every frame. Only one target is driven
 * at a time; asking for a different one first ends the current target at the reset scale.
 */
using UnityEngine;
using System.Collections;

public class AzureScaleTweenerHelper : MonoBehaviour {
	public AzureScaleTweener tweener;
	
	private Transform lastObj;
	
	// Singleton
	private static AzureScaleTweenerHelper instance;
	
	private static AzureScaleTweenerHelper Instance{
		get{
			if(instance == null){
				instance = GameObject.FindObjectOfType<AzureScaleTweenerHelper>();
			}
			
			return instance;
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	public static void TweenScale(Transform obj){
		// A repeated request for the object already being tweened is ignored.
		if(obj != Instance.lastObj){
			// A tween still running for another object is ended first.
			if(instance.lastObj != null)
				instance.SkipTween();
			Instance.StartCoroutine(instance.Tween(obj));
		}
	}
	
	IEnumerator Tween(Transform obj){
		lastObj = obj;
		
		tweener.Reset();
		tweener.Tween();
		
		while(tweener.IsTweening){
			// Copying on every frame keeps the target in step with the tweener on this helper's
			// transform.
			obj.localScale = transform.localScale;
			yield return null;
		}
		
		obj.localScale = transform.localScale;
		lastObj = null;
	}
	
	void SkipTween(){
		StopAllCoroutines();
		
		tweener.Reset ();
		lastObj.localScale = transform.localScale;
		
		lastObj = null;
	}
}
