/*
 * When clicked, calls Data.SaveNewFusion unless Data.LoadNewFusion already returns true.
 */
using UnityEngine;

public class NewFusionNotifButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnClick()
    {
        if (!Data.LoadNewFusion())
        {
            Data.SaveNewFusion();
        }
    }
}
