/*
 * Pairs an amount of gold and stone, with arithmetic, a comparison and a "gold*stone" text form
 * that Parse reads back.
 */
using UnityEngine;

public struct Resource {
	public int gold;
	public int stone;
	
	public Resource (int gol, int ston) {
		gold = gol;
		stone = ston;
	}
	
	public override string ToString () {
		return string.Format("{0}*{1}", gold, stone);
	}
	
	public static Resource Parse (string data) {
		string[] parts = data.Split('*');
		return new Resource(int.Parse(parts[0]), int.Parse(parts[1]));
	}
	
	public static Resource operator + (Resource r1, Resource r2) {
		return new Resource(r1.gold + r2.gold, r1.stone + r2.stone);
	}
	
	public static Resource operator - (Resource r1, Resource r2) {
		return new Resource(r1.gold - r2.gold, r1.stone - r2.stone);
	}
	
	/// <summary>
	/// Each part is truncated toward zero: (10, 5) * 1.5 gives (15, 7).
	/// </summary>
	public static Resource operator * (Resource r1, float mul) {
		return new Resource((int)(r1.gold * mul), (int)(r1.stone * mul));
	}
	
	/// <summary>
	/// Counts how many whole times r2 fits in r1, limited by the scarcer part; a zero part divides
	/// by 1 instead: (100, 30) / (20, 10) gives min(5, 3) = 3.
	/// </summary>
	public static int operator / (Resource r1, Resource r2) {
		int goldRatio = r1.gold / (r2.gold == 0 ? 1 : r2.gold);
		int stoneRatio = r1.stone / (r2.stone == 0 ? 1 : r2.stone);
		return goldRatio <= stoneRatio ? goldRatio : stoneRatio;
	}
	
	/// <summary>
	/// True only when both parts are at least as large.
	/// </summary>
	public static bool BiggerOrEqualThan (Resource r1, Resource r2) {
		return r1.gold >= r2.gold && r1.stone >= r2.stone;
	}
}
