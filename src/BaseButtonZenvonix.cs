/*
 * Base for buttons registered with the Android back-button controller: subclasses call
 * AssignButton and ReleaseButton, which do nothing while the controller instance is null, and
 * override the empty Click.
 */
using UnityEngine;

public class BaseButtonZenvonix : MonoBehaviour {
	
	#region android button
	protected void AssignButton()
	{
		if(AndroidBackButtonController.instance != null)
			AndroidBackButtonController.instance.AssignButton(this);
	}
	
	protected void ReleaseButton()
	{
		if(AndroidBackButtonController.instance != null)
			AndroidBackButtonController.instance.ReleaseButton(this);
	}
	
	public virtual void Click()
	{
		
	}
	#endregion
}
