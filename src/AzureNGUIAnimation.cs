/*
 * Base for looping NGUI animations. Subclasses supply Play and Stop and track their state in
 * isPlaying. When playOnEnable is set, both Start and OnEnable call Play.
 */
using UnityEngine;

public abstract class AzureNGUIAnimation : MonoBehaviour {
	public bool playOnEnable;
	
	protected bool isPlaying;
	
	public bool IsPlaying{
		get{
			return isPlaying;
		}
	}
	
	protected virtual void Start(){
		if(playOnEnable){
			Play();
		}
	}
	
	protected virtual void OnEnable(){
		if(playOnEnable){
			Play();
		}
	}
	
	public abstract Coroutine Play();
	
	public abstract void Stop();
}
