/*
 * Plays the pointer's tweener forward and back in a loop while the object is enabled.
 */
using UnityEngine;
using System.Collections;

public class HandPointer : MonoBehaviour {

	public AzureTweener tweener;
	
	private bool isAnimating;
	
	/// <summary>
	/// OnEnable runs before Start on first activation, so the flag keeps one loop running;
	/// OnDisable clears it so the next enable starts afresh.
	/// </summary>
	void Start () {
		if(! isAnimating )
			StartCoroutine( Animate() );
	}
	
	void OnEnable () {
		if(! isAnimating )
			StartCoroutine( Animate() );
	}
	
	void OnDisable () {
		isAnimating = false;
	}
	
	IEnumerator Animate() {
		isAnimating = true;
		
		tweener.gameObject.SetActive(true);
		tweener.Reset();
		
		while( isAnimating )
		{
			tweener.Tween();
			while( tweener.IsTweening)
				yield return null;
			tweener.TweenBack();
			while( tweener.IsTweening)
				yield return null;
		}
		
		isAnimating = false;
	}
}
