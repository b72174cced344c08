using UnityEngine;
using System.Collections;

public class ParticleSFX : MonoBehaviour {
	
	private bool isPlayingSound = false;
	
	public string SFXName;
	
	/// <summary>
	/// Starts at most one sound loop per play; the flag blocks restarts while the loop is running.
	/// </summary>
	void Update () {
		if (GetComponent<ParticleSystem>().isPlaying && !isPlayingSound)
			StartCoroutine(PlaySound());
	}

	/// <summary>
	/// A disabled object's coroutines stop, so the flag is cleared here or the sound would never
	/// start again.
	/// </summary>
	void OnDisable ()
	{
		isPlayingSound = false;
	}

	IEnumerator PlaySound ()
	{
		isPlayingSound = true;
		// With duration 2 and rate 10, the interval is 0.1s and count is 20, so 18 sounds play;
		// two are left out of the count.
		float interval = 1f/GetComponent<ParticleSystem>().emissionRate;
		int count = (int)(GetComponent<ParticleSystem>().emissionRate * GetComponent<ParticleSystem>().duration);
		
		for (int i = 0; i < count - 2; i++) {
			AzureSoundManager2D.PlaySFX(SFXName);
			yield return new WaitForSeconds(interval);
		}
		
		isPlayingSound = false;
	}
}
