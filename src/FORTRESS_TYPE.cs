/// <summary>
/// Kind of a fortress. Saved as its number (Communicator.Save, Fortress.ToString), so the values
/// are fixed: a new kind goes at the end with the next number.
/// </summary>
public enum FORTRESS_TYPE
{
	CAPITAL		= 0,
	GOLD		= 1,
	STONE		= 2,
	SPECIAL		= 3,
	STRONGHOLD	= 4,
}
