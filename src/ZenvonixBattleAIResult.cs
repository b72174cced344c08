/// <summary>
/// One enemy turn as chosen by ZenvonixBattleAI: exactly one of the three is set. The attack and
/// skill have already been resolved; the reorganize has already moved the units' positions and
/// only waits to be played.
/// </summary>
public class ZenvonixBattleAIResult
{
	public AttackResult attackResult;
	public SkillResult skillResult;
	public OrganizeResult organizeResult;
}
