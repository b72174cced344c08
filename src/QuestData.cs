/// <summary>
/// One quest of the quest table (ZenvonixData.QuestDictionary, keyed by ZenvonixConstants.QUEST):
/// the reward a won quest battle pays, by quest level (0-based, Communicator.QuestLevel).
/// </summary>
public class QuestData
{
	public BattleReward[] Reward;

	public QuestData(BattleReward[] Reward)
	{
		this.Reward = Reward;
	}
}
