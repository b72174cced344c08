/*
 * Runs one entry of a unit list. Setting UnitID fills the name, sprite and star row from the unit
 * tables. UpdateInfo then reads the first ruler's counts and unlock state to fill the labels,
 * choose the hire currency, and show or hide the whole entry. Unlock starts several coroutines at
 * once: the lock fades away, the buy button's text and cost cross-fade, the sprite and box
 * brighten, and the info objects appear one by one. The WorldController reference is static, so
 * once any entry's Awake or World access has filled it, every entry shares it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("World/UnitItem")]
public class UnitItem : MonoBehaviour
{
	protected int unitID;
	public int UnitID
	{
		get { return unitID; }
		// Every assignment refreshes the whole view, so setting the same ID again still redraws
		// it.
		set
		{
			unitID = value;
			UpdateView();
		}
	}
	
	public UISprite unitSprite;
	public UILabel unitName;
	public UILabel unitLevel;
	public UILabel totalUnit;
	public UILabel unassignedUnit;
	
	public UILabel buttonLabel;
	public UILabel cost;
	public UISprite costIcon;
	public UIButton buyButton;
	public UnitMenuButton buyButtonHandler;
	
	public UIButton expelButton;
	public GameObject lockButton;
	public UISprite lockSprite;
	public AzureTweener lockTweener;
	
	public GameObject[] infos;
	public AzureTweener[] tweeners;
	public UISprite box;
	
	public bool canBeBought = true;
	
	public Transform unitCountTransform;
	
	public GameObject[] stars;
	public Azure2DLayouter starLayouter;
	
	/// <summary>
	/// Falls back to WorldController.Instance whenever the shared field is null or a destroyed
	/// object, so this works even before this entry's Awake has run.
	/// </summary>
	protected WorldController World
	{
		get
		{
			if (!world)
			{
				world = WorldController.Instance;
			}
			return world;
		}
	}
	
	protected static WorldController world;
	
	void Awake()
	{
		if (!world)
		{
			world = WorldController.Instance;
		}
	}
	
	void Start()
	{
	}
	
	public Transform UnitCountTransform
	{
		get { return unitCountTransform; }
	}
	
	/// <summary>
	/// Special units are shown or hidden here by unlock state, but UpdateInfo runs next and can
	/// still hide the entry based on the ruler's own unlock check.
	/// </summary>
	protected void UpdateView()
	{
		var unit = ZenvonixData.UnitDictionary[unitID];
		if (unit.Category == ZenvonixConstants.UNIT_CATEGORY_SPECIAL)
		{
			gameObject.SetActive(Data.IsUnitUnlocked(unitID));
		}
		
		var name = ZenvonixData.UnitDictionary[unitID].Name;
		
		unitSprite.spriteName = name;
		unitName.text = HolyEmpireHelper.Capitalize(name);
		
		AdjustStar(ZenvonixData.UnitDictionary[unitID].DeployCost);
		
		UpdateInfo();
		
		// Applied after UpdateInfo, so canBeBought overrides whatever button state an override of
		// UpdateInfo set.
		buyButton.gameObject.SetActive(canBeBought);
	}
	
	public virtual void UpdateInfo()
	{
		var ruler = World.GetRuler(0);
		
		unitLevel.text = "LEVEL " + ruler.GetCurrentUnitLevel(unitID);
		totalUnit.text = "HIRED: " + ruler.GetTotalUnitCount(unitID);
		unassignedUnit.text = "STANDBY: " + ruler.GetFreeUnitCount(unitID);
		
		// Quick dirty hack
		var unlocked = ruler.IsUnitUnlocked(unitID);
		if (!unlocked)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// NOTE: Only activate it if it is not active yet
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);
			unitSprite.color = Color.white;
			
			EnableInfos(true);
			
			var uCost = ZenvonixConstants.UNIT_COST[unitID];
			// Shows whichever price is larger, and a tie goes to gold: gold 100 and stone 100
			// shows 100 with the gold icon, while gold 0 and stone 50 shows 50 with the stone
			// icon.
			var isGold = uCost.gold >= uCost.stone;
			
			buttonLabel.text = ZenvonixData.UnitDictionary[unitID].Category == ZenvonixConstants.UNIT_CATEGORY_HERO ? "REVIVE" : "HIRE";
			cost.text = isGold ? uCost.gold.ToString() : uCost.stone.ToString(); 
			costIcon.spriteName = isGold ? "icongold.psd" : "iconstone.psd";
		}
		
		bool canExpel = ruler.CanExpel(unitID);
		
		// Turning the object off and on again makes Unity run OnDisable and OnEnable on its
		// components after the collider and colour change.
		expelButton.GetComponent<Collider>().enabled = canExpel;
		expelButton.defaultColor = Color.white;
		expelButton.UpdateColor(true);
		expelButton.gameObject.SetActive(false);
		expelButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows the first cost stars and hides the rest. For example, cost 3 with five stars shows
	/// indices 0 to 2. Zero or less hides them all, and a cost above the array length shows them
	/// all. The layouter then repositions the visible stars.
	/// </summary>
	protected void AdjustStar(int cost)
	{
		for (var i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < cost);
		}
		
		starLayouter.ApplyLayout();
	}
	
	/// <summary>
	/// Besides the info objects and the box tint, this picks the button action (buy when enabled,
	/// unlock when not). It also returns the label, cost and icon to full alpha, which undoes any
	/// fade left by SwapButton.
	/// </summary>
	private void EnableInfos(bool enable)
	{
		for (var i = 0; i < infos.Length; i++)
		{
			infos[i].SetActive(enable);
		}
		box.color = enable ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1f);
		
		buyButtonHandler.action = enable ? UnitMenuButton.ACTION.UNIT_BUY : UnitMenuButton.ACTION.UNIT_UNLOCK;
		
		if (!enable)
		{
			AdjustStar(0);
		}
		
		lockButton.SetActive(false);
		
		var col = buttonLabel.color;
		col.a = 1f;
		buttonLabel.color = col;
		
		col = costIcon.color;
		col.a = 1f;
		costIcon.color = col;
		
		col = cost.color;
		col.a = 1f;
		cost.color = col;
	}
	
	public void Unlock()
	{
		// The flag stops a second click from starting an overlapping animation while one is still
		// running.
		if (!isAnimating)
		{
			StartCoroutine(PlayUnlockAnimation());
		}
	}
	private bool isAnimating = false;
	private IEnumerator PlayUnlockAnimation()
	{
		isAnimating = true;
		
		// SwapButton, the colour fades and ShowInfo all run in parallel; only the 0.5 second lock
		// fade is waited on here.
		StartCoroutine(SwapButton());
		
		var targetCol = lockSprite.color;
		targetCol.a = 0f;
		lockTweener.Reset();
		lockTweener.Tween();
		
		StartCoroutine(LerpColor(unitSprite, 0.3f, unitSprite.color, Color.white));
		StartCoroutine(LerpColor(box, 0.3f, box.color, Color.white));
		
		StartCoroutine(ShowInfo(0.15f));
		
		yield return StartCoroutine(LerpColor(lockSprite, 0.5f, lockSprite.color, targetCol));
		lockButton.SetActive(false);
		
		// Polls the last tweener every 0.1 seconds. ShowInfo starts the tweeners in index order,
		// so the last one starts latest. tweeners must not be empty.
		while (tweeners[tweeners.Length - 1].IsTweening)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		isAnimating = false;
	}
	
	private IEnumerator ShowInfo(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Staggers the reveal: with a delay of 0.15 and three infos, they start at 0.15, 0.25 and
		// 0.35 seconds. tweeners needs at least as many entries as infos.
		for (var i = 0; i < infos.Length; i++)
		{
			infos[i].SetActive(true);
			tweeners[i].Reset();
			tweeners[i].Tween();
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	private IEnumerator SwapButton()
	{
		var targetCol = buttonLabel.color;
		targetCol.a = 0f;
		StartCoroutine(LerpColor(buttonLabel, 0.3f, buttonLabel.color, targetCol));
		
		targetCol = cost.color;
		targetCol.a = 0f;
		StartCoroutine(LerpColor(cost, 0.3f, cost.color, targetCol));
		
		targetCol = costIcon.color;
		targetCol.a = 0f;
		// All three fades last 0.3 seconds, so waiting on the icon's fade alone is enough before
		// the text changes while invisible.
		yield return StartCoroutine(LerpColor(costIcon, 0.3f, costIcon.color, targetCol));
		
		// Change text and cost
		var unitCost = ZenvonixConstants.UNIT_COST[unitID];
		var isGold = unitCost.gold >= unitCost.stone;
		
		buttonLabel.text = ZenvonixData.UnitDictionary[unitID].Category == ZenvonixConstants.UNIT_CATEGORY_HERO ? "REVIVE" : "HIRE";
		cost.text = isGold ? unitCost.gold.ToString() : unitCost.stone.ToString(); 
		costIcon.spriteName = isGold ? "icongold.psd" : "iconstone.psd";
		buyButtonHandler.action = UnitMenuButton.ACTION.UNIT_BUY;
		
		targetCol = buttonLabel.color;
		targetCol.a = 1f;
		StartCoroutine(LerpColor(buttonLabel, 0.3f, buttonLabel.color, targetCol));
		
		targetCol = cost.color;
		targetCol.a = 1f;
		StartCoroutine(LerpColor(cost, 0.3f, cost.color, targetCol));
		
		targetCol = costIcon.color;
		targetCol.a = 1f;
		yield return StartCoroutine(LerpColor(costIcon, 0.3f, costIcon.color, targetCol));
	}
	
	private IEnumerator LerpColor(UIWidget widget, float dur, Color startCol, Color targetCol)
	{
		var t = 0f;
		// Clamping t makes the last frame land exactly on targetCol. With dur 0.3 and 0.1 second
		// frames, the widget gets 1/3, then 2/3, then the full target. A dur of zero or less never
		// enters the loop and leaves the colour unchanged.
		while (t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			widget.color = Color.Lerp(startCol, targetCol, t / dur);
			yield return null;
		}
	}
}
