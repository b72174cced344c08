using UnityEngine;

/// <summary>
/// The permanent stat boosts bought in the main menu.
/// </summary>
public class UpgradeBonus
{
	public enum STATS
	{
		HP,
		DMG,
		EVA,
		ACC
	}
}
