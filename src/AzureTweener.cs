/*
 * Base for the tweeners. It holds duration and the isTweening flag that subclasses set while their
 * coroutine runs. It declares empty virtual operations that each subclass overrides as needed.
 * Tween(bool) picks the direction from its flag.
 */
using UnityEngine;

[AddComponentMenu("Azure/AzureTweener")]
public class AzureTweener : MonoBehaviour {
	protected bool isTweening;
	public float duration = 0.3f;
	
	public bool IsTweening{
		get{
			return isTweening;
		}
	}
	
	public float Duration{
		get{
			return duration;
		}
		set{
			duration = value;
		}
	}
	
	public virtual float CurrentT{
		get;
		set;
	}

	// Use this for initialization
	protected virtual void Start () {
	}

	public virtual void Tween(){
	}
	
	public virtual void TweenBack(){
	}
	
	public virtual void Reset(){
	}
	
	public virtual void Finish(){
	}
	
	public virtual void Interpolate(float t){
	
	}
	
	public void Tween(bool backward){
		if(backward){
			TweenBack();
		}
		else{
			Tween();
		}
	}
}
