using System.Collections;
using System.Collections.Generic;

public class IngameCharacterHeroComparer : IComparer<InGameCharacter>
{	
	/// <summary>
	/// Non-heroes sort before heroes. Within either group, higher Health comes first, then higher
	/// AP; equal on both returns 0.
	/// </summary>
	public int Compare (InGameCharacter a, InGameCharacter b)
	{
		//Hero status is compared first
		//a is hero, b not hero, return 1
		if (a.BaseChar.IsHero && !b.BaseChar.IsHero)
		{
			return 1;
		}
		//b is hero, a not hero, return -1
		else if (!a.BaseChar.IsHero && b.BaseChar.IsHero)
		{
			return -1;
		}
		//For hero, health is first priority
		//If greater, sort a 1st
		else if (a.BaseChar.IsHero && b.BaseChar.IsHero)
		{
			//health
			if (a.Health > b.Health)
			{
				return -1;
			}
			//If smaller, sort b 1st
			else if (a.Health < b.Health)
			{
				return 1;
			}
			//ap
			if (a.AP > b.AP)
			{
				return -1;
			}
			//If smaller, sort b 1st
			else if (a.AP < b.AP)
			{
				return 1;
			}

			return 0;
		}
			
		//Otherwise, health is first priority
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
		//ap
		if (a.AP > b.AP)
		{
			return -1;
		}
		//If smaller, sort b 1st
		else if (a.AP < b.AP)
		{
			return 1;
		}

		return 0;
	}
}
