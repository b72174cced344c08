using System.Collections.Generic;
using System.Linq;
using UnityEngine;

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
	/// Levels are 1-based, so the effect table for level N sits at index N-1; a level of 0 would
	/// index out of range.
	/// </summary>
	public static SkillResult ResolveEffects( InGameCharacter selectedTarget, InGameCharacter user, SkillData skill, int skillIndex){
		EffectData[] effects = skill.Effects[ (skillIndex == 0 ? user.Skill1Level : user.Skill2Level) - 1];

		EffectData[] effectsSkill = effects;
		// EffectsBack holds the per-level effects used for targets whose Range is not 0;
		// EffectsSkill is used when Range is 0.
		EffectData[] effectsSupport = skill.EffectsBack[(skillIndex == 0 ? user.Skill1Level : user.Skill2Level) - 1];

		InGameCharacter[] targets = null;
		string[] texts = null;
		bool[]   hits = null;
		bool[] affectedBySkill = null;
		int[] damages = null;

        // The target pattern is read from the first effect of the current level only; every later
        // effect shares the same target set.
        int targetValue = effects[0].Target;
		
		InGameCharacter[] allies = user.Allies;
		InGameCharacter[] enemies = user.Enemies;

		//get targets
		CalculateTargets( user, targetValue, selectedTarget, ref targets, ref texts, ref hits, ref affectedBySkill, ref damages, ref allies, ref enemies);

		// No targets means the skill is not used, so neither AP nor HP is paid.
		if( targets == null || targets.Length == 0)
			return null;

		// Costs are paid after targets are known but before any roll, so a skill that misses
		// everyone is still paid for.
		user.ReduceAP( skill.APCost);

		int hpcost = 0;
		if( skill.HPCost > 0){
			if( skill.isHPPercentage)
				hpcost = Mathf.FloorToInt( ((float)user.Health * (float)skill.HPCost) / (float)(100));
			else
				hpcost = skill.HPCost;
			user.ReduceHealth( hpcost);
		}

		SkillResult result = new SkillResult();
		result.User = user;
		result.Targets = targets;
		result.SkillName = skill.Name;
        result.TargetID = targetValue;

		// Each target is rolled and processed on its own; one miss does not stop the rest.
		for(int i = 0; i < targets.Length; ++i){

			effects = targets[i].Range == 0 ? effectsSkill : effectsSupport;

            bool isHit = true;

            if (skill.CanMiss)
			    isHit = AzureRNG.TryChance( user.ApproxHit( targets[ i]));

			hits[i] = isHit;

			if( isHit){

				//Process effects
				Buff newBuff = new Buff();
				newBuff.buffName = skill.Name;

				for(int j = 0; j < effects.Length; ++j){
					switch( effects[j].ID){
					case 1:
						targets[i].RecoverHealth( (int) effects[j].Value);
						texts[i] += "^g6e6f5c3f" + "HP " + effects[j].Value.ToString() + "\n";
						affectedBySkill[ i] = true;
						break;
					case 2:
						// Negative reduction is used to restore AP.
						targets[i].ReduceAP( -(int) effects[j].Value);
						texts[i] += "^g5cff0aff" + "AP " + effects[j].Value.ToString() + "\n";
						affectedBySkill[ i] = true;
						break;
					case 3:
						int cureValue = (int)effects[j].Value;
						// A cure value of 999 removes every ailment instead of one kind.
						if( cureValue == 999){
							targets[i].CureAll();
						}else{
							targets[i].Cure( cureValue);
						}
						texts[i] += "Cured\n";
						affectedBySkill[i] = true;
						break;
					case 4:
						affectedBySkill[i] = true;
						// Value2 is the chance of applying the stun and Value its length; a failed
						// roll adds no text at all, while an immune target shows IMMUNE.
						if (AzureRNG.TryChance(effects[j].Value2))
						if( targets[i].ApplyStun( (int)effects[j].Value)){
								texts[i] += "^gFeaffe6f" + "STUN" + "\n";
								result.IsAilments = true;
						}else{
							texts[i] += "IMMUNE" + "\n";
						}
						break;
					case 5:
						int dmg = DamageCalculator.CalculateDamage( user.TotalDamage, effects[j].Value, targets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], targets[i].GetShield());
						// Taken before damage is applied, so a target alive at this point is
						// flagged even if the hit kills it.
						affectedBySkill[i] = targets[i].Health > 0 ? true : false;
						damages[i] = dmg;
						targets[i].ReduceHealth( dmg);
						texts[i] += "^ge55fe22f" + dmg.ToString() + "\n";
						break;
					case 6:
						newBuff.atk += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "DMG UP\n";
						affectedBySkill[i] = true;
						break;
					case 7:
						newBuff.regenHP += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "Regeneration\n";
						affectedBySkill[i] = true;
						break;
					case 8:
						newBuff.counter += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "Vengeance\n";
						affectedBySkill[i] = true;
						break;
					case 9:
						affectedBySkill[i] = true;
						if (AzureRNG.TryChance(effects[j].Value2))
						if( targets[i].ApplyPoison( (int)effects[j].Value)){
								texts[i] += "^gFeaffe6f" + "POISON" + "\n";
								result.IsAilments = true;
						}else{
							texts[i] += "IMMUNE" + "\n";
						}
						break;
					case 10:
						newBuff.acc += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "ACC UP\n";
						affectedBySkill[i] = true;
						break;
					case 11:
						affectedBySkill[i] = true;
						if (AzureRNG.TryChance(effects[j].Value2))
						if( targets[i].ApplySilence( (int)effects[j].Value)){
								texts[i] += "^gFeaffe6f" + "SILENCE" + "\n";
								result.IsAilments = true;
						}else{
							texts[i] += "IMMUNE" + "\n";
						}
						break;
					case 12:
						newBuff.cr += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "CR UP\n";
						affectedBySkill[i] = true;
						break;
					case 13:
						newBuff.cd += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "CD UP\n";
						affectedBySkill[i] = true;
						break;
					case 14:
						newBuff.eva += (int)effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "EVA UP\n";
						affectedBySkill[i] = true;
						break;
					case 15:
						int lifesteal = DamageCalculator.CalculateDamage( user.TotalDamage, effects[j].Value, targets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], targets[i].GetShield());
						targets[i].ReduceHealth( lifesteal);
						// Lifesteal text has no trailing newline, so the next effect's text runs
						// on the same line.
						texts[i] += "^ge55fe22f" + lifesteal;
						affectedBySkill[i] = true;
						user.RecoverHealth( lifesteal);
						break;
					case 16:
						affectedBySkill[i] = true;
						bool isSuccess = AzureRNG.TryChance( effects[j].Value);
						if ( isSuccess)
						{
							// Random.Range with ints excludes the upper bound, so this picks 1, 2
							// or 3 with equal odds.
							int ailments = UnityEngine.Random.Range(1, 4);
                            switch (ailments)
                            {
                                case 1:
                                    if (targets[i].ApplyPoison(3))
                                    {
                                        texts[i] += "^gFeaffe6f" + "POISON" + "\n";
                                        result.IsAilments = true;
                                    }
                                    else
                                    {
                                        texts[i] += "IMMUNE" + "\n";
                                    }
                                    break;
                                case 2:
                                    if (targets[i].ApplySilence(2))
                                    {
                                        texts[i] += "^gFeaffe6f" + "SILENCE" + "\n";
                                        result.IsAilments = true;
                                    }
                                    else
                                    {
                                        texts[i] += "IMMUNE" + "\n";
                                    }
                                    break;
                                case 3:
                                    if (targets[i].ApplyStun(1))
                                    {
                                        texts[i] += "^gFeaffe6f" + "STUN" + "\n";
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
					case 17:
						newBuff.shield += effects[j].Value;
						newBuff.duration = (int) effects[j].Value2;
						texts[i] += "SHIELD" + "\n";
						affectedBySkill[i] = true;
						break;
					case 18:
						// Heal scales with the user's damage, e.g. Value 50 and TotalDamage 120
						// give 60 HP.
						int addedHp = (int)((effects[j].Value / 100f) * (float)user.TotalDamage);
						targets[i].RecoverHealth( addedHp);
						texts[i] += "^g6e6f5c3f" + "HP " + addedHp + "\n";
						affectedBySkill[i] = true;
						break;
					}
				}
					
				//Apply buffs
				if( newBuff.IsActive()){
					targets[i].ApplyBuff( newBuff);
					// The HP cost line is shown only on targets that also received a buff.
					if( hpcost > 0)
						texts[i] += "HP - " + hpcost;
				}

			}else{
				//MISS RESULT IN ALL ASPECT
				texts[i] = "^gffffcccf" + "MISS";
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
	/// Builds the target list for a pattern and allocates the per-target result arrays at the same
	/// length.
	/// </summary>
	static void CalculateTargets( InGameCharacter user, int target, InGameCharacter selectedTarget, ref InGameCharacter[] targets, ref string[] textLabels, ref bool[] isHit, ref bool[] isAffected,
	                              ref int[] damages, ref InGameCharacter[] allies, ref InGameCharacter[] enemies){


		List<InGameCharacter> temp = new List<InGameCharacter>();

		switch( target){
		case 1:
		case 3:
		case 6:
			temp.Add( selectedTarget);
			break;
		case 2:
		case 4:
			foreach( InGameCharacter ally in (target == 2 ? allies : enemies)){
				// Range 2 units are never picked by the group patterns.
				if( ally.IsExist && !ally.IsDead && ally.Range != 2)
					temp.Add( ally);
			}
			break;
		case 5:
			int rowIndex = -1;
			for( int i = 0; i < enemies.Length; i++){
				if(enemies[i] == selectedTarget){
					rowIndex = i;
					break;
				}
			}
			
			// Even slots form one row and odd slots the other, so the row is slot 0 and 2, or slot
			// 1 and 3. A selected target not found gives -1, which also falls to row 1.
			if( rowIndex % 2 == 0){
				rowIndex = 0;
			}else{
				rowIndex = 1;
			}
			
			temp.Add(enemies[rowIndex]);
			InGameCharacter tempChara = enemies[rowIndex + 2];
			// The front slot is always added; the slot two places behind only when alive and
			// present.
			if( tempChara.IsExist && !tempChara.IsDead)
				temp.Add(tempChara);
			
			break;
			
		case 8:
			int columnIndex = -1;

			for(int i = 0; i < enemies.Length; i++){
				if( enemies[i] == selectedTarget){
					columnIndex = i;
					break;
				}
			}
			
			// Slots 0 and 1 form one column and 2 and 3 the other.
			if( columnIndex < 2){
				columnIndex = 0;
			}else{
				columnIndex = 2;
			}
			
			temp.Add(enemies[columnIndex]);

			InGameCharacter temp2 = enemies[columnIndex + 1];
			if( temp2.IsExist && !temp2.IsDead)
				temp.Add(temp2);
			
			break;
		case 7:

			InGameCharacter[] targetable = enemies.Where(e => e.Range != 2 && e.IsExist && !e.IsDead).ToArray();
			// Three picks are made with repeats allowed, so one enemy can be hit more than once;
			// an empty targetable list gives no target.
			for( int i = 0; i < 3 && targetable.Length > 0; i++){
				int index = AzureRNG.PickRandomIndex( targetable.Length);
				InGameCharacter inGame = targetable[index];
				temp.Add(inGame);
			}
			
			break;
		}
		
		targets = temp.ToArray();
		isAffected = new bool[ targets.Length];
		textLabels = new string[ targets.Length];
		isHit = new bool[ targets.Length];
		damages = new int[ targets.Length];
		
		
		for( int i = 0; i < damages.Length; ++i){
			damages[i] = 0;
		}
	}
}
