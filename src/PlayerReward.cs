using System;

/// <summary>
/// One wave reward of the dungeon screen, set in the inspector: reached when the best wave is at
/// least Requirement, it grants a chest (RewardValue is a ZenvonixConstants.CHEST value, 6 being
/// the mystery box) or a hero (RewardValue is the hero's unit id).
/// </summary>
[Serializable]
public class PlayerReward
{
	public enum Type
	{
		Equipment,
		Hero
	}

	/// <summary>
	/// The wave that has to be reached before the reward can be claimed.
	/// </summary>
	public int Requirement;

	/// <summary>
	/// Shown in the reward list until the reward is claimed.
	/// </summary>
	public string RewardName;

	public Type RewardType;

	public int RewardValue;
}
