/*
 * Sends its configured action to the option panel, which is found once and shared by all buttons.
 * Resume hides the panel, Option shows it, MainMenuNoSave plays a sound and leaves without saving,
 * and MainMenu opens the exit prompt after the tutorial; BGM and SFX do nothing.
 */
using UnityEngine;

[AddComponentMenu("World/OptionButton")]
public class OptionButton : BaseButtonZenvonix
{	
	public enum ACTION {Resume, Option, MainMenu, BGM, SFX, MainMenuNoSave};
	static OptionPanelController option;

	public ACTION action;

	void Awake()
	{
		// Only the first Awake searches the scene; later buttons reuse the static reference.
		if(!option)
		{
			option = FindObjectOfType(typeof(OptionPanelController)) as OptionPanelController;
		}
	}
	
	void Start()
	{
	}
	
	void OnClick()
	{
		switch(action)
		{
		case ACTION.Resume:
			option.UnShow();
			break;
		case ACTION.MainMenu:
			if(Data.IsFinishedTutorial())
				ExitController.Instance.Show();
			break;
		case ACTION.MainMenuNoSave:
			AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2]);
			option.GoToMainMenu(false);
			break;
		case ACTION.BGM:
			break;
		case ACTION.SFX:
			break;
		case ACTION.Option:
			option.Show();
			break;
		}
	}

	public override void Click ()
	{
		OnClick();
	}

	void OnEnable() 
	{
		// Only the MainMenu button registers with the base button handling while enabled.
		if(action == ACTION.MainMenu)
		{
			AssignButton();
		}
	}

	void OnDisable()
	{
		if(action == ACTION.MainMenu)
		{
			ReleaseButton();
		}
	}

}
