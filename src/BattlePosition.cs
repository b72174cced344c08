using UnityEngine;

/// <summary>
/// One of the six slots of a side, on layer "BattlePosition" with a collider so an ally can be
/// dropped onto it while arranging. Slots 0 to 3 are the front and back rows, 4 and 5 the
/// reserve. The unit standing on it is set through InGameCharacter.Position.
/// </summary>
public class BattlePosition : MonoBehaviour
{
	/// <summary>
	/// The row of the slot; the numbers are the unit's Range (ZenvonixConstants.RANGE_*).
	/// </summary>
	public enum RANGE
	{
		FRONT	= 0,
		BACK	= 1,
		RESERVE	= 2,
	}

	public RANGE range;

	/// <summary>
	/// The row as a number, the same as the Range of the unit standing here.
	/// </summary>
	public int Range
	{
		get { return (int)range; }
	}

	private InGameCharacter character;

	/// <summary>
	/// The unit on this slot. Only InGameCharacter.Position sets it, so slot and unit always point
	/// at each other.
	/// </summary>
	public InGameCharacter Character
	{
		get { return character; }
		set { character = value; }
	}
}
