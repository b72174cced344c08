/*
 * Swaps the background sprite to pressedSprite while the control is held down. On release it
 * restores the sprite name captured in Awake.
 */
using UnityEngine;

[AddComponentMenu("MyScript/NGUIButtonPressChanger")]
public class NGUIButtonPressChanger : MonoBehaviour {
	public UISprite bgr;
	public string pressedSprite;
	
	private string defaultSprite;
	
	void Awake(){
		if(bgr){
			defaultSprite = bgr.spriteName;
		}
	}
	
	
	void OnPress(bool isDown){
		if(bgr){
			bgr.spriteName = isDown ? pressedSprite : defaultSprite;
		}
	}
}
