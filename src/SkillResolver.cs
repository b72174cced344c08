/*
 * Resolves one use of a skill into changes on characters and a SkillResult for display.
 * ResolveEffects picks the effect list for the user's level of the chosen skill and asks
 * CalculateTargets for the target list and same-sized per-target arrays. It charges the AP and HP
 * costs, then rolls a hit for each target and applies each effect in order, building up display
 * text, damage and one buff. SkillResult carries those parallel arrays, indexed like Targets, back
 * to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Texts, IsHit, IsAffectedBySkill and Damages use the same indexing as Targets. TargetID is the
/// target mode from the first effect. IsAilments becomes true once any stun, poison or silence
/// lands on any target.
/// </summary>
public class SkillResult{
	public InGameCharacter User;
	public InGameCharacter[] Targets;
	public string[] Texts;
	public string SkillName;

	public bool[] IsAffectedBySkill;
	public bool[] IsHit;
	public int[] Damages;

	public int TargetID;

	public bool IsAilments;

	public SkillResult(){
		User = null;
		Targets = null;
		Texts = null;
		SkillName = string.Empty;
		TargetID = 0;
		IsAffectedBySkill = null;
		IsHit = null;
		Damages = null;
		IsAilments = false;
	}
}

public class SkillResolver{
	public SkillResolver(){
	}

	/// <summary>
	/// Returns null, without charging any cost, when no target is found. Skill levels are 1-based,
	/// so level 1 reads Effects[0]. skillIndex 0 selects Skill1Level and any other value selects
	/// Skill2Level. Characters are changed directly; the result only reports what happened.
	/// </summary>
	public static SkillResult ResolveEffects( InGameCharacter selectedTarget, InGameCharacter user, SkillData skill, int skillIndex){
		EffectData[] effects = skill.Effects[ (skillIndex == 0 ? user.Skill1Level : user.Skill2Level) - 1];

		EffectData[] effectsFront = effects;
		// EffectsBack holds the per-level effects used for targets whose Range is not 0;
		// Effects is used when Range is 0.
		EffectData[] effectsBack = skill.EffectsBack[(skillIndex == 0 ? user.Skill1Level : user.Skill2Level) - 1];

		InGameCharacter[] targets = null;
		string[] texts = null;
		bool[]   hits = null;
		bool[] affectedBySkill = null;
		int[] damages = null;

        // The target mode is read from the first effect only, so the whole skill shares one
        // targeting rule; the level's effect list must not be empty.
        int targetValue = effects[0].Target;
		
		InGameCharacter[] allies = user.Allies;
		InGameCharacter[] enemies = user.Enemies;

		//get targets
		CalculateTargets( user, targetValue, selectedTarget, ref targets, ref texts, ref hits, ref affectedBySkill, ref damages, ref allies, ref enemies);

		if( targets == null || targets.Length == 0)
			return null;

		// Costs are charged only after targets exist, so a skill with no valid target costs
		// nothing.
		user.ReduceAP( skill.APCost);

		int hpcost = 0;
		if( skill.HPCost > 0){
			// A percentage cost is taken from current health and floored. With 75 health and
			// HPCost 10, 750 / 100 = 7.5, which becomes 7.
			if( skill.isHPPercentage)
				hpcost = Mathf.FloorToInt( ((float)user.Health * skill.HPCost) / 100f);
			else
				hpcost = skill.HPCost;
			user.ReduceHealth( hpcost);
		}

		SkillResult result = new SkillResult();
		result.User = user;
		result.Targets = targets;
		result.SkillName = skill.Name;
        result.TargetID = targetValue;

		for(int i = 0; i < targets.Length; ++i){

			effects = targets[i].Range == ZenvonixConstants.RANGE_FRONT ? effectsFront : effectsBack;

            bool isHit = true;

            // Skills that cannot miss always hit; for the others, the chance comes from the user's
            // ApproxHit against this target.
            if (skill.CanMiss)
			    isHit = AzureRNG.TryChance( user.ApproxHit( targets[ i]));

			hits[i] = isHit;

			if( isHit){

				//Process effects
				Buff newBuff = new Buff();
				newBuff.buffName = skill.Name;

				for(int j = 0; j < effects.Length; ++j){
					switch( effects[j].ID){
					case ZenvonixConstants.EFFECT_HP:
						targets[i].RecoverHealth( (int) effects[j].Value);
						texts[i] += ZenvonixConstants.COLOR_GREEN + "HP " + effects[j].Value.ToString() + "\n";
						affectedBySkill[ i] = true;
						break;
					case ZenvonixConstants.EFFECT_AP:
						// AP is added by reducing it by the negated value.
						targets[i].ReduceAP( -(int) effects[j].Value);
						texts[i] += ZenvonixConstants.COLOR_BLUE + "AP " + effects[j].Value.ToString() + "\n";
						affectedBySkill[ i] = true;
						break;
					case ZenvonixConstants.EFFECT_CURE:
						int cureValue = (int)effects[j].Value;
						// A cure value of 999 calls CureAll; any other value is passed to Cure.
						if( cureValue == 999){
							targets[i].CureAll();
						}else{
							targets[i].Cure( cureValue);
						}
						texts[i] += "Cured\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_STUN:
						affectedBySkill[i] = true;
						// Value2 is the chance to try the stun. A failed roll adds no text, while
						// a successful roll that ApplyStun refuses shows IMMUNE. The target is
						// marked affected either way.
						if (AzureRNG.TryChance(effects[j].Value2))
						if( targets[i].ApplyStun( (int)effects[j].Value)){
								texts[i] += ZenvonixConstants.COLOR_YELLOW + "STUN" + "\n";
								result.IsAilments = true;
						}else{
							texts[i] += "IMMUNE" + "\n";
						}
						break;
					case ZenvonixConstants.EFFECT_DMG:
						int dmg = DamageCalculator.CalculateDamage( user.TotalDamage, effects[j].Value, targets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], targets[i].GetShield());
						// The affected flag is taken from health before this hit is subtracted.
						affectedBySkill[i] = targets[i].Health > 0;
						damages[i] = dmg;
						targets[i].ReduceHealth( dmg);
						texts[i] += ZenvonixConstants.COLOR_RED + dmg.ToString() + "\n";
						break;
					case ZenvonixConstants.EFFECT_ATKUP:
						newBuff.atk += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "DMG UP\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_REGEN_HP:
						newBuff.regenHP += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "Regeneration\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_COUNTER:
						newBuff.counter += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "Vengeance\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_POISON:
						affectedBySkill[i] = true;
						if (AzureRNG.TryChance(effects[j].Value2))
						if( targets[i].ApplyPoison( (int)effects[j].Value)){
								texts[i] += ZenvonixConstants.COLOR_YELLOW + "POISON" + "\n";
								result.IsAilments = true;
						}else{
							texts[i] += "IMMUNE" + "\n";
						}
						break;
					case ZenvonixConstants.EFFECT_ACCUP:
						newBuff.acc += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "ACC UP\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_SILENCE:
						affectedBySkill[i] = true;
						if (AzureRNG.TryChance(effects[j].Value2))
						if( targets[i].ApplySilence( (int)effects[j].Value)){
								texts[i] += ZenvonixConstants.COLOR_YELLOW + "SILENCE" + "\n";
								result.IsAilments = true;
						}else{
							texts[i] += "IMMUNE" + "\n";
						}
						break;
					case ZenvonixConstants.EFFECT_CRUP:
						newBuff.cr += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "CR UP\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_CDUP:
						newBuff.cd += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "CD UP\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_EVAUP:
						newBuff.eva += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "EVA UP\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_DRAINHP:
						// Drain uses the same damage formula as DMG and gives the user the full
						// amount dealt. Unlike DMG, it does not write into Damages.
						int lifesteal = DamageCalculator.CalculateDamage( user.TotalDamage, effects[j].Value, targets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], targets[i].GetShield());
						targets[i].ReduceHealth( lifesteal);
						texts[i] += ZenvonixConstants.COLOR_RED + lifesteal;
						affectedBySkill[i] = true;
						user.RecoverHealth( lifesteal);
						break;
					case ZenvonixConstants.EFFECT_AILMENT:
						affectedBySkill[i] = true;
						// Value is the success chance. On success, Random.Range(1, 4) returns 1, 2
						// or 3, and the AILMENTS constants decide which ailment that number picks.
						// Each ailment is applied with a fixed argument: 3 for poison, 2 for
						// silence and 1 for stun.
						bool isSuccess = AzureRNG.TryChance( effects[j].Value);
						if ( isSuccess)
						{
							int ailments = UnityEngine.Random.Range(1, 4);
                            switch (ailments)
                            {
                                case ZenvonixConstants.AILMENTS_POISON:
                                    if (targets[i].ApplyPoison(3))
                                    {
                                        texts[i] += ZenvonixConstants.COLOR_YELLOW + "POISON" + "\n";
                                        result.IsAilments = true;
                                    }
                                    else
                                    {
                                        texts[i] += "IMMUNE" + "\n";
                                    }
                                    break;
                                case ZenvonixConstants.AILMENTS_SILENCE:
                                    if (targets[i].ApplySilence(2))
                                    {
                                        texts[i] += ZenvonixConstants.COLOR_YELLOW + "SILENCE" + "\n";
                                        result.IsAilments = true;
                                    }
                                    else
                                    {
                                        texts[i] += "IMMUNE" + "\n";
                                    }
                                    break;
                                case ZenvonixConstants.AILMENTS_STUN:
                                    if (targets[i].ApplyStun(1))
                                    {
                                        texts[i] += ZenvonixConstants.COLOR_YELLOW + "STUN" + "\n";
                                        result.IsAilments = true;
                                    }
                                    else
                                    {
                                        texts[i] += "IMMUNE\n";
                                    }
                                    break;
                            }
						}					
						break;
					case ZenvonixConstants.EFFECT_DEFENSE:
						newBuff.shield += effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "SHIELD" + "\n";
						affectedBySkill[i] = true;
						break;
					case ZenvonixConstants.EFFECT_HEAL:
						// Heal scales with the user's damage. Value 50 with TotalDamage 120 gives
						// 0.5 * 120 = 60 HP; the cast truncates fractions toward zero.
						int addedHp = (int)((effects[j].Value / 100f) * user.TotalDamage);
						targets[i].RecoverHealth( addedHp);
						texts[i] += ZenvonixConstants.COLOR_GREEN + "HP " + addedHp + "\n";
						affectedBySkill[i] = true;
						break;
					}
				}
					
				//Apply buffs
				if( newBuff.IsActive()){
					// The buff is applied only when IsActive reports something set, and the HP
					// cost text is added only in that case.
					targets[i].ApplyBuff( newBuff);
					if( hpcost > 0)
						texts[i] += "HP - " + hpcost;
				}

			}else{
				//MISS RESULT IN ALL ASPECT
				texts[i] = ZenvonixConstants.TEXT_MISS;
				affectedBySkill[i] = true;
			}
		}
			
		result.Texts = texts;
		result.IsHit = hits;
		result.IsAffectedBySkill = affectedBySkill;
		result.Damages = damages;

		return result;
	}

	/// <summary>
	/// Builds the target list for a target mode and replaces every per-target array with a new one
	/// of the same length, so indices line up in ResolveEffects. An unknown mode yields empty
	/// arrays. allies and enemies are passed by ref but never reassigned here.
	/// </summary>
	static void CalculateTargets( InGameCharacter user, int target, InGameCharacter selectedTarget, ref InGameCharacter[] targets, ref string[] textLabels, ref bool[] isHit, ref bool[] isAffected,
	                              ref int[] damages, ref InGameCharacter[] allies, ref InGameCharacter[] enemies){


		List<InGameCharacter> picked = new List<InGameCharacter>();

		switch( target){
		case ZenvonixConstants.TARGET_SELF:
		case ZenvonixConstants.TARGET_ENEMY:
		case ZenvonixConstants.TARGET_ALLY:
			// Single-target modes use the selected character as given, with no exist or dead
			// check.
			picked.Add( selectedTarget);
			break;
		case ZenvonixConstants.TARGET_ALLIES:
		case ZenvonixConstants.TARGET_ENEMIES:
			foreach( InGameCharacter unit in (target == ZenvonixConstants.TARGET_ALLIES ? allies : enemies)){
				if( unit.IsExist && !unit.IsDead && unit.Range != ZenvonixConstants.RANGE_RESERVE)
					picked.Add( unit);
			}
			break;
		case ZenvonixConstants.TARGET_ENEMYROW:
			// The enemy array is read as four slots, where 0 and 2 form one row and 1 and 3 the
			// other. A selected index of 3 gives 3 % 2 = 1, picking slots 1 and 3. The row's first
			// slot is always added, and only its partner is checked for existing and alive. If the
			// selected target is not found, rowIndex stays -1; in C#, -1 % 2 is -1, so row 1 is
			// used.
			int rowIndex = -1;
			for( int i = 0; i < enemies.Length; i++){
				if(enemies[i] == selectedTarget){
					rowIndex = i;
					break;
				}
			}
			
			if( rowIndex % 2 == 0){
				rowIndex = 0;
			}else{
				rowIndex = 1;
			}
			
			picked.Add(enemies[rowIndex]);
			InGameCharacter rowPartner = enemies[rowIndex + 2];
			if( rowPartner.IsExist && !rowPartner.IsDead)
				picked.Add(rowPartner);
			
			break;
			
		case ZenvonixConstants.TARGET_ENEMYCOLUMN:
			// Columns pair slot 0 with 1 and slot 2 with 3, so a selected index below 2 gives
			// column 0 and any other gives column 2. A target that is not found (-1) counts as
			// below 2.
			int columnIndex = -1;

			for(int i = 0; i < enemies.Length; i++){
				if( enemies[i] == selectedTarget){
					columnIndex = i;
					break;
				}
			}
			
			if( columnIndex < 2){
				columnIndex = 0;
			}else{
				columnIndex = 2;
			}
			
			picked.Add(enemies[columnIndex]);

			InGameCharacter columnPartner = enemies[columnIndex + 1];
			if( columnPartner.IsExist && !columnPartner.IsDead)
				picked.Add(columnPartner);
			
			break;
		case ZenvonixConstants.TARGET_ENEMIES_RANDOM3:

			InGameCharacter[] targetable = enemies.Where(e => e.Range != ZenvonixConstants.RANGE_RESERVE && e.IsExist && !e.IsDead).ToArray();
			// Three picks are made with repeats allowed, so one enemy can be hit more than once;
			// an empty targetable list gives no target.
			for( int i = 0; i < 3 && targetable.Length > 0; i++){
				int index = AzureRNG.PickRandomIndex( targetable.Length);
				picked.Add(targetable[index]);
			}
			
			break;
		}
		
		// Texts start as null; the += appends in ResolveEffects treat null as an empty string.
		targets = picked.ToArray();
		isAffected = new bool[ targets.Length];
		textLabels = new string[ targets.Length];
		isHit = new bool[ targets.Length];
		damages = new int[ targets.Length];
		
		
		for( int i = 0; i < damages.Length; ++i){
			damages[i] = 0;
		}
	}
}
