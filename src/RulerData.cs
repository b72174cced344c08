using UnityEngine;

/// <summary>
/// One ruler's starting group of forts on a stage map, set on the stage prefab's StageData.
/// The first fort of the group becomes the ruler's capital.
/// </summary>
[System.Serializable]
public class RulerData
{
	public Fortress[] fortresses;
	/// <summary>
	/// The rank of the equipment a computer ruler's heroes get, 1-based: rank 1 draws from
	/// ZenvonixData.Equipments[0].
	/// </summary>
	public int weaponRank = 1;
}
