/*
 * Raises the static Pressed event with this button's configured page when clicked.
 */
using UnityEngine;

public class PVPNavigationButton : MonoBehaviour {
	
	public static event System.Action<PVPController.Page> Pressed;

    public PVPController.Page action;
	
	void Start () {
	
	}
	
	void OnClick(){
		if (Pressed != null)
			Pressed(action);
	}
}
