/// <summary>
/// A ruler's hero with the equipment it wears, how often it fell and the lives it has left.
/// A struct: callers copy it out, change the copy and assign it back. The default value
/// (new HeroPair()) has hero id 0, which matches no unit, and stands for "no hero".
/// </summary>
public struct HeroPair
{
	public int heroID;
	public int equipID;
	public int deathCount;
	public int life;

	/// <summary>
	/// A hero starts with ZenvonixConstants.HERO_MAX_LIFE lives, whatever its death count.
	/// </summary>
	public HeroPair(int heroID, int equipID, int deathCount)
	{
		this.heroID = heroID;
		this.equipID = equipID;
		this.deathCount = deathCount;
		life = ZenvonixConstants.HERO_MAX_LIFE;
	}

	/// <summary>
	/// A hero with no life left is out of the ruler's army until revived.
	/// </summary>
	public bool IsDead()
	{
		return life <= 0;
	}

	/// <summary>
	/// Reviving gets dearer with each death: the first death costs HERO_REVIVE_COST[0], the n-th
	/// HERO_REVIVE_COST[n - 1], and a count past the end of the table HERO_REVIVE_COST_MAX.
	/// </summary>
	public Resource ReviveCost
	{
		get
		{
			int index = deathCount - 1;
			if (index < 0)
				index = 0;
			if (index >= ZenvonixConstants.HERO_REVIVE_COST.Length)
				return ZenvonixConstants.HERO_REVIVE_COST_MAX;
			return ZenvonixConstants.HERO_REVIVE_COST[index];
		}
	}
}
