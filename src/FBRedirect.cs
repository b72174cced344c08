/*
 * Keeps this object active only while Data.ShouldLike() is true, checking at start and on each
 * resume from pause.
 */
using UnityEngine;

public class FBRedirect : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive(Data.ShouldLike());
	}
	
	void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			gameObject.SetActive(Data.ShouldLike());
		}
	}
}
