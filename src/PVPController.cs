using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

/// <summary>
/// The PvP screen of the main menu: the ranking of the players on the PvP server, the player's
/// PvP team, and the rival picked from the ranking, whom BATTLE fights in BattleSimulator. Shown
/// on PVP_SHOW and straight after a PvP battle (Communicator.ShouldGoToPVP), when it also shows
/// the battle's result.
/// </summary>
public class PVPController : MainMenuGUIController
{
	/// <summary>
	/// What a PVPNavigationButton asks for: the ranking of the stored players, the player's PvP
	/// team, the rival picked from the ranking, or the battle against that rival.
	/// </summary>
	public enum Page
	{
		RANKING,
		TEAM,
		RIVAL,
		BATTLE,
	}

	public UIPanel panel;
	public GameObject rankingPage, teamPage, rivalPage;

	/// <summary>One row per rank shown, best first; rows without a player are hidden.</summary>
	public PvpRankItem[] rankItems;
	/// <summary>One picker per unit the team can take; locked units hide themselves.</summary>
	public SelectUnitPVPItem[] units;
	/// <summary>One slot per team member, showing the picked unit's sprite.</summary>
	public UISprite[] teamSlots;

	public UILabel rivalName, rivalInfo;
	public UILabel resultLabel;

	private const float fadeDuration = 0.2f;

	private bool isAnimating;

	private List<ParsePlayerData> players = new List<ParsePlayerData>();
	private ParsePlayerData rival;
	private SelectUnitPVPItem[] team;

	void Awake ()
	{
		PVPNavigationButton.Pressed += HandleNavigation;
		PvpRankItem.Pressed += HandleRankPressed;
		SelectUnitPVPItem.ButtonPressed += HandleUnitPressed;
	}

	void OnDestroy ()
	{
		PVPNavigationButton.Pressed -= HandleNavigation;
		PvpRankItem.Pressed -= HandleRankPressed;
		SelectUnitPVPItem.ButtonPressed -= HandleUnitPressed;
	}

	/// <summary>
	/// A Show or Hide that arrives mid-fade is dropped and returns null. Each show reads the
	/// ranking and the saved team again and opens on the ranking.
	/// </summary>
	public override Coroutine Show ()
	{
		if (isAnimating)
			return null;

		ThrowMenuShownEvent(this, true);
		ShowResult();
		LoadTeam();
		ShowPage(Page.RANKING);
		StartCoroutine(LoadRanking());
		return StartCoroutine(Fade(true));
	}

	public override Coroutine Hide ()
	{
		if (isAnimating)
			return null;

		ThrowMenuShownEvent(this, false);
		return StartCoroutine(Fade(false));
	}

	/// <summary>
	/// Back from a PvP battle, the result InGameInputController saved is shown once and
	/// ShouldGoToPVP is cleared, so the next menu visit opens as usual.
	/// </summary>
	void ShowResult ()
	{
		bool back = Communicator.ShouldGoToPVP;
		resultLabel.gameObject.SetActive(back);
		if (back) {
			resultLabel.text = Data.LoadPvpResult() > 0 ? "VICTORY" : "DEFEAT";
			Communicator.ShouldGoToPVP = false;
		}
	}

	void ShowPage (Page page)
	{
		rankingPage.SetActive(page == Page.RANKING);
		teamPage.SetActive(page == Page.TEAM);
		rivalPage.SetActive(page == Page.RIVAL);
	}

	void HandleNavigation (Page page)
	{
		if (isAnimating)
			return;

		if (page == Page.BATTLE)
			BeginBattle();
		// The rival page is empty until a rival is picked from the ranking.
		else if (page != Page.RIVAL || rival != null)
			ShowPage(page);
	}

	#region Ranking
	/// <summary>
	/// The stored players by points, best first, one per row; the rival picked before is dropped.
	/// </summary>
	IEnumerator LoadRanking ()
	{
		rival = null;
		players.Clear();
		for (int i = 0; i < rankItems.Length; i++)
			rankItems[i].gameObject.SetActive(false);

		var task = ParseUser.Query.OrderByDescending("point").FindAsync();
		while (!task.IsCompleted) yield return null;

		if (task.IsCanceled || task.IsFaulted) {
			Debug.Log("PARSE FAIL: " + task.Exception);
			yield break;
		}

		foreach (ParseUser user in task.Result)
			players.Add(new ParsePlayerData(user));

		for (int i = 0; i < rankItems.Length && i < players.Count; i++) {
			rankItems[i].gameObject.SetActive(true);
			rankItems[i].UpdateInfo(players[i], i + 1);
		}
	}

