// Stand-in for the Android Native plugin's permission request result: the state of each requested permission.
using System.Collections.Generic;

public class AN_GrantPermissionsResult
{
	public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState = new Dictionary<AN_Permission, AN_PermissionState>();
}
