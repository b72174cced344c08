using UnityEngine;

/// <summary>
/// One row of the equipment table ("Data/DB - EquipmentDB"). Id 0 is the empty slot: a hero whose
/// saved equipment is 0 wears nothing. Stats are bonuses added to the wearer; a stat of 0 is not
/// shown.
/// </summary>
public class EquipmentData
{
	public int ID;
	/// <summary>
	/// Lower-case name; the sprite is "&lt;Name&gt;.psd" in the atlas AtlasName.
	/// </summary>
	public string Name;
	/// <summary>
	/// The atlas holding the sprite, loaded as Resources "Atlas/&lt;AtlasName&gt;".
	/// </summary>
	public string AtlasName;
	/// <summary>
	/// One of ZenvonixConstants.RARITY_* (1 to 7); 0 for the empty slot.
	/// </summary>
	public int Rarity;

	public int Damage;
	public int HP;
	public int AP;
	public int RegenAP;
	public float Evasion;
	public float Accuracy;
	/// <summary>
	/// Critical rate bonus, in percent.
	/// </summary>
	public float CR;
	/// <summary>
	/// Critical damage bonus, in percent.
	/// </summary>
	public float CD;

	public bool AntiStun;
	public bool AntiPoison;
	public bool AntiSilence;
}
