using UnityEngine;

/// <summary>
/// One effect of a skill level (SkillData.Effects / EffectsBack) or of an item (ItemData.Effect).
/// ID is one of ZenvonixConstants.EFFECT_* and Target one of ZenvonixConstants.TARGET_*; only the
/// first effect's Target is read for the whole list. Value is the amount (HP, AP, percent of the
/// user's damage, buff size, ailment length in turns, cure kind with 999 for all); Value2 is the
/// second number: the chance in percent of an ailment, or a buff's length in turns.
/// </summary>
public class EffectData
{
	public int ID;
	public int Target;
	public float Value;
	public float Value2;
}
