// Stand-in for the Android Native plugin's permissions: the system request is a prompt answered YES (grant) or NO (deny).
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class PermissionsManager : Singleton<PermissionsManager>
{
	public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

	// Granted permissions live on the kept singleton object, so a fresh engine starts with none.
	private readonly HashSet<AN_Permission> granted = new HashSet<AN_Permission>();

	public static bool IsPermissionGranted(AN_Permission permission)
	{
		return Instance.granted.Contains(permission);
	}

	/// <summary>
	/// Asks for the permissions as one prompt; YES grants them all, NO denies them all, then
	/// ActionPermissionsRequestCompleted is raised with their states.
	/// </summary>
	public void RequestPermissions(AN_Permission[] permissions)
	{
		string[] names = new string[permissions.Length];
		for (int i = 0; i < permissions.Length; i++)
			names[i] = permissions[i].ToString();
		AndroidNativePrompts.Push("Permission request", "Allow " + string.Join(", ", names) + "?", new string[] { "YES", "NO" }, delegate(string choice)
		{
			AN_PermissionState state = choice == "YES" ? AN_PermissionState.GRANTED : AN_PermissionState.DENIED;
			AN_GrantPermissionsResult result = new AN_GrantPermissionsResult();
			foreach (AN_Permission permission in permissions)
			{
				if (state == AN_PermissionState.GRANTED)
					granted.Add(permission);
				else
					granted.Remove(permission);
				result.RequestedPermissionsState[permission] = state;
			}
			if (ActionPermissionsRequestCompleted != null)
				ActionPermissionsRequestCompleted(result);
		});
	}
}
