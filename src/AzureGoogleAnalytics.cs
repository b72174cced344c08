/*
 * Lazily creates a singleton from the _AzureGoogleAnalytics prefab in Resources and keeps it
 * across scene loads. The analytics session follows the app's pause state: pausing stops the
 * session and resuming starts it.
 */
using UnityEngine;

/// <summary>
/// Simple wrapper Singleton for Google Analytics Plugin
/// </summary>
public class AzureGoogleAnalytics : MonoBehaviour {

	public GoogleAnalyticsV3 ga;

	// Singleton
	private static AzureGoogleAnalytics instance;
	
	
	public static AzureGoogleAnalytics Instance{
		get{
			if(instance == null){
				// The prefab must carry this component, otherwise instance stays null and the next
				// access instantiates another copy.
				GameObject analyticsObject = GameObject.Instantiate(Resources.Load("_AzureGoogleAnalytics")) as GameObject;
				instance = analyticsObject.GetComponent<AzureGoogleAnalytics>();
			}
			
			return instance;
		}
	}
	
	void Awake(){
		GameObject.DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
	
	
	}
	
	void OnApplicationPause (bool paused) {
		
		
		if (paused){
			ga.StopSession ();
		}
		else{
			ga.StartSession ();
		}
		
	}
	
	
}
