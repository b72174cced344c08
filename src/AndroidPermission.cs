/*
 * Asks for the READ_PHONE_STATE permission at startup if it is not already granted. Start checks
 * it, shows an explanation dialog, and subscribes to both the dialog result and the permission
 * manager's completion event. A YES answer sends the runtime request. The completion handler logs
 * the state of each requested permission and then whether this one ended up granted.
 */
using UnityEngine;

using System.Collections.Generic;

public class AndroidPermission : MonoBehaviour {

	AndroidDialog dialog;

	// Use this for initialization
	void Start () {

		bool state = PermissionsManager.IsPermissionGranted(
			AN_Permission.READ_PHONE_STATE
			);

		if(state == false) {

			//requred permission 
			dialog = AndroidDialog.Create("Permission", "For better user experience, Zenvonix : Defense Warlords would need to be able to read you phone state");

			// The completion event is static, so this subscription must be removed in OnDestroy or
			// the event keeps a reference to this component after it is destroyed.
			PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;

			dialog.ActionComplete += Dialog_ActionComplete;

		}else{

			Debug.Log ("Permission Granted.");
		}
	
	}

	void OnDestroy(){
		PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;
	}

	void Dialog_ActionComplete (AndroidDialogResult result)
	{
		// Any other answer sends no request and leaves the permission as it was.
		if(result == AndroidDialogResult.YES) {

			PermissionsManager.Instance.RequestPermissions(new AN_Permission[] {
				AN_Permission.READ_PHONE_STATE
			});

		}
	}

	void HandleActionPermissionsRequestCompleted (AN_GrantPermissionsResult res)
	{
		//just printing out permissions that we have request and their state
		foreach(KeyValuePair<AN_Permission, AN_PermissionState> pair in res.RequestedPermissionsState) {
			Debug.Log(pair.Key.ToString() + " / " + pair.Value.ToString());
		}

		// The check is made again instead of reading the result's dictionary, so it reflects the
		// manager's current view.
		bool state = PermissionsManager.IsPermissionGranted(
			AN_Permission.READ_PHONE_STATE
			);

		if(state == true) {
			Debug.Log ("AFTER  = READ_PHONE_STATE Granted");
		} else {
			Debug.Log ("AFTER  = READ_PHONE_STATE Denied");
		}
	}
}
