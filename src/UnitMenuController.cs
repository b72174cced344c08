/*
 * Owns the unit menu panel. Start gives each entry its fixed or hero ID, and Show and Hide fade
 * the panel alpha through fadeCurve in a single coroutine that refreshes every entry on show. The
 * button callbacks ask the WorldController to unlock, buy, expel or revive, then update the entry
 * and play a +1 or -1 particle on its count transform. The fade timer t is a field shared across
 * calls.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("World/UnitMenuController")]
public class UnitMenuController : MonoBehaviour
{
	public UnitItem[] UnitHeroes;
	
	public UnitItem[] UnitItems;
	public UnitItem[] UnitItems2;
	
	public UnitItem UnitDuelist;
	
	public UIPanel panel;
	public UIScrollView scroll;
	public Azure2DLayouter layouter;
	
	public ParticleSystem[] ones;
	public ParticleSystem minusOne;
	
	private static WorldController world;
	
	public UnitStatusMenuController statusController;
	
	void Awake()
	{
		if (!world)
		{
			world = WorldController.Instance;
		}
	}
	
	void UpdateTab()
	{
		// Each assignment goes through the UnitID setter, so every entry redraws immediately.
		UnitItems[0].UnitID = 1;
		UnitItems[1].UnitID = 2;
		UnitItems[2].UnitID = 3;
		UnitItems[3].UnitID = 4;
		
		UnitItems2[0].UnitID = 5;
		UnitItems2[1].UnitID = 6;
		UnitItems2[2].UnitID = 7;
		UnitItems2[3].UnitID = 8;
		
		///NOTE : I add this because the world controller unlocked hero after menu first init
		UnitHeroes[0].UnitID = world.GetCurrentRuler().Hero1ID;
		UnitHeroes[1].UnitID = world.GetCurrentRuler().Hero2ID;
		
		UnitDuelist.UnitID = 23;
	}
	
	void Start()
	{
		UpdateTab();
	}
	
	private void ShowOnes(Transform par)
	{
		var index = -1;
		// Keeps the highest idle index; when every particle is playing, nothing is shown.
		for (var i = 0; i < ones.Length; i++)
		{
			if (!ones[i].isPlaying)
			{
				index = i;
			}
		}
		
		if (index > -1)
		{
			ones[index].transform.parent = par;
			ones[index].transform.localPosition = Vector3.zero;
			ones[index].Play();
		}
	}
	
	private void ShowMinusOne(Transform par)
	{
		// There is only one minusOne effect, so a new expel moves and restarts it even if it is
		// still playing.
		minusOne.transform.parent = par;
		minusOne.transform.localPosition = Vector3.zero;
		minusOne.Play();
	}
	
	private void HideOnes()
	{
		for (var i = 0; i < ones.Length; i++)
		{
			ones[i].Stop();
		}
		minusOne.Stop();
	}
	
	private bool isAnimating = false;
	public bool IsAnimating
	{
		get { return isAnimating; }
	}
	
	private bool isShowing = false;
	private float t = 0f;
	private float dur = 0.3f;
	public AnimationCurve fadeCurve;
	
	public void Show()
	{
		if (!isShowing)
		{
			panel.gameObject.SetActive(true);
			isShowing = true;
			// If an animation is running, it reads isShowing only at its start, so a flip
			// mid-animation runs the other way once it ends.
			if (!isAnimating)
			{
				StartCoroutine(Animate());
			}
		}
	}
	
	public void Hide()
	{
		if (isShowing)
		{
			isShowing = false;
			if (!isAnimating)
			{
				StartCoroutine(Animate());
			}
		}
	}
	
	/// <summary>
	/// t is a field, so a reversed fade continues from the current alpha instead of jumping; for
	/// example, Hide at t 0.2 fades back from 0.2 to 0.
	/// </summary>
	private IEnumerator Animate()
	{
		isAnimating = true;
		
		if (isShowing)
		{
			// Waits one frame after the panel is activated before refreshing the items and
			// resetting the scroll.
			yield return null;
			// Show
			UpdateAllItems();
			scroll.ResetPosition();
			while (t < dur)
			{
				t += Time.deltaTime;
				if (t > dur)
				{
					t = dur;
				}
				Interpolate();
				yield return null;
			}
		}
		else
		{
			while (t > 0f)
			{
				t -= Time.deltaTime;
				if (t < 0f)
				{
					t = 0f;
				}
				Interpolate();
				yield return null;
			}
			HideOnes();
		}
		
		isAnimating = false;
		// Restarts if the state was flipped mid-run: a Hide during a show leaves isShowing false
		// with t at 0.3, so a fade-out follows.
		if (isShowing ? t < dur : t > 0f)
		{
			StartCoroutine(Animate());
		}
	}
	
	private void Interpolate()
	{
		// t runs from 0 to dur, so the curve is sampled from 0 to 1.
		panel.alpha = fadeCurve.Evaluate(t / dur);
	}
	
	// Button callbacks
	public void UnlockUnit(UnitItem item)
	{
		if (world.UnlockUnit(item.UnitID))
		{
			item.Unlock();
		}
	}
	
	public void BuyUnit(UnitItem item)
	{
		if (world.BuyUnit(item.UnitID))
		{
			item.UpdateInfo();
			ShowOnes(item.UnitCountTransform);
		}
	}
	
	public void Expel(UnitItem item)
	{
		HideExpelWindow();
		world.Expel(item.UnitID);
		item.UpdateInfo();
		ShowMinusOne(item.UnitCountTransform);
	}

    public void Revive(UnitItem hero)
    {
        // hero must be a UnitItemHero; the cast below throws for any other UnitItem.
        if(world.Revive(hero.UnitID))
        {
            ((UnitItemHero)hero).Revive();
        }
    }
	
	public GameObject ExpelWindow;
	public void ShowExpelWindow()
	{
		StartCoroutine(StartShowingExpelWindow());
	}
	
	private IEnumerator StartShowingExpelWindow()
	{
		ExpelWindow.SetActive(true);
		yield return null;
	}
	
	public void HideExpelWindow()
	{
		StartCoroutine(StartHidingExpelWindow());
	}
	
	private IEnumerator StartHidingExpelWindow()
	{
		ExpelWindow.SetActive(false);
		yield return null;
	}
	
	public void UpdateInfo(int unitID)
	{
		// Status is always read from ruler 0, the same ruler the entries display.
		statusController.ShowStatus(unitID, world.GetRuler(0));
	}
	
	private void UpdateAllItems()
	{
		for (var i = 0; i < UnitHeroes.Length; i++)
		{
			UnitHeroes[i].UpdateInfo();
		}
		for (var i = 0; i < UnitItems.Length; i++)
		{
			UnitItems[i].UpdateInfo();
		}
		for (var i = 0; i < UnitItems2.Length; i++)
		{
			UnitItems2[i].UpdateInfo();
		}
		
		UnitDuelist.UpdateInfo();
		
		// Layout is applied after all the refreshes because UpdateInfo can activate or deactivate
		// entries.
		layouter.ApplyLayout();
	}
}
