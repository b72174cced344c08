/*
 * Zooms the camera out when the 5 key is pressed, moving its orthographic size linearly from
 * startOrtho to endOrtho over eight seconds. At four seconds with the defaults, the size is 240 +
 * 210 × 0.5 = 345.
 */
using UnityEngine;
using System.Collections;

public class CameraOrthoSize : MonoBehaviour {

	public	Camera cam;
	public	float	startOrtho = 240f;
	public	float	endOrtho = 450f;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetKeyDown( KeyCode.Alpha5 ) )
		{
			StartCoroutine(StartZoomOut());
		}
	}

	IEnumerator StartZoomOut()
	{
		float t = 0f;
		float duration = 8f;
		while( t < duration )
		{
			t += Time.deltaTime;
			if( t > duration )
			{
				t = duration;
			}

			cam.orthographicSize = startOrtho + (endOrtho - startOrtho) * t / duration;
		
			yield return null;
		}
	}
}
