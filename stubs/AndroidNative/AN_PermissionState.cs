// Stand-in for the Android Native plugin's permission state.
public enum AN_PermissionState
{
	GRANTED,
	DENIED
}
