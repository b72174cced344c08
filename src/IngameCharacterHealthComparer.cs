using System.Collections;
using System.Collections.Generic;

public class IngameCharacterHealthComparer : IComparer<InGameCharacter>
{	
	/// <summary>
	/// Sorts descending: higher Health first, ties broken by higher MaxHealth; full ties return 0.
	/// </summary>
	public int Compare (InGameCharacter a, InGameCharacter b)
	{
		//Health is first priority
		//If greater, sort a 1st
		if (a.Health > b.Health)
		{
			return -1;
		}
		//If smaller, sort b 1st
		else if (a.Health < b.Health)
		{
			return 1;
		}

		if (a.MaxHealth > b.MaxHealth)
		{
			return -1;
		}
		else if (a.MaxHealth < b.MaxHealth)
		{
			return 1;
		}

		return 0;
	}
}
