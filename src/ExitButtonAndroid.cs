/*
 * Exit button for the Android back key: Click turns off the back-button controller and opens a
 * quit confirmation dialog. YES quits the application and NO turns the controller back on.
 */
using UnityEngine;

public class ExitButtonAndroid : BaseButtonZenvonix
{	
	private AndroidDialog dialog;

	private void OnClick () 
	{
		AndroidBackButtonController.instance.isActive = false;
		dialog = AndroidDialog.Create("Notice", "Are you sure want to quit the game?");
		dialog.ActionComplete += new System.Action<AndroidDialogResult>(this.OnDialogClose);
	}
	
	private void OnDialogClose(AndroidDialogResult result)
	{
		// The handler is removed before the result is handled; any result other than YES or NO
		// leaves the controller inactive.
		dialog.ActionComplete -= new System.Action<AndroidDialogResult>(this.OnDialogClose);
		
		switch (result) 
		{
		case AndroidDialogResult.YES:
			Application.Quit();
			break;
		case AndroidDialogResult.NO:
			AndroidBackButtonController.instance.isActive = true;
			break;
		}
	}
	
	public override void Click()
	{
		OnClick();
	}
	
	void OnEnable()
	{
		AssignButton();
	}
	
	void OnDisable()
	{
		ReleaseButton();
	}
	
}
