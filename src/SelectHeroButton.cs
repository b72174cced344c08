/*
 * Reports clicks on a hero portrait with its action, unit ID and cached sprite.
 */
using UnityEngine;

public class SelectHeroButton : MonoBehaviour {
	
	public enum ACTION {
		SELECT,
	}

	public ACTION action;
	public int unitID = 9;
	public static event System.Action<ACTION, int, UI2DSprite> ButtonPressed;
	public UISprite lockIcon;
	public UISprite equipIcon;
	
	private UI2DSprite sprite;
	
	void Start () {
		// The sprite is cached in Start, so a click before Start sends null.
		sprite = GetComponent<UI2DSprite>();
	}
	
	void OnClick () {
		if(ButtonPressed != null)
			ButtonPressed(action, unitID, sprite);
	}
}
