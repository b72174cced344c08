using UnityEngine;
using System;
using Parse;

public class ParsePlayerData {
	
	private ParseUser user;
	
	private char[] delim1 = new char[]{'|'};
	private char[] delim2 = new char[]{':'};
    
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
	/// Formation is "|"-separated entries of "id:extra"; only the part before ':' is kept, so
	/// "3:1|5:0" gives {3, 5}. A non-numeric id makes int.Parse throw.
	/// </summary>
	public int[] FormationArray {
		get {
			string[] fmSplit = Formation.Split (delim1);
			int[] fmInt = new int[fmSplit.Length];
			for (int i=0; i<fmSplit.Length; i++) {
				string[] fm1 = fmSplit[i].Split (delim2);
				int fm2 = int.Parse (fm1[0]);
				fmInt[i] = fm2;
			}
			return fmInt;
		}
	}
	
	/// <summary>
	/// Returned raw; any parsing of the bonus string is left to the caller.
	/// </summary>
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
