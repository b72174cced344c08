/*
 * While this object is enabled and the tutorial is finished, the Android back-button controller is
 * inactive; disabling it turns the controller back on.
 */
using UnityEngine;

public class AutoDisableBackAndroid : MonoBehaviour {

	void OnEnable () 
	{
		if(AndroidBackButtonController.instance.tutorialFinish)
			AndroidBackButtonController.instance.isActive = false;
	}
	
	void OnDisable()
	{
		if(AndroidBackButtonController.instance.tutorialFinish)
			AndroidBackButtonController.instance.isActive = true;
	}
}
