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
}
