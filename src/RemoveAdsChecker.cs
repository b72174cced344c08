/*
 * Keeps this object active only while Data.ShouldLoadAds() is true, checking on Start and on every
 * enable.
 */
using UnityEngine;

public class RemoveAdsChecker : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive(Data.ShouldLoadAds());
	}

	void OnEnable()
	{
		gameObject.SetActive(Data.ShouldLoadAds());
	}	
}
