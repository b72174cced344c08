/*
 * Shows targeting markers and hit-rate labels while the player picks a target. It tracks the
 * selected character, the input state and the chosen skill's target mode from
 * InGameInputController events, and each change redraws after first hiding everything. In
 * TARGETING it shows hit rates over the character's valid attack targets. In TARGETING_SKILL it
 * shows the skill's area marker and hit rates for the enemies listed by GetSkillTargets. Choosing
 * an item only hides.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TargetArrowShower : MonoBehaviour
{
	public HitRateShower[] hitRates;
    private InGameCharacter selectedChar;
	private int targetID;
	private InGameInputController.STATE currentState;
	private SkillTargetAnimationController skillTarget;
	private List<BattlePosition> positions;
	
	void Start()
	{
		skillTarget = FindObjectOfType<SkillTargetAnimationController>();
		BattlePosition[] bPositions = FindObjectsOfType<BattlePosition>(); 
        // positions is gathered once here, so BattlePositions created later are not listed.
        positions = new List<BattlePosition>(bPositions);
        
		InGameInputController input = InGameInputController.Instance;
		input.StateChanged += StateHandler;
		input.CharacterChanged += HandleCharacterChanged;
		input.SkillChanged += HandleSkillChanged;
		input.ItemChanged += HandleItemChanged;
	}

    void OnDestroy()
    {
        InGameInputController input = InGameInputController.Instance;
        input.StateChanged -= StateHandler;
        input.CharacterChanged -= HandleCharacterChanged;
        input.SkillChanged -= HandleSkillChanged;
        input.ItemChanged -= HandleItemChanged;
    }

	void HandleCharacterChanged( InGameCharacter chara)
	{
        selectedChar = chara;
        ShowTargetAndHitRate();
	}
	
	void HandleSkillChanged( SkillData data, int skillIndex)
	{
		// The target mode is read from level 1's first effect, whatever the character's skill
		// level.
		UpdateTarget( data.Effects[0][0].Target);
		ShowTargetAndHitRate();
	}
	
	void HandleItemChanged( ItemData data)
	{
		Hide();
	}
	
	void UpdateTarget( int targetID)
	{
		this.targetID = targetID;
	}
	
	void StateHandler( InGameInputController.STATE state)
	{
		this.currentState = state;
		ShowTargetAndHitRate();
	}
	
	void Hide()
	{
		skillTarget.Hide();
		for( int i = 0; i < hitRates.Length; ++i)
		{
			hitRates[i].gameObject.SetActive( false);
		}
	}
	
	void ShowHitRates( List<InGameCharacter> targets)
	{
		if (targets == null)
			return;

		// Labels pair with targets by index, so label i shows target i. Extra labels and absent or
		// dead targets are hidden, and targets beyond the label count get no label.
		for( int i = 0; i < hitRates.Length; ++i)
		{
			if( i >= targets.Count)
			{
				hitRates[i].gameObject.SetActive( false);
			}
			else if( targets[i].IsExist && !targets[i].IsDead)
			{
				hitRates[i].UpdateHitRate( targets[i].Position);
				hitRates[i].gameObject.SetActive( true);
			}
			else
			{
				hitRates[i].gameObject.SetActive( false);
			}
		}
	}
	
	void ShowTargetAndHitRate()
	{
		Hide();
		switch(currentState)
		{
			case InGameInputController.STATE.TARGETING :
                if (selectedChar != null)
                {
                    ShowHitRates(selectedChar.GetValidAttackTarget());
                }
				break;
			case InGameInputController.STATE.TARGETING_SKILL:
				ShowSpecialArrow();
				break;
		}
	}
		
	/// <summary>
	/// Every area mode, including row, column and random three, lists all living non-reserve
	/// enemies, not only those that will be hit. A single enemy uses the character's valid attack
	/// targets. Other modes return an empty list.
	/// </summary>
	List<InGameCharacter> GetSkillTargets( int targetID)
	{
		List<InGameCharacter> targets = new List<InGameCharacter>();

		switch( targetID)
		{
			case ZenvonixConstants.TARGET_ENEMIES:
			case ZenvonixConstants.TARGET_ENEMYROW:
			case ZenvonixConstants.TARGET_ENEMIES_RANDOM3:
			case ZenvonixConstants.TARGET_ENEMYCOLUMN:
                BattlePosition[] enemies = positions.Where(p => p.Character.isEnemy && !p.Character.IsDead && p.range != BattlePosition.RANGE.RESERVE).ToArray();
                for (int i = 0; i < enemies.Length; i++)
                {
                    targets.Add(enemies[i].Character);
                }
                break;
            case ZenvonixConstants.TARGET_ENEMY:
                if( selectedChar != null)
                    return selectedChar.GetValidAttackTarget();
                break;
		}
		
		return targets;
	}
	
	void ShowSpecialArrow()
	{
		Hide();

		List<InGameCharacter> targets = GetSkillTargets( targetID);
		
		switch( targetID)
		{
            case ZenvonixConstants.TARGET_ALLIES:
				skillTarget.Show( SkillTargetAnimationController.TARGET.ALLIES);
				break;
			case ZenvonixConstants.TARGET_ENEMIES:
				skillTarget.Show( SkillTargetAnimationController.TARGET.ENEMIES);
				if( targets != null)
					ShowHitRates( targets);
				break;
			case ZenvonixConstants.TARGET_ENEMYROW:
				skillTarget.Show( SkillTargetAnimationController.TARGET.ROW);
				if( targets != null)
					ShowHitRates( targets);
				break;
			case ZenvonixConstants.TARGET_ENEMYCOLUMN:
				skillTarget.Show( SkillTargetAnimationController.TARGET.COLUMN);
				if( targets != null)
					ShowHitRates( targets);
				break;
			case ZenvonixConstants.TARGET_ENEMIES_RANDOM3:
				skillTarget.Show( SkillTargetAnimationController.TARGET.ENEMIES);
				if( targets != null)
					ShowHitRates( targets);
				break;
			// Single-enemy mode shows hit rates without an area marker, while TARGET_ALLIES shows
			// a marker without hit rates.
			case ZenvonixConstants.TARGET_ENEMY:
				if( selectedChar != null)
					ShowHitRates( targets);
				break;
		}
	}
}
