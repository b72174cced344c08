/*
 * Wraps a Parse user and reads player profile fields from it by key: name, level, points, win and
 * loss counts, formation, bonus and ticket values. Each property reads the user's field afresh on
 * every access. FormationArray is the only derived value, built from the formation string.
 */
using UnityEngine;
using System;
using Parse;

public class ParsePlayerData {
	
	private ParseUser user;
	
	private char[] entrySeparator = new char[]{'|'};
	private char[] idSeparator = new char[]{':'};
    
	public ParsePlayerData (ParseUser user)
	{
		this.user = user;
	}

	public string PlayerName {
		get {
			return user.Get <string> ("playerName");
		}
	}
	
	public int PlayerLevel {
		get {
			return user.Get <int> ("playerLevel");
		}
	}
	
	public int Points {
		get {
			return user.Get <int> ("point");
		}
	}
	
	public int Wins {
		get {
			return user.Get <int> ("win");
		}
	}
	
	public int Loses {
		get {
			return user.Get<int> ("lose");
		}
	}
	
	public string Formation {
		get {
			return user.Get<string> ("formation");
		}
	}
	
	/// <summary>
	/// Splits the formation on '|' and keeps the integer before the first ':' of each entry, so
	/// "3:1|5:2" gives [3, 5]; an entry without ':' is parsed whole.
	/// </summary>
	public int[] FormationArray {
		get {
			string[] entries = Formation.Split (entrySeparator);
			int[] ids = new int[entries.Length];
			for (int i=0; i<entries.Length; i++) {
				string[] parts = entries[i].Split (idSeparator);
				ids[i] = int.Parse (parts[0]);
			}
			return ids;
		}
	}
	
	public string Bonus {
		get {
		   return user.Get<string> ("bonus");
		}
	}
	
	public int Ticket {
		get {
			return user.Get<int> ("ticket");
		}
	}
	
	public int LastTicket {
		get {
			return user.Get<int> ("lastTicket");
		}
	}
}
