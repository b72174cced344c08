/*
 * Drives the hero selection menu. Portrait clicks change the selected hero, and UpdatePreview
 * refreshes the name, the range label, the large sprite and every portrait's material, lock and
 * equip icons. The page buttons switch between page objects. Show and Hide run fade and tween
 * coroutines guarded by isAnimating. The handlers subscribe in Start and unsubscribe in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class SelectHeroController : MainMenuGUIController {
	
	public static event System.Action<int> PageChanged;

	public GameObject root;
	public AzureTweener tweener;
	public UILabel heroName;
	public UILabel rangeLabel;
	public UISprite heroSprite;
	
	public SelectHeroButton[] heroes;
	/// <summary>
	/// Parallel to heroes: index i holds the UI2DSprite of heroes[i], filled once in Start.
	/// </summary>
	private UI2DSprite[] heroesSprite;
	
	public UIPanel panel;
	
	public Material sepiaMaterial;
	public Material grayMaterial;
	public Material normalMaterial;
	
	public GameObject[] disabled;
	public GameObject[] pages;
	
	private int selectedHero = 0;
	private UI2DSprite lastSelectedSprite;
	private bool isAnimating = false;

	/// <summary>
	/// Page numbers are 1-based. The pop sound plays only when the page number differs from this
	/// value.
	/// </summary>
	private int lastPage = 1;
	
	void OnDestroy ()
	{
		SelectHeroButton.ButtonPressed -= HandleButtonPressed;
		SelectHeroDetailButton.ButtonPressed -= HandleDetailButtonPressed;
		SelectHeroPageButton.ButtonPressed -= HandlePageButton;
	}

	void Start ()
	{
		SelectHeroButton.ButtonPressed += HandleButtonPressed;
		SelectHeroDetailButton.ButtonPressed += HandleDetailButtonPressed;
		SelectHeroPageButton.ButtonPressed += HandlePageButton;
		
		heroesSprite = new UI2DSprite[heroes.Length];
		for(int i = 0; i < heroes.Length; i++)
			heroesSprite[i] = heroes[i].GetComponent<UI2DSprite>();
		
		// Starts with the first portrait selected, so heroes must contain at least one button.
		selectedHero = heroes[0].unitID;
		lastSelectedSprite = heroesSprite[0];
		UpdatePreview(heroesSprite[0]);
	}

	void HandlePageButton (int page)
	{
		// Activates pages[page - 1] and deactivates every other page. A page of 0, or one past the
		// array, leaves all pages inactive.
		for(int i = 0; i < pages.Length; i++)
			pages[i].SetActive(i == page - 1);

		if(PageChanged != null)
			PageChanged(page);

		if(page != lastPage) {
			lastPage = page;
			AzureSoundManager2D.PlaySFX("REV3 pop up");
		}
	}

	void HandleDetailButtonPressed(SelectHeroDetailButton.ACTION action) {
		if(isAnimating)
			return;
		if(action == SelectHeroDetailButton.ACTION.HIDE) {
			// Closing the detail view restores the preview for the last selected hero.
			UpdatePreview(lastSelectedSprite);
		}
	}
	
	void HandleButtonPressed (SelectHeroButton.ACTION action, int unitID, UI2DSprite sprite) {
		if(isAnimating)
			return;
		
		switch(action) {
		case SelectHeroButton.ACTION.SELECT:
			selectedHero = unitID;
			lastSelectedSprite = sprite;
			UpdatePreview(sprite);
			AzureSoundManager2D.PlaySFX("SFX_HeroClick");
			break;
		}
	}
	
	public override Coroutine Show ()
	{
		if(!isAnimating) {
			UpdatePreview(lastSelectedSprite);
			return StartCoroutine(StartShowing());
		}
		return null;
	}
	
	private IEnumerator StartShowing()
	{
		isAnimating = true;
		ThrowMenuShownEvent(this, true);
		panel.gameObject.SetActive(true);
		// Resetting lastPage to 1 before selecting page 1 opens the first page without the pop
		// sound.
		lastPage = 1;
		HandlePageButton(1);
		tweener.Reset();
		tweener.Tween();
		
		float t = 0, dur = 0.2f;
		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = t / dur;
			yield return null;
		}
		
		while(tweener.IsTweening)
			yield return null;
		
		// The objects in disabled stay active while the menu is hidden. They are switched off once
		// the show animation ends and on again as hiding begins.
		EnableDisabled(false);
		isAnimating = false;
	}
	
	public override Coroutine Hide ()
	{
		if(!isAnimating)
			return StartCoroutine(StartHiding());
		return null;
	}

	private IEnumerator StartHiding()
	{
		isAnimating = true;
		ThrowMenuShownEvent(this, false);
		EnableDisabled(true);
		tweener.TweenBack();
		
		float t = 0, dur = 0.4f;
		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = 1 - (t / dur);
			yield return null;
		}
		
		while(tweener.IsTweening)
			yield return null;
		
		// isAnimating is cleared before the panel is deactivated.
		isAnimating = false;
		panel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The name and range come from selectedHero, while the highlight comes from the sprite
	/// argument, so the two must refer to the same hero. Selected portraits use normalMaterial,
	/// other unlocked ones sepia and locked ones gray. A locked portrait loses its collider, so it
	/// cannot be clicked, and shows the lock icon. The equip icon appears only on unlocked heroes
	/// whose saved equipment value is above 0.
	/// </summary>
	private void UpdatePreview(UI2DSprite selectedSprite) {
		string spriteName = ZenvonixData.UnitDictionary[selectedHero].Name;
		
		heroName.text = spriteName.Capitalize();
		rangeLabel.text = (ZenvonixData.UnitDictionary[selectedHero].Type == ZenvonixConstants.UNIT_TYPE_MELEE)? "SHORT-RANGED": "LONG-RANGED";
		heroSprite.spriteName = spriteName;
		
		for(int i = 0; i < heroesSprite.Length; i++) {
			bool isSelected = heroesSprite[i] == selectedSprite;
			bool isOpen = Data.IsHeroUnlocked(heroes[i].unitID);
			
			heroesSprite[i].material = (isSelected)? normalMaterial : 
										(isOpen)? sepiaMaterial: grayMaterial;
			
			heroes[i].GetComponent<Collider>().enabled = isOpen;
			heroes[i].lockIcon.gameObject.SetActive(!isOpen);
			if(isOpen) {
				bool equipped = (Data.LoadHeroEquipment(heroes[i].unitID) > 0);
				heroes[i].equipIcon.gameObject.SetActive(equipped);
			} else {
				heroes[i].equipIcon.gameObject.SetActive(false);
			}
		}
	}

	private void EnableDisabled (bool enable)
	{
		for(int i = 0; i < disabled.Length; i++)
			disabled[i].SetActive(enable);
	}
}
