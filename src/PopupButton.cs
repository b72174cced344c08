/*
 * Raises the Pressed event when this object receives an OnClick message.
 */
using UnityEngine;

public class PopupButton : MonoBehaviour {
	public event System.Action Pressed;

	void OnClick() {
		if(Pressed != null) Pressed();
	}
}
