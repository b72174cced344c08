/*
 * Drives a hero-selection panel for a quest action. Start fills each slot's sprite, image and
 * label from the campaign hero at that index, then subscribes to the static events of the select
 * and begin buttons. A select press sets SelectedHero, which greys out the other slots and raises
 * HeroChanged so each button can restyle itself. A begin press checks the current ruler's EP,
 * deducts the quest cost and hands hero and ruler to the quest controller, or else raises
 * NotEnoughEPTriggered. Show and Hide return fade coroutines for a caller to run, and both share
 * one isAnimating flag.
 */
using System.Collections;
using UnityEngine;
using System;

public class GuildQuestController : MonoBehaviour 
{

	public UIPanel panel;
	public UISprite[] heroImages;
	public UILabel[] heroNames;
	public UISprite[] sprites;
	public UISprite[] circles;
	public AnimationCurve fadeCurve;

	private bool isAnimating = false;
	private int selectedHero;
	private WorldController world;
	private QuestEventController quest;

	public static event Action<int> HeroChanged;
	public static event Action NotEnoughEPTriggered;

	/// <summary>
	/// This property is write-only, and every assignment re-highlights and raises HeroChanged
	/// again, even for the same index.
	/// </summary>
	public int SelectedHero
	{
		set
		{
			selectedHero = value;
			HighlightHero(selectedHero);
		}
	}

	void Start()
	{
		world = GameObject.FindObjectOfType<WorldController>();
		quest = GameObject.FindObjectOfType<QuestEventController>();
		// The loop assumes heroImages, heroNames and circles are at least as long as sprites.
		for(int i = 0; i < sprites.Length; i++)
		{
			string name = ZenvonixData.UnitDictionary[Data.GetCampaignHero(i)].Name;
			sprites[i].spriteName = name;
			heroImages[i].spriteName = name;
			heroNames[i].text = HolyEmpireHelper.Capitalize(name);
		}

		GuildQuestSelectHeroButton.ButtonPressed += HandleButtonPressed;
		GuildQuestBeginButton.ButtonPressed += HandleBeginButtonPressed;
	}

	void OnDestroy()
	{
		GuildQuestSelectHeroButton.ButtonPressed -= HandleButtonPressed;
		GuildQuestBeginButton.ButtonPressed -= HandleBeginButtonPressed;
	}

	void HandleBeginButtonPressed ()
	{
		if(LoadingController.IsLoading) {return;}
		Ruler player = world.GetCurrentRuler();

		if(player.EP >= ZenvonixConstants.ACTION_QUEST_COST)
		{
			AndroidBackButtonController.instance.isActive = false;
			// Index 0 maps to Hero1ID and any other value maps to Hero2ID.
			int hero = (selectedHero == 0) ? player.Hero1ID:player.Hero2ID;
			// EP is deducted before GoQuest runs.
			player.ReduceEP(ZenvonixConstants.ACTION_QUEST_COST);
			quest.GoQuest(hero,player);
		}
		else
		{
			if(NotEnoughEPTriggered != null)
				NotEnoughEPTriggered();
		}
	}

	void HandleButtonPressed (int index)
	{
		if(LoadingController.IsLoading) {return;}
		SelectedHero = index;
		AzureSoundManager2D.PlaySFX("SFX_Assign");
	}

	void HighlightHero(int index)
	{
		for(int i = 0; i < sprites.Length; i++)
		{
			// This compares with the field, not the parameter; the setter assigns the field first,
			// so the two match.
			bool highlight = (i == selectedHero);
			sprites[i].color = highlight ? Color.white : new Color(0.3f,0.3f,0.3f,1);
			circles[i].spriteName = highlight ? "unit select glow.psd" : "unit select.psd";
		}

		if(HeroChanged != null)
			HeroChanged(index);
	}

	public IEnumerator Show()
	{
		// While a fade runs this returns null instead of an enumerator, so callers must handle a
		// null result.
		if(!isAnimating)
			return StartShowing();
		else
			return null;
	}

	public IEnumerator Hide()
	{
		if(!isAnimating)
			return StartHiding();
		else
			return null;
	}

	IEnumerator StartShowing()
	{
		panel.gameObject.SetActive(true);
		isAnimating = true;
		panel.alpha = 0;

		// On every show, the first hero is selected one frame after the panel is activated.
		yield return null;

		SelectedHero = 0;

		float t = 0, dur = 0.3f;
		while(t < dur)
		{
			t += Time.deltaTime;
			// The clamp makes the last frame evaluate the curve at exactly 1.
			if(t > dur) t = dur;
			panel.alpha = fadeCurve.Evaluate(t/dur);
			yield return null;
		}

		isAnimating = false;
	}
	
	IEnumerator StartHiding()
	{
		isAnimating = true;
		
		float t = 0, dur = 0.3f;
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			// The curve is read in reverse, from 1 down to 0, so hiding mirrors the show fade.
			panel.alpha = fadeCurve.Evaluate(1-t/dur);	
			yield return null;
		}
		
		isAnimating = false;
		panel.gameObject.SetActive(false);
	}
}
