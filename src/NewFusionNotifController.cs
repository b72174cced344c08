/*
 * Deactivates its own game object in Start and on every enable whenever Data.LoadNewFusion returns
 * true.
 */
using UnityEngine;

public class NewFusionNotifController : MonoBehaviour {
	// Use this for initialization
	void Start () {
        if (Data.LoadNewFusion())
        {
            gameObject.SetActive(false);
        }
	}

    void OnEnable()
    {
        if (Data.LoadNewFusion())
        {
            gameObject.SetActive(false);
        }
    }
}
