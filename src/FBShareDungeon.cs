/*
 * Each time this is enabled, it writes the last survived dungeon wave into the share button's
 * description as an English ordinal.
 */
using UnityEngine;

public class FBShareDungeon : MonoBehaviour
{
	public FBShareButton button;

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnEnable()
	{
		string wave = (DungeonController.Wave - 1).ToString();
		// The survived wave is Wave - 1. A tens digit of 1 always gives "th", so 11 becomes "11th"
		// and 12 becomes "12th", while 21 becomes "21st" and 22 becomes "22nd".
		if (wave.Length > 1 && wave[wave.Length - 2] == '1')
		{
			wave += "th";
		}
		else
		{
			switch (wave[wave.Length - 1])
			{
				case '1': wave += "st";break;
				case '2': wave += "nd";break;
				case '3': wave += "rd";break;
				default: wave += "th";break;
			}
		}
		button.description = "I managed to survive until the " + wave + " wave in dungeon mode. Can you beat me?";
	}
}
