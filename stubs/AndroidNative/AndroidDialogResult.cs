// Stand-in for the Android Native plugin's popup result: the answers a dialog or rate popup closes with.
public enum AndroidDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
