/*
 * Specialises the unit entry for one of the ruler's two heroes. Its UpdateInfo replaces the base
 * version completely, showing dead or standby state, revive cost and a life count for the hero
 * picked by heroIndex. Revive plays a one-second coroutine that brightens the sprite and life
 * boxes while a particle effect runs, and OnDisable resets that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitItemHero : UnitItem
{
	public enum HERO_INDEX
	{
		HERO1 = 0,
		HERO2 = 1
	}
	
	public HERO_INDEX heroIndex;
	public ParticleSystem effect;
	
	public UISprite[] lifeBoxes;
	public AzureTweener[] lifeTweeners;
	public UILabel[] lifeLabels;
	
	public override void UpdateInfo()
	{
		var ruler = World.GetRuler(0);
		
		unitLevel.text = "LEVEL " + ruler.GetCurrentUnitLevel(unitID);
		
		var hero = heroIndex == HERO_INDEX.HERO1 ? ruler.Hero1 : ruler.Hero2;
		
		// Stars come from the hero's own heroID, not from unitID.
		AdjustStar(ZenvonixData.UnitDictionary[hero.heroID].DeployCost);
		
		if (hero.IsDead())
		{
			unassignedUnit.text = "DEAD";
			unassignedUnit.color = Color.white;
		}
		else
		{
			// A living hero counts as assigned when the ruler has no free units of this ID.
			var assigned = ruler.GetFreeUnitCount(unitID) == 0;
			unassignedUnit.text = assigned ? "ASSIGNED" : "STANDBY";
			unassignedUnit.color = assigned ? new Color(1f, 0.880f, 0.675f) : Color.white;
		}
		
		cost.text = hero.ReviveCost.gold.ToString();
		unitSprite.color = hero.IsDead() ? deadColor : Color.white;
		
		lifeBoxes[0].color = hero.IsDead() ? Color.black : Color.white;
		totalUnit.text = "" + hero.life;
		totalUnit.color = hero.life > 0 ? Color.black : ZenvonixConstants.COLOR_TRANSPARENT;
		NormalizeLifeBoxes();
		
		// The buy button serves as the revive button here, so it only shows for a dead hero.
		buyButton.gameObject.SetActive(hero.IsDead());
	}
	
	public void Revive()
	{
		if (!isReviving)
		{
			StartCoroutine(StartReviving());
		}
	}
	
	private static readonly Color deadColor = new Color(0.33f, 0.33f, 0.33f, 1f);
	private bool isReviving = false;
	
	private void NormalizeLifeBoxes()
	{
		for (var i = 0; i < lifeBoxes.Length; i++)
		{
			lifeBoxes[i].gameObject.SetActive(i == 0);
		}
		
		lifeTweeners[0].Finish();
	}
	
	void OnDisable()
	{
		// Deactivating the object stops its coroutines, so without this reset isReviving could
		// stay true and block every later revive.
		isReviving = false;
		effect.Stop();
		
		NormalizeLifeBoxes();
	}
	
	private IEnumerator StartReviving()
	{
		isReviving = true;
		// Refreshes the entry first, then shows every life box with a hidden label. lifeLabels
		// needs at least as many entries as lifeBoxes and lifeTweeners.
		UpdateInfo();
		// Prepare the scene
		for (var i = 0; i < lifeBoxes.Length; i++)
		{
			lifeBoxes[i].gameObject.SetActive(true);
			lifeLabels[i].color = ZenvonixConstants.COLOR_TRANSPARENT;
		}
		
		// Play particle system
		effect.Play();
		
		StartCoroutine(ShowLifeBoxes(0.03f));
		
		var t = 0f;
		var dur = 1f;
		while (t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			
			unitSprite.color = Color.Lerp(deadColor, Color.white, t / dur);
			var cl = Color.Lerp(Color.black, Color.white, t / dur);
			
			for (var i = 0; i < lifeBoxes.Length; i++)
			{
				lifeBoxes[i].color = cl;
			}
		
			yield return null;
		}
		
		// After the 1 second fade, waits for the particle effect to end before collapsing back to
		// the single life box.
		while (effect.isPlaying)
		{
			yield return null;
		}
		
		isReviving = false;
		NormalizeLifeBoxes();
	}
	
	private IEnumerator ShowLifeBoxes(float delay)
	{
		for (var i = 0; i < lifeTweeners.Length; i++)
		{
			lifeTweeners[i].Reset();
		}
		
		for (var i = 0; i < lifeTweeners.Length; i++)
		{
			lifeTweeners[i].Tween();
			lifeLabels[i].color = Color.black;
			yield return new WaitForSeconds(delay);
		}
	}
}
