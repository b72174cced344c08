/*
 * Provides percentage-based random helpers on Unity's Random: a single success roll, weighted
 * choice of an index from percentage weights that must total 100, a coin flip and a uniform index
 * pick, plus a damage formula. Weights become consecutive inclusive integer ranges over 0..9999,
 * and one roll is matched against them in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AzureRNG 
{
	public static bool TryChance(float successRate)
	{
		// Works in hundredths of a percent: 12.5 gives 1200 + 50 = 1250, checked against 0..9999,
		// so 0 never and 100 always succeeds.
		int successRange = Mathf.FloorToInt(successRate) * 100 + (int)((successRate % 1)*100);
		int randomInt = Random.Range(0, 10000);
		return randomInt < successRange;
	}

	public static int GetWithChance(List<float> chances)
	{
		AzureRRList list = MakeRRList(chances);

		if(list == null)
		{
			return -1;
		}

		return GetWithChance(list);
	}

	public static int GetWithChance(AzureRRList list)
	{
		return GetIndexWithChance(list.RangeList);
	}

	public static AzureRRList MakeRRList(List<float> chances)
	{
		float sum = 0f;
		for(int i = 0; i < chances.Count; i++)
		{
			sum += chances[i];
		}

		// Exact float comparison, so the weights must add up to exactly 100; otherwise null is
		// returned and GetWithChance gives -1.
		if(sum != 100f)
		{
			Debug.LogWarning("Chances list sum are not equal to 100%");
			return null;
		}

		return new AzureRRList(chances);
	}

	private static int GetIndexWithChance(List<AzureRandomRange> rrList)
	{
		// Stays -1 when no range holds the roll.
		int randomInt = Random.Range(0, 10000);
		int index = -1;

		for(int i = 0; i < rrList.Count; i++)
		{
			if(rrList[i].IsInRange(randomInt))
			{
				index = i;
				break;
			}
		}

		return index;
	}

	public static bool FlipCoin()
	{
		return Random.Range(0, 2) == 0;
	}

	public static int PickRandomIndex(int count)
	{
		// The integer overload of Random.Range excludes count, giving 0 to count-1.
		return Random.Range(0, count);
	}
}

public class AzureRRList
{
	List<AzureRandomRange> rangeList;

	public AzureRRList(List<float> chances)
	{
		rangeList = new List<AzureRandomRange>(chances.Count);
		int length = chances.Count;
		int min = 0;

		for(int i = 0; i < length; i++)
		{
			float chance = chances[i];
			int width = Mathf.FloorToInt(chance) * 100 + (int)((chance % 1)*100);
			// Inclusive bounds, so chances 25 and 75 give 0..2499 and 2500..9999.
			AzureRandomRange range = new AzureRandomRange(min, min + width - 1);
			min += width;
			rangeList.Add(range);
		}
	}

	public List<AzureRandomRange> RangeList { get { return rangeList; } }
}

public class AzureRandomRange
{
	int min;
	int max;
	public AzureRandomRange(int min, int max)
	{
		this.min = min;
		this.max = max;
	}

	public bool IsInRange(int val)
	{
		return val >= min && val <= max;
	}
}

public class DamageCalculator
{
	public static int CalculateDamage(int baseDamage, float effectRate, bool isTargetDefending, float damageReduction, float shieldReduction)
	{
		// Example: base 200, rate 150, shield 20, and defending with reduction 30 gives 300 * 0.5
		// = 150. Reductions totalling over 100 clamp the damage to 0, and the int cast truncates.
		float effDamage = baseDamage * effectRate / 100;
		float defenceReduction = isTargetDefending ? damageReduction : 0;
		float damageLeft = (100 - shieldReduction - defenceReduction) / 100;

		if(damageLeft < 0)
		{
			damageLeft = 0;
		}

		effDamage *= damageLeft;

		return (int)effDamage;
	}
}
