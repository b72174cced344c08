/*
 * Holds the outcome of one battle and converts it to a single string and back. ToString joins ten
 * fields with '=' in a fixed order, and Parse reads them back by position, so the two must change
 * together. The unit lists are split with Tag separators. Every slot is written even when it is
 * empty, so a unit keeps its index. Item counts travel as key|value pairs. Parse always rebuilds
 * both survivor lists with exactly six slots.
 */
using System.Collections.Generic;

/// <summary>
/// Battle result.
/// The result of the last battle is stored here.
/// </summary>
public class BattleResult
{
	public bool			isAttackerWin;
	public List<Character> survivorAttacker;
	public List<Character> killedAttackerHero;
	public List<Character> survivorDefender;
	public List<Character> killedDefenderHero;
	public	int fortressIndex;
	public	int fortressIndexAttacker;
	public	bool isDefenderRetreated;
	public	bool isAttackerRetreated;
        /// <summary>
        /// Maps item id to count. ToString enumerates it, so it must not be null when the result is
        /// serialized.
        /// </summary>
        public Dictionary<int, int> inventory;
	


	public	BattleResult()
	{
	}

	/// <summary>
	/// The lists and the dictionary are stored as references, not copied, so later changes made by
	/// the caller show up in this result.
	/// </summary>
	public BattleResult(bool isAttackerWin, List<Character> sAttacker, List<Character> sDefender, List<Character> kAHero, List<Character> kDHero, int fID, int fIDA, bool isDefRetreat, bool isAtkRetreat, Dictionary<int, int> inventory)
	{
		this.isAttackerWin = isAttackerWin;
		this.survivorAttacker = sAttacker;
		this.survivorDefender = sDefender;
		this.killedAttackerHero = kAHero;
		this.killedDefenderHero = kDHero;
		this.fortressIndex = fID;
		this.fortressIndexAttacker = fIDA;
		this.isDefenderRetreated = isDefRetreat;
		this.isAttackerRetreated = isAtkRetreat;
		this.inventory = inventory;
	}
		
	
	public override string ToString()
	{
		string attackers = string.Empty;
		// A null slot still writes its separator, so an empty slot becomes an empty segment that
		// Parse turns back into null at the same index. No separator follows the last slot.
		for( int i = 0; i < survivorAttacker.Count; ++i )
		{
			if( survivorAttacker[i] != null )
				attackers +=  survivorAttacker[i].ToString() + ((i == survivorAttacker.Count - 1) ? string.Empty : "</ch>");
			else 
				attackers += ((i == survivorAttacker.Count - 1) ? string.Empty : "</ch>");
		}
		string defenders = string.Empty;
		for( int i = 0; i < survivorDefender.Count; ++i )
		{
			if( survivorDefender[i] != null )
				defenders += survivorDefender[i].ToString()  + ((i == survivorDefender.Count - 1) ? string.Empty : "</fo>");
			else 
				defenders += ((i == survivorDefender.Count - 1) ? string.Empty : "</fo>");
		}
		string aHero = string.Empty;
		for( int i = 0; i < killedAttackerHero.Count; ++i )
		{
			if( killedAttackerHero[i] != null )
				aHero += killedAttackerHero[i].ToString() + ((i == killedAttackerHero.Count -1) ? string.Empty : "</ch>");
			else 
				aHero += ((i == killedAttackerHero.Count -1) ? string.Empty : "</ch>");
		}
		string dHero = string.Empty;
		for( int i = 0; i < killedDefenderHero.Count; ++i )
		{
			if( killedDefenderHero[i] != null )
				dHero += killedDefenderHero[i].ToString() + ((i == killedDefenderHero.Count -1) ? string.Empty : "</fo>");
			else 
				dHero += ((i == killedDefenderHero.Count -1) ? string.Empty : "</fo>");
		}
		// Each pair is written with a trailing </it>, and the last one is cut off afterwards. For
		// example, {3:2, 7:1} gives '3|2</it>7|1</it>', which becomes '3|2</it>7|1'.
		string item = string.Empty;
        foreach (var kvp in inventory)
        {
		item += kvp.Key.ToString() + "|" + kvp.Value.ToString() + "</it>";
        }
        if (item != string.Empty)
        {
            item = item.Remove(item.LastIndexOf("</it>"));
        }

		// Positions are: 0 win flag, 1 and 2 survivors, 3 and 4 killed heroes, 5 fortressIndex, 6
		// and 7 retreat flags, 8 fortressIndexAttacker, 9 items. Parse reads these same indices.
		return (isAttackerWin.ToString()+ "=" + attackers + "=" + defenders + "=" + aHero + "=" + dHero + "=" + fortressIndex.ToString() + "=" + isDefenderRetreated.ToString() + "=" + isAttackerRetreated.ToString() + "=" + fortressIndexAttacker + "=" + item);
	}
	
