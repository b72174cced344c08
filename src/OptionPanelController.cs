/*
 * Toggles the options panel object and loads the main menu scene, saving the world first only when
 * asked.
 */
using UnityEngine;

[AddComponentMenu("World/OptionPanelController")]
public class OptionPanelController : WorldManager
{
	public GameObject OptionPanel;

	protected override void Start ()
	{
	}

	public void Show()
	{
		OptionPanel.SetActive(true);
	}

	public void UnShow()
	{
		OptionPanel.SetActive(false);
	}

	public void GoToMainMenu(bool save)
	{
		if( save )
			world.SaveWorld();
		LoadingController.LoadLevel(ZenvonixConstants.SCENE_MAINMENU);
	}
}
