/*
 * Collects the rewards of a battle as resources, a crown count and a list of item amounts, and
 * converts them to and from text. The string constructor reads a '#'-separated list of name:amount
 * pairs. ToString and Parse use a different layout built from 'ª' and '|', so the two formats are
 * not interchangeable.
 */
using System.Collections.Generic;


public class BattleReward
{
	private char[] delimiter = {'#'};
	private char[] splitter = {':'};
	private Resource reso;
	private int		crown;
	private List<int>	items; // number of items equals the amount of each rewards
	
	public BattleReward(string data )
	{
		reso = new Resource(0, 0);
		crown = 0;
		items = new List<int>();
		
		string[] eachData = data.Split(delimiter);
		
		for( int i = 0; i < eachData.Length; ++i )
		{
			string[] parts = eachData[i].Split(splitter);
			// Each pair's name is mapped through ZenvonixData.RewardDictionary. Types other than
			// gold, stone or item fall through the switch and are dropped, and crown is never set
			// here. Gold and stone amounts add up across repeated pairs.
			int rewType = ZenvonixData.RewardDictionary[parts[0]];
			int amount = int.Parse(parts[1]);
			
			switch( rewType )
			{
			case ZenvonixConstants.REWARD_GOLD:
				reso.gold += amount;
				break;
			case ZenvonixConstants.REWARD_STONE:
				reso.stone += amount;
				break;
			case ZenvonixConstants.REWARD_ITEM:
				items.Add(amount);
				break;
				
			}
		}
	}
	
	public	BattleReward()
	{
		reso = new Resource(0, 0);
		crown = 0;
		items = new List<int>();	
	}

	public Resource  ResourceReward
	{
		get
		{
			return this.reso;
		}
		set
		{
			this.reso = value;
		}
		
	}
	
	public int  Crown
	{
		get
		{
			return this.crown;
		}
		set
		{
			this.crown = value;
		}
	}
	
	public List<int>	Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}
	
	public	bool IsEmpty
	{
		get
		{
			bool isCrownZero = (this.crown == 0);
			bool isResZero = (this.reso.gold == 0 && this.reso.stone == 0);
			bool isItemCountZero = (this.items.Count == 0);
			return isCrownZero && isResZero && isItemCountZero;
		}

	}
	
	public override string ToString()
	{
		string items = string.Empty;
		for( int i = 0; i < this.items.Count; ++i )
		{
			items += this.items[i] + "|";
		}
		
		return reso.ToString() + "ª" + crown.ToString() + "ª" + items;
	}
	
	public static BattleReward Parse(string s )
	{
		char[] resource_split = {'ª'};
		char[] item_split = {'|'};
		BattleReward br = new BattleReward();
		string[] resRewards = s.Split(resource_split);
		br.reso = Resource.Parse(resRewards[0]);
		br.crown = int.Parse(resRewards[1]);
		string[] items = resRewards[2].Split(item_split);
		
		// ToString puts a '|' after every item, so the split ends with an empty string that this
		// bound skips. For example, [5, 9] is written '5|9|', splits into '5', '9' and '', and
		// parses as two items.
		for( int i = 0; i < items.Length - 1; ++i )
		{
			br.items.Add( int.Parse(items[i]));
		}
		
		return br;
	}
}
