/*
 * Shows a character's combat stats in a panel that slides in with tweener.Tween and out with
 * TweenToStart, driven by two InGameInputController events. The last state received is cached so a
 * character change can decide whether to show: enemies show outside the targeting states, allies
 * only in VIEW, VIEW_ENEMY or ORGANIZE.
 */
using UnityEngine;

public class DetailedStatusController : MonoBehaviour
{
	public ObjectTweener tweener;
	public UILabel acc, eva, cr, cd, hp, ap;

	InGameInputController.STATE state;

	// Use this for initialization
	void Start ()
	{
		InGameInputController.Instance.StateChanged += StateHandler;
		InGameInputController.Instance.CharacterChanged += ShowStatusBar;
	}

	void OnDestroy ()
	{
		InGameInputController.Instance.StateChanged -= StateHandler;
		InGameInputController.Instance.CharacterChanged -= ShowStatusBar;
	}

	void ShowStatusBar (InGameCharacter character)
	{
		if(character != null)
		{
			if(character.isEnemy)
			{
				if(state != InGameInputController.STATE.TARGETING && state != InGameInputController.STATE.TARGETING_SKILL)
				{
					ShowStatus (character);
					tweener.Tween ();
				}
				
			}
			else 
			{
				if(state == InGameInputController.STATE.VIEW ||
				   state == InGameInputController.STATE.VIEW_ENEMY ||
				   state == InGameInputController.STATE.ORGANIZE)
				{
					ShowStatus (character);
					tweener.Tween ();
				}
				else
				{
					tweener.TweenToStart ();
				}
			}
			
		}
		else
		{
			tweener.TweenToStart ();
		}
	}

	void ShowStatus (InGameCharacter character)
	{
		hp.text = character.Health.ToString();
		ap.text = character.AP.ToString();
		acc.text = character.Accuracy + "%";
		eva.text = character.Evasion + "%";
		cr.text = character.CriticalRate + "%";
		// CriticalDamage is shown as an extra multiplier over 100%, so 0.5 reads as 150%.
		cd.text = (100 + character.CriticalDamage * 100) + "%";
	}

	void StateHandler (InGameInputController.STATE state)
	{
		this.state = state;

		// Leaving the viewing states hides the panel, but entering them does not show it until the
		// next character change.
		if(state != InGameInputController.STATE.VIEW && 
		   state != InGameInputController.STATE.VIEW_ENEMY &&
		   state != InGameInputController.STATE.ORGANIZE)
		{
			tweener.TweenToStart ();
		}

	}
}
