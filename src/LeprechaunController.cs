/*
 * Moves a bonus marker between fortresses and pays the owning ruler extra income. After the
 * tutorial, Start subscribes to world events, waits for the world to load and restores the saved
 * turn count and fortress. Each phase change counts down; at zero the count resets and the marker
 * moves, either placed for the first time or relocated, then saved and animated to its new
 * fortress. When the ruler who owns the marked fortress gets the turn, that ruler receives the
 * multiplied income minus the normal income. Static helpers read the single instance set in Awake.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class LeprechaunController : MonoBehaviour 
{
	public static event Action<bool> LeprechaunShowing;
	public static event Action LeprechaunFinishAnimating;

	public static bool IsLeprechaunHere(Fortress fort)
	{
		// With no marker placed, a null fortress argument returns true.
		return (instance.currentFort == fort);
	}

	public static bool IsLeprechaunInPlayer()
	{
		if(instance.currentFort == null)
			return false;

		return instance.currentFort.IsOwnedByPlayer;
	}

	public GameObject worldLepre;
	public ParticleSystem lepreGlower;
	public UIWidget guiLepre;
	public UIWidget parentGUI;
	public UILabel resourceGold;
	public UILabel resourceStone;
	
	bool isLoaded = false;
	int turnBeforeMove;
	Fortress currentFort, lastFort;
	WorldController world;

	static LeprechaunController instance;
	static Dictionary<FORTRESS_TYPE,float> multipliers = new Dictionary<FORTRESS_TYPE,float> 
	{
		{FORTRESS_TYPE.CAPITAL, 2},
		{FORTRESS_TYPE.SPECIAL, 2},
		{FORTRESS_TYPE.GOLD, 2},
		{FORTRESS_TYPE.STONE, 2},
		{FORTRESS_TYPE.STRONGHOLD, 2}
	};

	public void Save(bool save)
	{
		if (world != null)
		{
			// The turn count and fortress index are joined by the ∞ separator, for example "3∞12".
			string saveString = turnBeforeMove +"∞"+ world.GetFortressIndex(currentFort);		
			Data.SaveLeprechaun(saveString,save);
		}
	}
	
	bool Load()
	{
		string loadString = Data.LoadLeprechaun();
		// An empty string means nothing was saved; any other text is parsed without checks, and
		// int.Parse throws on malformed input.
		if (loadString != string.Empty)
		{
			string[] args = loadString.Split(new string[]{"∞"}, StringSplitOptions.None);
			turnBeforeMove = int.Parse(args[0]);
			int fortIndex = int.Parse(args[1]);
			// A negative index restores the state with no marker placed.
			currentFort = (fortIndex > -1) ? world.GetFortresses()[fortIndex] : null;
			// Setting lastFort to the same fortress makes the next move animate away from the
			// restored spot.
			lastFort = currentFort;

			return true;
		}


		return false;
	}
	
	void Awake()
	{
		instance = this;
	}

	IEnumerator Start () 
	{
		if(Data.IsFinishedTutorial())
		{
			world = WorldController.Instance;
			world.FortressChanged += HandleFortressChanged;
			BottomPanelController.Showing += HandleShowing;
			world.RulerChanged += HandleRulerChanged;
			world.PhaseChanged += HandlePhaseChanged;
			// isLoaded records that the subscriptions were made, so OnDestroy unsubscribes only in
			// that case.
			isLoaded = true;
			
			while(!world.IsLoaded) yield return null;
			
			if(Load())
			{
				ShowIconInstantly();
			}
		}
	}
	
	void OnDestroy()
	{
		if(isLoaded)
		{		
			world.FortressChanged -= HandleFortressChanged;
			BottomPanelController.Showing -= HandleShowing;
			world.RulerChanged -= HandleRulerChanged;
			world.PhaseChanged -= HandlePhaseChanged;
		}
	}
	
	void HandlePhaseChanged ()
	{
		// A saved count of 1, for example, drops to 0 on the next phase change, is reset to
		// LEPRECHAUN_STAY_DURATION and triggers a move.
		turnBeforeMove--;
		if(turnBeforeMove <= 0)
		{
			turnBeforeMove = ZenvonixConstants.LEPRECHAUN_STAY_DURATION;
			Move();
		}
	}
	
	void HandleRulerChanged (Ruler ruler)
	{
		if(currentFort == null)
			return;
			
		// Owner numbers are one-based against the ruler list, so Owner 2 maps to ruler index 1.
		if(ruler == world.GetRuler(currentFort.Owner-1))
		{
			GiveBonus();
		}
	}
	
	void HandleShowing ()
	{
		ShowIconGUI();
	}
	
	void HandleFortressChanged(Fortress fort)
	{
		if(currentFort != null && fort == currentFort)
		{
			ShowIconGUI();
		}
	}
	
	Coroutine Move()
	{	
		return StartCoroutine(StartMoving());
	}
	
	IEnumerator StartMoving()
	{
		lastFort = currentFort;

		if(currentFort == null)
		{
			// On first placement the flag from LoadLeprechaunInfo decides between a random
			// fortress and ruler 0's capital.
			bool proceed = Data.LoadLeprechaunInfo();

			if(proceed)
			{
				List<Fortress> forts = world.GetFortresses();
				currentFort = forts[AzureRNG.PickRandomIndex(forts.Count)];
			}
			else
			{
				currentFort = world.GetRuler(0).Capital;
			}

			Save(true);
			
			if(LeprechaunShowing != null)
				LeprechaunShowing(true);
			StartCoroutine(ShowIcon());		
		}
		else
		{
			List<Fortress> fortresses = new List<Fortress>(world.GetFortresses());
			fortresses.Remove(currentFort);
			int currentOwner = currentFort.Owner;
			// With chance LEPRECHAUN_MOVE_CHANCE the marker goes to a fortress of another owner,
			// otherwise to another fortress of the same owner. If no candidate exists it falls
			// back to any fortress other than the current one, which was removed from the list
			// first.
			bool changeRuler = AzureRNG.TryChance(ZenvonixConstants.LEPRECHAUN_MOVE_CHANCE);
			IEnumerable<Fortress> candidates = 
				from f in fortresses
					where ((changeRuler)? f.Owner != currentOwner : f.Owner == currentOwner)
					select f;
			if (candidates.Count() > 0)
			{
				// candidates is a deferred query, so Count and ElementAt each run it again over
				// the list.
				currentFort = candidates.ElementAt(AzureRNG.PickRandomIndex(candidates.Count()));
			}
			else
				currentFort = fortresses[AzureRNG.PickRandomIndex(fortresses.Count)];
			Save(true);
			
			if(LeprechaunShowing != null)
				LeprechaunShowing(false);
			StartCoroutine(ShowIcon());
		}
		yield break;
	}
	
	void GiveBonus()
	{
		if(currentFort == null)
			return;
		
		// An owner below 1 means the fortress is unowned, so no bonus is paid.
		if(currentFort.Owner < 1) 
			return;
			
		Ruler ruler = world.GetRuler(currentFort.Owner-1);
		
		if(ruler.IsDefeated)
			return;

		// Since every multiplier is 2, income times 2 minus income gives the ruler one extra copy
		// of the fortress income.
		Resource bonus = (currentFort.Income * multipliers[currentFort.type]);
		bonus -= currentFort.Income;
		ruler.AddResources(bonus);
	}
	
	void ShowIconGUI()
	{	
		if(currentFort == null)
			return;
			
		if(currentFort == world.SelectedFortress)
		{
			guiLepre.gameObject.SetActive(true);
			// The GUI marker is reparented under parentGUI and drawn one depth above it so that it
			// appears on top.
			guiLepre.transform.parent = parentGUI.transform;
			guiLepre.transform.localScale = Vector3.one;
			guiLepre.transform.localPosition = new Vector3(45,-36,0);
			guiLepre.depth = parentGUI.depth + 1;
			
			Resource income = currentFort.Income;
			
			int gainGold  = Mathf.FloorToInt(income.gold * multipliers[currentFort.type]);
			// Gains are floored and prefixed with a colour tag when they exceed the base income,
			// and a gain of 0 shows "-". For example, 7 gold at ×2 shows 14 in the tag colour.
			resourceGold.text = (gainGold > income.gold) ? "[00FB10]" : string.Empty;
			resourceGold.text += (gainGold > 0) ? gainGold.ToString() : "-";
			
			int gainStone = Mathf.FloorToInt(income.stone * multipliers[currentFort.type]);
			resourceStone.text = (gainStone > income.stone) ? "[00FB10]" : string.Empty;
			resourceStone.text += (gainStone > 0) ? gainStone.ToString() : "-";
		}
		else
		{
			guiLepre.gameObject.SetActive(false);
		}
	}
	
	IEnumerator ShowIcon()
	{
		// The camera visits the old fortress, the marker shrinks from scale 50 to 0 over 0.3 s,
		// the camera then visits the new fortress, and the marker is reparented there and grows
		// back. After that the glow plays, and one second later LeprechaunFinishAnimating fires.
		lepreGlower.Stop();
		if (lastFort != null)
		{
			yield return world.GoToFortress(lastFort);
			yield return new WaitForSeconds(0.5f);
		}
		
		
		float duration = 0.3f;
		float t = 0.0f;
		AzureSoundManager2D.PlaySFX("SFX_LeprechaunOff");
		while(t<duration)
		{	
			t += Time.deltaTime;
			if(t>duration) t = duration;

			worldLepre.transform.localScale = (1-t/duration) * Vector3.one * 50;
			yield return null;
		}
		
		if (lastFort != null)
		{
			yield return new WaitForSeconds(0.5f);
		}
		yield return world.GoToFortress(currentFort);
		yield return new WaitForSeconds(0.5f);
		worldLepre.gameObject.SetActive(true);
		worldLepre.transform.parent = currentFort.transform;
		worldLepre.transform.localPosition = new Vector3(30,-15,-5);
		
		AzureSoundManager2D.PlaySFX("SFX_LeprechaunOn");
		// t is still 0.3 from the shrink loop, so counting it down to 0 brings the scale back up
		// to 50.
		while(t>0)
		{
			t -= Time.deltaTime;
			if(t<0) t = 0;
			
			worldLepre.transform.localScale = (1-t/duration) * Vector3.one * 50;
			yield return null;
		}
	
		lepreGlower.Play();
		yield return new WaitForSeconds(1f);
		
		if(LeprechaunFinishAnimating != null)
			LeprechaunFinishAnimating.Invoke();
	}
	
	void ShowIconInstantly()
	{
		if(currentFort == null)
			return;
			
		worldLepre.gameObject.SetActive(true);
		// The x and y scale of 50 match the full size that the grow animation ends at.
		worldLepre.transform.localScale = new Vector3(50,50,1);
		worldLepre.transform.parent = currentFort.transform;
		worldLepre.transform.localPosition = new Vector3(30,-15,-5);
		lepreGlower.Play();

	}
}
