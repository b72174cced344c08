using UnityEngine;

/// <summary>
/// One row of the rank table ("Data/DB - RankDB"): the player's rank is the highest one whose
/// RequiredEXP the player's EXP has reached. Ids run 1 to N in ascending RequiredEXP.
/// </summary>
public class RankData
{
	/// <summary>
	/// The stat bonus a rank gives to the player's units.
	/// </summary>
	public struct RankBonus
	{
		public int HP;
		public int DMG;
		public float EVA;
		public float ACC;
	}

	public int ID;
	public int RequiredEXP;
	public string TitleName;
	public RankBonus Bonus;
}
