/*
 * On click, deletes saved data, clears the PlayerController instance and reloads the splash scene.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	
	}

	void OnClick()
	{
		Data.DeleteData();
		PlayerController.SetNullInstance();
		Application.LoadLevel(ZenvonixConstants.SCENE_SPLASH);
	}
}
