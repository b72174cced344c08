// Stand-in for the Android Native plugin's permission names.
public enum AN_Permission
{
	READ_PHONE_STATE
}
