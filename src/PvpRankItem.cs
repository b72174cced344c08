/*
 * Fills one leaderboard row with the rank, an ordinal suffix, the player's name and level, and
 * raises Pressed with the row when it is clicked.
 */
using UnityEngine;

public class PvpRankItem : MonoBehaviour {
	public UILabel rank;
	public UILabel rankSuffix;
	public UILabel playerName;
	public UILabel playerLevel;
	
	private static Color firstColor = new Color(1.0f, 0.875f, 0.3f);
	private static Color secondColor = new Color(0.8f, 0.8f, 0.8f);
	private static Color thirdColor = new Color(0.945f, 0.662f, 0.455f);

	public static event System.Action<PvpRankItem> Pressed;

	void Start () {
	
	}

	public void UpdateInfo(ParsePlayerData data, int curRank) {
		rank.text = curRank.ToString();
		UpdateSuffixAndColor(curRank);
		playerName.text = data.PlayerName;
		// Shows "MAX" when no rank entry exists for the next level, for example level 20 with no
		// entry keyed 21.
		playerLevel.text = ZenvonixData.RankDictionary.ContainsKey(data.PlayerLevel + 1)? data.PlayerLevel.ToString(): "MAX"; 
	}
	
	/// <summary>
	/// Only ranks 1 to 3 get a suffix and a tint. Any other rank clears the suffix and uses white,
	/// and the rank number always takes the suffix's color.
	/// </summary>
	private void UpdateSuffixAndColor(int curRank) {
		switch(curRank) {
		case 1:
			rankSuffix.text = "st";
			rankSuffix.color = firstColor;
			break;
		case 2:
			rankSuffix.text = "nd";
			rankSuffix.color = secondColor;
			break;
		case 3:
			rankSuffix.text = "rd";
			rankSuffix.color = thirdColor;
			break;
		default:
			rankSuffix.text = string.Empty;
			rankSuffix.color = Color.white;
			break;
		}
		rank.color = rankSuffix.color;
	}

	void OnClick() {
		if (Pressed != null)
			Pressed(this);
	}
}
