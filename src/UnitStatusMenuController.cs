using UnityEngine;
using System.Collections;

/// <summary>
/// The status side of the unit menu for one unit of the player: name, portrait, level and stats,
/// the unit upgrade, and three tabs (first skill, second skill, hero equipment) with the skill
/// upgrades. An upgrade asks first in the confirm window; Upgrade then buys it through
/// WorldController (BuyUpgrade, BuyUpgradeSkill1, BuyUpgradeSkill2), which spends the cost and
/// saves the world. A short purchase blinks the missing resource on the top bar instead.
/// </summary>
[AddComponentMenu("World/UnitStatusMenuController")]
public class UnitStatusMenuController : MonoBehaviour
{
	public UISprite portrait;
	public UILabel unitName;
	public UILabel unitLevel;
	public UILabel hp;
	public UILabel ap;
	public UILabel damage;
	public UILabel accuracy;
	public UILabel evasion;

	/// <summary>
	/// The unit upgrade: cost labels and the button that asks for it; the max label replaces them
	/// at the last level.
	/// </summary>
	public UILabel unitCostGold;
	public UILabel unitCostStone;
	public GameObject unitUpgradeButton;
	public GameObject unitMaxLabel;

	/// <summary>
	/// Pages and their tab buttons, in the order of ShowTab: 0 first skill, 1 second skill,
	/// 2 equipment. The two skill tabs show the one set of skill widgets, so they share a page.
	/// </summary>
	public GameObject[] tabPages;
	public GameObject[] tabButtons;

	public UISprite skillIcon;
	public UILabel skillName;
	public UILabel skillLevel;
	public UILabel skillDescription;
	public UILabel skillCostGold;
	public UILabel skillCostStone;
	public GameObject skillUpgradeButton;
	public GameObject skillMaxLabel;

	public UISprite equipIcon;
	public UILabel equipName;
	public UILabel equipStats;

	public GameObject confirmWindow;
	public UILabel confirmText;
	public UILabel confirmCostGold;
	public UILabel confirmCostStone;

	public Color affordableColor = Color.white;
	public Color shortColor = Color.red;

	private const int TAB_SKILL1 = 0;
	private const int TAB_SKILL2 = 1;
	private const int TAB_EQUIPMENT = 2;

	private int unitID;
	private Ruler ruler;
	private int currentTab;
	/// <summary>
	/// What the open confirm window asks for: a skill upgrade (of the skill tab shown) or the unit
	/// upgrade.
	/// </summary>
	private bool confirmingSkill;
	private int confirmingSkillTab;
	private WorldController world;
	private TopBarController topBar;

	void Awake()
	{
		world = WorldController.Instance;
		topBar = FindObjectOfType<TopBarController>();
		if (confirmWindow)
			confirmWindow.SetActive(false);
	}

	/// <summary>
	/// Shows a unit as the given ruler has it (levels and hero equipment) and keeps the tab shown
	/// before when the unit has it, else the first skill.
	/// </summary>
	public void ShowStatus(int unitID, Ruler ruler)
	{
		this.unitID = unitID;
		this.ruler = ruler;
		if (confirmWindow)
			confirmWindow.SetActive(false);

		UnitData data = ZenvonixData.UnitDictionary[unitID];
		portrait.spriteName = data.Name;
		unitName.text = HolyEmpireHelper.Capitalize(data.Name);
		ShowUnitLevel();

		tabButtons[TAB_SKILL1].SetActive(true);
		tabButtons[TAB_SKILL2].SetActive(data.HasSkill2());
		tabButtons[TAB_EQUIPMENT].SetActive(data.IsHero());
		ShowTab(IsTabAvailable(currentTab) ? currentTab : TAB_SKILL1);
	}

	public void ShowTab(int tab)
	{
		if (!IsTabAvailable(tab))
			return;

		currentTab = tab;
		for (int i = 0; i < tabPages.Length; i++)
			tabPages[i].SetActive(tabPages[i] == tabPages[tab]);

		if (tab == TAB_EQUIPMENT)
			ShowEquipment();
		else
			ShowSkill(tab);
	}

	public void ShowConfirmSkillUpgrade()
	{
		if (currentTab == TAB_EQUIPMENT || IsSkillMaxed(currentTab))
			return;

		int skillID = SkillID(currentTab);
		int level = SkillLevel(currentTab);
		Resource cost = ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillID][level];
		if (!CanPay(cost))
			return;

