using UnityEngine;

public class AzureTweenTester : MonoBehaviour {
	private AzureTweener tweener;
	
	// Use this for initialization
	void Start () {
		tweener = (AzureTweener)GetComponent(typeof(AzureTweener));
	}
	
	// Update is called once per frame
	void Update () {
		// Key 1 restarts the tween from its start, and key 2 plays it backward.
		if(Input.GetKeyDown(KeyCode.Alpha1)){
			tweener.Reset();
			tweener.Tween();
		}
		if(Input.GetKeyDown(KeyCode.Alpha2)){
			tweener.TweenBack();
		}
	}
}
