using System.Collections.Generic;

/// <summary>
/// Names of the sounds that the code picks from tables rather than spelling out. The names are
/// what AzureSoundManager2D is asked to play.
/// </summary>
public static class ZenvonixSounds
{
	public enum Button
	{
		Button1,
		Button2,
		Button3,
	}

	public static readonly Dictionary<Button, string> ButtonNames = new Dictionary<Button, string>
	{
		{Button.Button1, "SFX_Button1"},
		{Button.Button2, "SFX_Button2"},
		{Button.Button3, "SFX_Button3"},
	};

	/// <summary>
	/// World-map music per campaign stage, the values Data.GetLastStage returns (TUTORIAL to
	/// BOSS1). DUNGEON has no world map and no entry.
	/// </summary>
	public static readonly Dictionary<ZenvonixConstants.STAGES, string> STAGE_BGM = new Dictionary<ZenvonixConstants.STAGES, string>
	{
		{ZenvonixConstants.STAGES.TUTORIAL,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE1,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE2,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE3,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE4,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE5,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE6,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE7,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE8,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE9,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE10,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE11,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.STAGE12,	"Zenvonix - World Map"},
		{ZenvonixConstants.STAGES.BOSS1,	"Zenvonix - World Map"},
	};

	/// <summary>
	/// Played when a fortress of that kind is selected on the world map.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, string> CastleSounds = new Dictionary<FORTRESS_TYPE, string>
	{
		{FORTRESS_TYPE.CAPITAL,		"SFX_CastleCapital"},
		{FORTRESS_TYPE.GOLD,		"SFX_CastleGold"},
		{FORTRESS_TYPE.STONE,		"SFX_CastleStone"},
		{FORTRESS_TYPE.SPECIAL,		"SFX_CastleSpecial"},
		{FORTRESS_TYPE.STRONGHOLD,	"SFX_CastleStronghold"},
	};

	/// <summary>
	/// Normal attack sound per unit id (ZenvonixConstants.UNIT_ID 1 to 27). Each unit uses the
	/// sound of its hit kind in ZenvonixConstants.SPLASH_NAME: melee, ranged or magic.
	/// </summary>
	public static readonly Dictionary<int, string> UnitAttackSFX = new Dictionary<int, string>
	{
		{1,		"SFX_AttackMelee"},
		{2,		"SFX_AttackRanged"},
		{3,		"SFX_AttackMagic"},
		{4,		"SFX_AttackMelee"},
		{5,		"SFX_AttackMelee"},
		{6,		"SFX_AttackRanged"},
		{7,		"SFX_AttackMagic"},
		{8,		"SFX_AttackMelee"},
		{9,		"SFX_AttackMelee"},
		{10,	"SFX_AttackMelee"},
		{11,	"SFX_AttackRanged"},
		{12,	"SFX_AttackRanged"},
		{13,	"SFX_AttackMelee"},
		{14,	"SFX_AttackMelee"},
		{15,	"SFX_AttackMagic"},
		{16,	"SFX_AttackMagic"},
		{17,	"SFX_AttackMelee"},
		{18,	"SFX_AttackMelee"},
		{19,	"SFX_AttackRanged"},
		{20,	"SFX_AttackMelee"},
		{21,	"SFX_AttackMelee"},
		{22,	"SFX_AttackMelee"},
		{23,	"SFX_AttackMelee"},
		{24,	"SFX_AttackMelee"},
		{25,	"SFX_AttackMelee"},
		{26,	"SFX_AttackMagic"},
		{27,	"SFX_AttackMelee"},
	};
}