		confirmingSkill = true;
		confirmingSkillTab = currentTab;
		string name = HolyEmpireHelper.Capitalize(ZenvonixData.SkillDictionary[skillID].Name);
		ShowConfirm("Upgrade " + name + " to level " + (level + 1) + "?", cost);
	}

	public void ShowConfirmUnitUpgrade()
	{
		if (IsUnitMaxed())
			return;

		int level = ruler.GetCurrentUnitLevel(unitID);
		Resource cost = ZenvonixConstants.UNIT_UPGRADE_COST[unitID][level];
		if (!CanPay(cost))
			return;

		confirmingSkill = false;
		string name = HolyEmpireHelper.Capitalize(ZenvonixData.UnitDictionary[unitID].Name);
		ShowConfirm("Upgrade " + name + " to level " + (level + 1) + "?", cost);
	}

	public void HideConfirmWindow()
	{
		confirmWindow.SetActive(false);
	}

	/// <summary>
	/// Buys what the confirm window asked for, if it is still affordable and not maxed, and shows
	/// the new levels.
	/// </summary>
	public void Upgrade()
	{
		if (!confirmWindow.activeSelf)
			return;
		HideConfirmWindow();

		if (confirmingSkill)
		{
			if (IsSkillMaxed(confirmingSkillTab))
				return;
			int skillID = SkillID(confirmingSkillTab);
			Resource cost = ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillID][SkillLevel(confirmingSkillTab)];
			if (!CanPay(cost))
				return;

			if (confirmingSkillTab == TAB_SKILL1)
				world.BuyUpgradeSkill1(unitID);
			else
				world.BuyUpgradeSkill2(unitID);
			ShowTab(confirmingSkillTab);
		}
		else
		{
			if (IsUnitMaxed())
				return;
			Resource cost = ZenvonixConstants.UNIT_UPGRADE_COST[unitID][ruler.GetCurrentUnitLevel(unitID)];
			if (!CanPay(cost))
				return;

			world.BuyUpgrade(unitID);
			ShowUnitLevel();
		}

		// The unit list shows the levels too.
		UnitItem[] items = FindObjectsOfType(typeof(UnitItem)) as UnitItem[];
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].UnitID == unitID)
				items[i].UpdateInfo();
		}
	}

	void ShowConfirm(string text, Resource cost)
	{
		confirmText.text = text;
		confirmCostGold.text = cost.gold.ToString();
		confirmCostStone.text = cost.stone.ToString();
		confirmWindow.SetActive(true);
	}

	void ShowUnitLevel()
	{
		UnitData data = ZenvonixData.UnitDictionary[unitID];
		int level = ruler.GetCurrentUnitLevel(unitID);
		unitLevel.text = "LEVEL " + level;

		// Stat arrays are per level, level 1 at index 0.
		int statIndex = System.Math.Max(0, System.Math.Min(level - 1, data.HP.Length - 1));
		hp.text = data.HP[statIndex].ToString();
		ap.text = data.AP[statIndex].ToString();
		damage.text = data.DMG[statIndex].ToString();
		accuracy.text = data.Acc[statIndex].ToString();
		evasion.text = data.Eva[statIndex].ToString();

		bool maxed = IsUnitMaxed();
		unitUpgradeButton.SetActive(!maxed);
		unitMaxLabel.SetActive(maxed);
		if (!maxed)
			ShowCost(ZenvonixConstants.UNIT_UPGRADE_COST[unitID][level], unitCostGold, unitCostStone);
	}

	void ShowSkill(int tab)
	{
		int skillID = SkillID(tab);
		int level = SkillLevel(tab);
		SkillData skill = ZenvonixData.SkillDictionary[skillID];
		skillIcon.spriteName = skill.Name;
		skillName.text = HolyEmpireHelper.Capitalize(skill.Name);
		skillLevel.text = "LEVEL " + level;
		// The description lookup takes the level minus one.
		skillDescription.text = ZenvonixData.DecryptSkillDescription(skill, level - 1);

		bool maxed = IsSkillMaxed(tab);
		skillUpgradeButton.SetActive(!maxed);
		skillMaxLabel.SetActive(maxed);
		if (!maxed)
			ShowCost(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillID][level], skillCostGold, skillCostStone);
	}

	/// <summary>
	/// The equipment the ruler's hero wears ("NO EQUIPMENT" for none), with its non-zero bonuses.
	/// </summary>
	void ShowEquipment()
	{
		int equipID = 0;
		if (ruler.Hero1ID == unitID)
			equipID = ruler.Hero1.equipID;
		else if (ruler.Hero2ID == unitID)
			equipID = ruler.Hero2.equipID;

		EquipmentData data;
		if (equipID <= 0 || !ZenvonixData.EquipmentDictionary.TryGetValue(equipID, out data))
		{
			equipIcon.gameObject.SetActive(false);
			equipName.text = "NO EQUIPMENT";
			equipStats.text = string.Empty;
			return;
		}

		equipIcon.gameObject.SetActive(true);
		equipIcon.atlas = Resources.Load<UIAtlas>(string.Format("Atlas/{0}", data.AtlasName));
		equipIcon.spriteName = data.Name + ".psd";
		equipName.text = data.Name.Capitalize();

		string stats = string.Empty;
		if (data.HP != 0) stats += "HP +" + data.HP + "\n";
		if (data.AP != 0) stats += "AP +" + data.AP + "\n";
		if (data.Damage != 0) stats += "DMG +" + data.Damage + "\n";
		if (data.RegenAP != 0) stats += "AP REGEN +" + data.RegenAP + "\n";
		if (data.Accuracy != 0) stats += "ACC +" + data.Accuracy + "\n";
		if (data.Evasion != 0) stats += "EVA +" + data.Evasion + "\n";
		if (data.CR != 0) stats += "CRIT RATE +" + data.CR + "%\n";
		if (data.CD != 0) stats += "CRIT DMG +" + data.CD + "%\n";
		if (data.AntiStun) stats += "IMMUNE TO STUN\n";
		if (data.AntiPoison) stats += "IMMUNE TO POISON\n";
		if (data.AntiSilence) stats += "IMMUNE TO SILENCE\n";
		equipStats.text = stats.TrimEnd('\n');
	}

	/// <summary>
	/// A part of the cost the player lacks shows in shortColor.
	/// </summary>
	void ShowCost(Resource cost, UILabel goldLabel, UILabel stoneLabel)
	{
		Resource total = ruler.TotalResources;
		goldLabel.text = cost.gold.ToString();
		goldLabel.color = total.gold >= cost.gold ? affordableColor : shortColor;
		stoneLabel.text = cost.stone.ToString();
		stoneLabel.color = total.stone >= cost.stone ? affordableColor : shortColor;
	}

	/// <summary>
	/// False, with the short resources blinking on the top bar and the fail sound, when the
	/// player cannot pay.
	/// </summary>
	bool CanPay(Resource cost)
	{
		Resource total = ruler.TotalResources;
		if (Resource.BiggerOrEqualThan(total, cost))
			return true;

		if (topBar)
		{
			if (total.gold < cost.gold)
				topBar.BlinkGold();
			if (total.stone < cost.stone)
				topBar.BlinkStone();
		}
		AzureSoundManager2D.PlaySFX("SFX_NextFail");
		return false;
	}

	bool IsTabAvailable(int tab)
	{
		if (tab < 0 || tab >= tabPages.Length)
			return false;
		UnitData data = ZenvonixData.UnitDictionary[unitID];
		if (tab == TAB_SKILL2)
			return data.HasSkill2();
		if (tab == TAB_EQUIPMENT)
			return data.IsHero();
		return true;
	}

	int SkillID(int tab)
	{
		UnitData data = ZenvonixData.UnitDictionary[unitID];
		return tab == TAB_SKILL1 ? data.Skill1 : data.Skill2;
	}

	int SkillLevel(int tab)
	{
		return tab == TAB_SKILL1 ? ruler.GetCurrentSkill1Level(unitID) : ruler.GetCurrentSkill2Level(unitID);
	}

	/// <summary>
	/// By the ruler's rule: a skill is maxed at the end of its cost row, and a unit without the
	/// skill has nothing to raise.
	/// </summary>
	bool IsSkillMaxed(int tab)
	{
		return tab == TAB_SKILL1 ? ruler.IsSkill1Maxed(unitID) : ruler.IsSkill2Maxed(unitID);
	}

	bool IsUnitMaxed()
	{
		return ruler.IsUnitMaxed(unitID);
	}
}
