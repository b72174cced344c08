/*
 * Shows a slide-in panel listing a fortress's unit slots, either as enemies with an optional
 * attack button or as allies, and turns the attack button into an attack request. Other code
 * reaches it through the static instance via ShowEnemies and ShowAllies, and show, hide and attack
 * also arrive as FortressInfoButton events. The show and hide coroutines share the isAnimating
 * flag, so a request made mid-animation is dropped. A plain show displays the fortress last
 * reported by WorldController's FortressChanged event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyInfoController : MonoBehaviour {
	public UIPanel panel;
	public UISprite background;
	public UISprite[] circles;
	public UILabel[] levels;
	public UISprite[] sprites;
	public AzureTweener tweener;
	
	public UIButton attackButton;
	public UISprite[] horses;
	public UISprite[] dragons;
	public UILabel title;
	
	GameObject root;
	bool isAnimating;
	Fortress selectedCastle;
	
	const string spriteCircle = "unit select.psd";
	const string spriteCircleGlow = "unit select glow.psd";

	static EnemyInfoController instance;

	public static EnemyInfoController Instance { get { return instance; } }
	bool isAttacking;
	
	/// <summary>
	/// Only the first instance registers itself; a later one leaves the static reference unchanged.
	/// </summary>
	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		root = panel.gameObject;
		WorldController.Instance.FortressChanged += FortressChangedHandler;
		FortressInfoButton.ButtonPressed += ButtonHandler;
		 
	}
	
	void OnDestroy () {
		if (instance == this)
			instance = null;
		WorldController.Instance.FortressChanged -= FortressChangedHandler; 
		FortressInfoButton.ButtonPressed -= ButtonHandler;
	}
	
	void FortressChangedHandler (Fortress selected) {
		selectedCastle = selected;
	}
	
	
	void ButtonHandler (FortressInfoButton.ACTION action) {
		switch (action) {
			case FortressInfoButton.ACTION.SHOW:
				Show();
				break;
			case FortressInfoButton.ACTION.HIDE:
				Hide();
				break;
			case FortressInfoButton.ACTION.ATTACK:
				// isAttacking stays true until the request reaches the world, so repeated ATTACK
				// presses start one attack.
				if (!isAttacking) {
					StartCoroutine(BeginAttack());
				}
				break;
		}
	}
	
	void ShowDragons (bool show) {
		for (int i=0; i<dragons.Length; i++) {
			dragons[i].gameObject.SetActive(show);
		}
	}
	
	void ShowHorses (bool show) {
		for (int i=0; i<horses.Length; i++) {
			horses[i].gameObject.SetActive(show);
		}
	}
	
	void AdjustTitle (bool allies) {
		title.text = allies ? "FOrmATION" : "ENEmIES";
		ShowHorses(allies);
		ShowDragons(!allies);
	}
	
	void Show () {
		Show (false, selectedCastle, false);
	}
	
	/// <summary>
	/// The title and the horse and dragon icons switch even when the show itself is skipped by a
	/// running animation.
	/// </summary>
	void Show (bool allies, Fortress f, bool canAttack) {
		AdjustTitle(allies);
		if (!isAnimating) {
			StartCoroutine(StartShowing(f, canAttack));
		}
	}
	
	public static void ShowEnemies (Fortress f) {
		instance.Show(false, f, true);
	}
	
	public static void ShowAllies (Fortress f) {
		instance.Show(true, f, false);
	}
	
	IEnumerator BeginAttack () {
		AndroidBackButtonController.instance.isActive = false;
		isAttacking = true;
		var world = WorldController.Instance;
		var req = new AttackRequest();
		req.attackerFort = world.SelectedFortress;
		// Copies the list so the request keeps its units after ClearUnits below empties the
		// fortress's slots.
		req.attackingUnits = new List<Character> (world.SelectedFortress.Units);
		req.target = world.TargetFortress;
		req.isPlayerAttacking = true;
		req.attackingRuler = world.GetCurrentRuler();
		req.isPlayerInvolved = true;
		// The fortress is cleared and the attack processed only after the running animation ends.
		Hide ();
		while (isAnimating) {
			yield return null;
		}
		world.SelectedFortress.ClearUnits(true);
		world.ProcessPlayerAttackRequest(req);
		
		AndroidBackButtonController.instance.isActive = true;
		isAttacking = false;
	}
	
	IEnumerator StartShowing (Fortress f, bool canAttack) {
		isAnimating = true;
		AzureSoundManager2D.PlaySFX ("SFX_SlideScreen");
		
		attackButton.gameObject.SetActive(canAttack);
		root.SetActive(true);
		// circles, levels and sprites are indexed by slot, so each needs at least as many entries
		// as the fortress has slots.
		List<Character> units = f.Units;
		for (int i=0; i<units.Count; i++) {
			bool hasUnit = units[i] != null;
			circles[i].spriteName = hasUnit ? spriteCircle : spriteCircleGlow;
			levels[i].gameObject.SetActive(hasUnit);
			if (hasUnit) {
				sprites[i].gameObject.SetActive(true);
				sprites[i].spriteName = units[i].PortraitName;
				int level = units[i].Level;
				// Owned fortresses show the owning ruler's level for that unit ID, found at index
				// Owner-1; with Owner 0 the unit's own Level is shown.
				if (f.Owner>0) {
					level = WorldController.Instance.GetRuler(f.Owner-1).GetCurrentUnitLevel(units[i].ID);
				}
				levels[i].text = "LEVEL " + level;
			} else {
				sprites[i].gameObject.SetActive(false);
			}
		}
		tweener.Reset();
		tweener.Tween ();
		float t=0;
		float dur = 0.2f;
		// Fades in over 0.2 seconds; 0.1 seconds in, alpha is 0.5, and the clamp lands the last
		// frame on exactly 1.
		while (t<dur) {
			t+=Time.deltaTime;
			if (t>dur) {
				t = dur;
			}
			panel.alpha = t/dur;
			yield return null;
		}
		panel.Refresh();
		while (tweener.IsTweening) {
			yield return null;
		}
		isAnimating = false;
	}
	
	public void Hide () {
		if (!isAnimating) {
			StartCoroutine(StartHiding());
		}
	}
	
	IEnumerator StartHiding () {
		isAnimating = true;
		AzureSoundManager2D.PlaySFX ("SFX_SlideScreenClose");
		tweener.TweenBack ();
		float t=0;
		float dur = 0.2f;
		while (t<dur) {
			t+=Time.deltaTime;
			if (t>dur) {
				t = dur;
			}
			panel.alpha = 1-(t/dur);
			yield return null;
		}
		
		while (tweener.IsTweening) {
			yield return null;
		}
		// The panel is switched off only after the slide-back tween ends, and isAnimating clears
		// one frame later.
		root.SetActive(false);
		yield return null;
		isAnimating=false;
	}
}