	/// <summary>
	/// Any malformed field throws, because bool.Parse and int.Parse are used without checks.
	/// </summary>
	public static BattleResult Parse( string data )
	{
		string[] inputdata = data.Split('=');
		bool atkWin = bool.Parse(inputdata[0]);
		int fID = int.Parse(inputdata[5]);
		int fIDA = int.Parse(inputdata[8]);
		bool isDefenderRetreated = bool.Parse(inputdata[6]);
		bool isAttackerRetreated = bool.Parse(inputdata[7]);
		
		string[] atkArray = inputdata[1].Split( Tag.CharacterSeparator, System.StringSplitOptions.None );
		string[] defArray = inputdata[2].Split( Tag.FortressSeparator, System.StringSplitOptions.None );
		
		List<Character> surA = new List<Character>(6);
		List<Character> surD = new List<Character>(6);
		
		// Both survivor segments must hold at least six entries, or indexing atkArray or defArray
		// throws. Each slot starts as null and is filled only when Character.Parse gets a
		// non-empty entry.
		for( int i = 0; i < 6; ++i )
		{
			surA.Add(null);
			surD.Add(null);
			
			Character c = Character.Parse(atkArray[i]);
			if( c != null )
			{
				surA[i] = c;

			}
			c = Character.Parse(defArray[i]);
			if( c != null )
			{
				surD[i] = c;
		
			}
		}
		
		List<Character> killA = new List<Character>();
		string[] killAtk = inputdata[3].Split( Tag.CharacterSeparator, System.StringSplitOptions.None );
		// The killed-hero lists keep only the characters that parsed, so empty segments are
		// dropped and the list length can differ from what was written.
		for( int i = 0; i < killAtk.Length; ++i )
		{
			Character c = Character.Parse(killAtk[i]);
			if( c != null )
			{
				killA.Add( c );	
			}
		}
		List<Character> killD = new List<Character>();
		string[] killDef = inputdata[4].Split( Tag.FortressSeparator, System.StringSplitOptions.None );
		for( int i = 0; i < killDef.Length; ++i )
		{
			Character c = Character.Parse(killDef[i]);
			if( c != null )
			{
				killD.Add( c );	
			}
		}
                Dictionary<int, int> inventory = new Dictionary<int, int>();
        string[] itemEntries = inputdata[9].Split(Tag.ItemSeparator, System.StringSplitOptions.None);
        for (int i = 0; i < itemEntries.Length; ++i)
        {
            // Only entries that split into exactly two parts are added, which skips the single
            // empty string an empty item segment produces. A repeated id makes Dictionary.Add
            // throw.
            string[] item = itemEntries[i].Split(Tag.ItemKeyValueSeparator, System.StringSplitOptions.None);
            if (item.Length == 2) inventory.Add(int.Parse(item[0]), int.Parse(item[1]));
        }
		return new BattleResult(atkWin, surA, surD, killA, killD, fID, fIDA, isDefenderRetreated, isAttackerRetreated, inventory);
	}
}
