using UnityEngine;

/// <summary>
/// Battle constants shared by the units on both sides.
/// </summary>
public class CombatCharacter
{
	/// <summary>
	/// The rows a unit can stand in, as plain ints so they compare straight with
	/// InGameCharacter.Range: F is the front row (0) and R the reserve (2), the values of
	/// ZenvonixConstants.RANGE_FRONT and RANGE_RESERVE.
	/// </summary>
	public static class CHARACTER_RANGE
	{
		public const int F = ZenvonixConstants.RANGE_FRONT;
		public const int R = ZenvonixConstants.RANGE_RESERVE;
	}
}
