/*
 * Keeps the labels above fortresses in step with world events. In NORMAL state the selected
 * fortress gets a label on the player's turn. Entering INVADE labels each enemy neighbour of the
 * selection that is in the last attackables list, plus the selection itself, and ATTACK hides all
 * labels. Show assigns fortresses to labels in order and hides any labels left over.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelUnitLabelController : MonoBehaviour 
{
	public LevelUnitLabel[] labels;

	Fortress selected;
	WorldController.STATE cState;
	List<Fortress> attackables;

	static LevelUnitLabelController instance;
	public static LevelUnitLabelController Instance{get{return instance;}}

	void Start()
	{
		instance = this;

		WorldController.Instance.StateChanged += HandleStateChanged;
		WorldController.Instance.FortressChanged += HandleFortressChanged;
		WorldController.Instance.AttackablesChanged += HandleAttackablesChanged;
	}

	void OnDestroy()
	{
		instance = null;

		WorldController.Instance.StateChanged -= HandleStateChanged;
		WorldController.Instance.FortressChanged -= HandleFortressChanged;
		WorldController.Instance.AttackablesChanged -= HandleAttackablesChanged;
	}

	void HandleAttackablesChanged (List<Fortress> forts)
	{
		attackables = forts;
	}

	void HandleFortressChanged (Fortress fort)
	{
		// The selection is stored in every state but only redrawn in NORMAL.
		selected = fort;

		switch(cState)
		{
		case WorldController.STATE.NORMAL:
				if(selected != null && WorldController.Instance.IsPlayerTurn)
				{
					List<Fortress> forts = new List<Fortress>();
					forts.Add(selected);
					Show(forts);
				}
				else
					Hide();
			break;
		}
	}

	void HandleStateChanged (WorldController.STATE state)
	{
		cState = state;
		switch(state)
		{
		case WorldController.STATE.NORMAL:
			break;
		case WorldController.STATE.INVADE:
			List<Fortress> shownForts = new List<Fortress>();
			// This case needs a selected fortress and a received attackables list; without them
			// these calls run on null.
			List<Fortress> enemies = selected.GetEnemyNeighbors();
			for(int i = 0; i < enemies.Count; i++)
			{
				if(attackables.Contains(enemies[i]))
					shownForts.Add(enemies[i]);
			}
			shownForts.Add(selected);
			Show(shownForts);
			break;
		case WorldController.STATE.ATTACK:
			Hide();
			break;

		}
	}

	public static void Show(List<Fortress> forts)
	{
		for(int i = 0; i < instance.labels.Length; i++)
		{
			// Fortresses beyond the label count are not shown; for example, three labels and five
			// fortresses show only the first three.
			if(i < forts.Count)
				instance.labels[i].Show(forts[i]);
			else
				instance.labels[i].Hide();
		}
	}

	public static void Hide()
	{
		for(int i = 0; i < instance.labels.Length; i++)
		{
			instance.labels[i].Hide();
		}
	}
}
