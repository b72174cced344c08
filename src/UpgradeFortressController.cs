/*
 * Fills and fades in a panel that describes the selected fortress's next level: the level label,
 * castle sprite, damage reduction, upgrade cost and income or population rows that depend on the
 * fortress type. Each value is read from constant tables at index fort.Level+1, and each shown
 * figure gets a looping arrow animation. The cost labels turn red and the upgrade button's
 * collider is disabled when ruler 0 holds less gold or stone than the cost. Upgrade asks ruler 0
 * to upgrade the selected fortress, then fades the panel out through UnShow, which deactivates it
 * once its tweener finishes.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("World/UpgradeFortressController")]
public class UpgradeFortressController : WorldManager {
	public UILabel fortressName;
	public UILabel costGold;
	public UILabel costStone;
	public UIButton upgradeButton;
	public UISprite castleSprite;
	public UILabel resource1Value;
	public UILabel resource2Value;
	public UILabel nextReduction;
	public AzureTweener reductionArrow;
	public AzureTweener resource1Arrow;
	public UISprite resource1Icon;
	public AzureTweener resource2Arrow;
	public UISprite resource2Icon;
	public AzureTweener populationArrow;
	public UILabel populationValue;
	
	public Azure2DLayouter layouter;
	
	public AzureTweener tweener;
	public UIPanel panel;
	
	private const string goldIcon = "icongold.psd";
	private const string stoneIcon = "iconstone.psd";
	
	protected override void Start () {

	}

	public void Show() {
		Fortress fort = world.SelectedFortress;
		panel.gameObject.SetActive(true);
		fortressName.text = "LEVEL " + (fort.Level + 1);
		
		// The sprite table is indexed first by fortress type and then by level, so this shows the
		// castle as it will look after the upgrade.
		castleSprite.spriteName = ZenvonixConstants.FORTRESS_SPRITE_NAMES[fort.type][fort.Level+1];
		              
		nextReduction.text = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[fort.type][fort.Level+1] + "%";		 
		StartCoroutine(AnimateArrow(reductionArrow));

		Resource costUpgrade = fort.GetLevelUpCost();
		costGold.text = costUpgrade.gold.ToString();
		costStone.text = costUpgrade.stone.ToString();

		// CAPITAL fills both resource rows and population. GOLD and STONE use only row 1, with the
		// matching icon. SPECIAL and STRONGHOLD show gold and stone but hide population. Any other
		// type leaves the rows as a previous call set them.
		switch (fort.type) {
		case FORTRESS_TYPE.CAPITAL:
			
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			resource1Value.text = fort.NextIncome.gold.ToString();
			resource1Icon.spriteName = goldIcon;
			StartCoroutine(AnimateArrow(resource1Arrow));
			
			resource2Arrow.transform.parent.gameObject.SetActive(true);
			resource2Value.text = fort.NextIncome.stone.ToString();
			resource2Icon.spriteName = stoneIcon;
			StartCoroutine(AnimateArrow(resource2Arrow));
			
			populationArrow.transform.parent.gameObject.SetActive(true);
			populationValue.text = ZenvonixConstants.CAPITAL_POPULATION[fort.Level+1].ToString();
			StartCoroutine(AnimateArrow(populationArrow));
			break;
		case FORTRESS_TYPE.GOLD:
			
			populationArrow.transform.parent.gameObject.SetActive(false);
			resource2Arrow.transform.parent.gameObject.SetActive(false);
			
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			resource1Value.text = fort.NextIncome.gold.ToString();
			resource1Icon.spriteName = goldIcon;
			StartCoroutine(AnimateArrow(resource1Arrow));
			
			break;
		case FORTRESS_TYPE.STONE:
			
			populationArrow.transform.parent.gameObject.SetActive(false);
			resource2Arrow.transform.parent.gameObject.SetActive(false);
			
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			resource1Value.text = fort.NextIncome.stone.ToString();
			resource1Icon.spriteName = stoneIcon;
			StartCoroutine(AnimateArrow(resource1Arrow));
			
			break;
		case FORTRESS_TYPE.SPECIAL:
		case FORTRESS_TYPE.STRONGHOLD:
			populationArrow.transform.parent.gameObject.SetActive(false);
			resource2Arrow.transform.parent.gameObject.SetActive(true);
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			
			resource1Value.text = fort.NextIncome.gold.ToString();
			resource2Value.text = fort.NextIncome.stone.ToString();
			resource1Icon.spriteName = goldIcon;
			resource2Icon.spriteName = stoneIcon;  
			StartCoroutine(AnimateArrow(resource1Arrow));
			StartCoroutine(AnimateArrow(resource2Arrow));
			break;
		} 

		// This runs after the rows' active states are set, so the layout works from the final set
		// of visible rows.
		layouter.ApplyLayout();

		// Set the num to red if player doesnt have enough resource
		Resource owned = world.GetRuler(0).TotalResources;
		bool enoughResources = true;
		if (owned.gold < costUpgrade.gold) {
			costGold.color = Color.red;
			enoughResources = false;
		} else {
			costGold.color = Color.white;
		}

		if (owned.stone < costUpgrade.stone) {
			costStone.color = Color.red;
			enoughResources = false;
		} else {
			costStone.color = Color.white;
		}
		
		// With the collider off, the button stays visible but cannot be clicked.
		upgradeButton.GetComponent<Collider>().enabled = enoughResources;

		// Deactivating and then reactivating makes Unity call OnDisable and OnEnable on the
		// button's components after the collider change above.
		upgradeButton.gameObject.SetActive(false);
		upgradeButton.gameObject.SetActive(true);
		
		StartCoroutine(StartShowing());
	}

	/// <summary>
	/// Fades the panel alpha from 0 to 1 over 0.3 s while the tweener plays, then waits for the
	/// tweener. With 0.1 s frames, alpha goes 0.33, 0.67, 1.
	/// </summary>
	private IEnumerator StartShowing() {
		tweener.Reset();
		tweener.Tween();
		float t = 0;
		float dur = 0.3f;
		panel.alpha = 0;
		while ( t < dur ) {
			t += Time.deltaTime;
			// Clamping makes the last frame land exactly on full alpha instead of overshooting.
			if ( t > dur ) {
				t = dur;
			}
			panel.alpha = t/dur;
			yield return null;
		}
		while (tweener.IsTweening) {
			yield return null;
		}
	}
	
	public void UnShow() {
		StartCoroutine(StartUnShowing());
	}
	
	/// <summary>
	/// This mirrors StartShowing. The panel is deactivated only after both the alpha fade and the
	/// tween back have finished.
	/// </summary>
	private IEnumerator StartUnShowing() {
		tweener.TweenBack();
		float t = 0;
		float dur = 0.3f;
		while ( t < dur ) {
			t += Time.deltaTime;
			if ( t > dur ) {
				t = dur;
			}
			panel.alpha = 1-(t/dur);
			yield return null;
		}
		while (tweener.IsTweening) {
			yield return null;
		}
		panel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The active check runs only once, at start. If the arrow is active then, it replays its tween
	/// forever, because nothing in this loop ends it. Yielding a float such as arrow.duration
	/// resumes on the next frame, as any plain value does in a Unity coroutine.
	/// </summary>
	private IEnumerator AnimateArrow(AzureTweener arrow) {
		if (arrow.gameObject.activeSelf) {
			while (true) {
				arrow.Reset();
				arrow.Tween();
				while (arrow.IsTweening) {
					yield return arrow.duration;
				}
			}
		}
	}

	public void Upgrade() {
		// While an upgrade is already in progress, a second press does nothing and the panel stays
		// open.
		if (!world.IsUpgradingFortress) {
			world.GetRuler(0).UpgradeFortress(world.SelectedFortress);
			world.SelectedFortress = world.SelectedFortress;
			UnShow();
		}
	}
}