	void HandleRankPressed (PvpRankItem item)
	{
		int index = System.Array.IndexOf(rankItems, item);
		if (index < 0 || index >= players.Count)
			return;

		rival = players[index];
		rivalName.text = rival.PlayerName;
		rivalInfo.text = "LEVEL " + rival.PlayerLevel + "  POINTS " + rival.Points + "  WIN " + rival.Wins + "  LOSE " + rival.Loses;
		ShowPage(Page.RIVAL);
	}
	#endregion

	#region Team
	/// <summary>
	/// Re-reads which units are unlocked and picks the saved team again; a saved unit that is no
	/// longer open leaves its slot empty.
	/// </summary>
	void LoadTeam ()
	{
		team = new SelectUnitPVPItem[teamSlots.Length];
		for (int i = 0; i < units.Length; i++)
			units[i].UpdateItem();

		string[] saved = Data.LoadPvpTeam().Split('|');
		for (int i = 0; i < saved.Length && i < team.Length; i++) {
			int id;
			if (int.TryParse(saved[i].Split(':')[0], out id))
				team[i] = System.Array.Find(units, u => u.unitID == id && u.gameObject.activeSelf);
		}
		UpdateTeam();
	}

	/// <summary>
	/// A picked unit leaves the team; another takes the first empty slot, or the last one when the
	/// team is full. The team is saved after every change.
	/// </summary>
	void HandleUnitPressed (SelectUnitPVPItem item)
	{
		int index = System.Array.IndexOf(team, item);
		if (index >= 0) {
			team[index] = null;
			AzureSoundManager2D.PlaySFX("SFX_Unassign");
		}
		else {
			index = System.Array.IndexOf(team, null);
			team[index < 0 ? team.Length - 1 : index] = item;
			AzureSoundManager2D.PlaySFX("SFX_Assign");
		}
		UpdateTeam();
		Data.SavePvpTeam(Formation());
	}

	void UpdateTeam ()
	{
		for (int i = 0; i < teamSlots.Length; i++)
			teamSlots[i].spriteName = team[i] != null ? ZenvonixData.UnitDictionary[team[i].unitID].Name : string.Empty;
		for (int i = 0; i < units.Length; i++)
			units[i].Select(System.Array.IndexOf(team, units[i]) >= 0);
	}

	/// <summary>
	/// The team as "unitID:equipID" joined by '|', in slot order, with each hero's current
	/// equipment (0 for the others), e.g. "9:12|10:0|1:0|2:0".
	/// </summary>
	string Formation ()
	{
		List<string> entries = new List<string>();
		for (int i = 0; i < team.Length; i++) {
			if (team[i] == null)
				continue;

			int id = team[i].unitID;
			int equip = ZenvonixData.UnitDictionary[id].IsHero() ? Data.LoadHeroEquipment(id) : 0;
			entries.Add(id + ":" + equip);
		}
		return string.Join("|", entries.ToArray());
	}
	#endregion

	/// <summary>
	/// Needs a rival and a full team. The rival's strength against the player is its level
	/// against the player's rank level.
	/// </summary>
	void BeginBattle ()
	{
		if (rival == null || System.Array.IndexOf(team, null) >= 0) {
			AzureSoundManager2D.PlaySFX("SFX_NextFail");
			return;
		}

		Data.SaveRivalPower(System.Math.Sign(rival.PlayerLevel - PlayerLevel()));

		Communicator.PlayerTeam = Formation();
		Communicator.RivalTeam = rival.Formation;
		Communicator.RivalBonus = rival.Bonus;
		Communicator.CurrentRegion = (int)ZenvonixConstants.REGION.PVP;
		Communicator.CurrentWeather = 0;
		Communicator.Mode = Communicator.GameMode.PVP;

		LoadingController.LoadLevel(ZenvonixConstants.SCENE_BATTLE);
	}

	/// <summary>
	/// The highest rank the player's EXP reaches, walked as RankInfoController walks the ranks.
	/// </summary>
	public static int PlayerLevel ()
	{
		int level = 0;
		foreach (RankData rank in ZenvonixData.RankDictionary.Values) {
			if (Data.LoadEXP() >= rank.RequiredEXP)
				level = rank.ID;
			else
				break;
		}
		return level;
	}

	/// <summary>
	/// Fades the panel in or out over fadeDuration; it stays active only when shown.
	/// </summary>
	IEnumerator Fade (bool show)
	{
		isAnimating = true;
		panel.gameObject.SetActive(true);
		float t = 0;
		while (t < fadeDuration) {
			t += Time.deltaTime;
			if (t > fadeDuration)
				t = fadeDuration;

			panel.alpha = show ? t / fadeDuration : 1f - t / fadeDuration;
			yield return null;
		}
		panel.gameObject.SetActive(show);
		isAnimating = false;
	}
}
