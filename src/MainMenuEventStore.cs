using UnityEngine;

public class MainMenuEventStore : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	void OnEnable()
	{
		// Hidden whenever Data.LoadPromo2 returns true, checked on each enable.
		gameObject.SetActive(!Data.LoadPromo2());
	}
}
