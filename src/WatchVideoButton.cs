/*
 * A button that raises the static ButtonPressed event with its ACTION and plays a click sound.
 */
using UnityEngine;

public class WatchVideoButton : MonoBehaviour 
{
	public enum ACTION 
	{
		SHOW,
		HIDE,
		WATCHVIDEO
	};
	public static event System.Action<ACTION> ButtonPressed;
	
	public ACTION action;
	
	void Start()
	{
	}
	
	void OnEnable()
	{
		// Hides itself until the tutorial is finished, and also once a video has been watched.
		if (!Data.IsFinishedTutorial())
		{
			gameObject.SetActive (false);
			return;
		}
		AzureVideoAdsController vid = FindObjectOfType<AzureVideoAdsController>();
		if(vid != null)
		{
			gameObject.SetActive(!vid.WatchedVideo);
		}
	}
	
	void OnClick()
	{
		if(ButtonPressed != null) ButtonPressed(action);
		AzureSoundManager2D.PlaySFX ("SFX_IngameCommand");
	}
	public void Disable()
	{
		GetComponent<UIButton> ().isEnabled = false;
	}
}
