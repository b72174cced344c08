using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The bar at the top of the world map with the player's gold, stone, population, crowns and EP.
/// It follows the ruler given to UpdateRuler through the ruler's change events; AnimateResources
/// counts gold and stone up for amounts the bar was not told about. The Blink calls flash a label
/// red when something costs more than the player has.
/// </summary>
public class TopBarController : MonoBehaviour
{
	public UILabel gold;
	public UILabel stone;
	public UILabel population;
	public UILabel crown;
	public UILabel ep;

	public Color blinkColor = Color.red;
	public float animateDuration = 0.5f;
	const int blinkCount = 3;
	const float blinkInterval = 0.1f;

	private Ruler ruler;
	private bool isAnimating;
	/// <summary>
	/// Set when the ruler's resources change during a count-up; the count-up then ends on them.
	/// </summary>
	private bool changedWhileAnimating;
	/// <summary>
	/// Counts the count-ups; a running one stops at its next frame once a newer one or a new ruler
	/// takes over (it still ends normally, so callers waiting on it go on).
	/// </summary>
	private int animationID;

	private Dictionary<UILabel, Color> normalColors = new Dictionary<UILabel, Color>();
	private Dictionary<UILabel, Coroutine> blinks = new Dictionary<UILabel, Coroutine>();

	void Awake()
	{
		UILabel[] labels = { gold, stone, population, crown, ep };
		for (int i = 0; i < labels.Length; i++)
		{
			if (labels[i] != null)
				normalColors[labels[i]] = labels[i].color;
		}
	}

	void OnDestroy()
	{
		Unbind();
	}

	/// <summary>
	/// Binds the bar to a ruler (the player's) and shows its values at once; the population shows
	/// when the ruler raises PopulationChanged (WorldController calls OnPopulationChanged next).
	/// </summary>
	public void UpdateRuler(Ruler ruler)
	{
		Unbind();
		this.ruler = ruler;
		if (ruler == null)
			return;

		ruler.ResourcesChanged += HandleResourcesChanged;
		ruler.EPChanged += HandleEPChanged;
		ruler.CrownChanged += HandleCrownChanged;
		ruler.PopulationChanged += HandlePopulationChanged;

		animationID++;
		isAnimating = false;
		ShowResources(ruler.TotalResources);
		HandleEPChanged(ruler.EP);
		HandleCrownChanged(ruler.Crown);
	}

	void Unbind()
	{
		if (ruler == null)
			return;
		ruler.ResourcesChanged -= HandleResourcesChanged;
		ruler.EPChanged -= HandleEPChanged;
		ruler.CrownChanged -= HandleCrownChanged;
		ruler.PopulationChanged -= HandlePopulationChanged;
		ruler = null;
	}

	void HandleResourcesChanged(Resource total)
	{
		if (isAnimating)
			changedWhileAnimating = true;
		else
			ShowResources(total);
	}

	void HandleEPChanged(int value)
	{
		ep.text = value.ToString();
	}

	void HandleCrownChanged(int value)
	{
		crown.text = value.ToString();
	}

	/// <summary>
	/// Shown as "population/max", red while full.
	/// </summary>
	void HandlePopulationChanged(int current, int max)
	{
		population.text = current + "/" + max;
		if (!blinks.ContainsKey(population))
			population.color = current >= max ? blinkColor : NormalColor(population);
	}

	void ShowResources(Resource total)
	{
		gold.text = total.gold.ToString();
		stone.text = total.stone.ToString();
	}

	/// <summary>
	/// Counts gold and stone up from the ruler's current totals by the amount added (the turn's
	/// income). The caller adds the amount to the ruler when this ends.
	/// </summary>
	public Coroutine AnimateResources(Resource added)
	{
		Resource before = ruler != null ? ruler.TotalResources : new Resource(0, 0);
		return AnimateResources(before, added);
	}

	/// <summary>
	/// Counts gold and stone up from before to before + added, for an amount already given
	/// without updating the bar.
	/// </summary>
	public Coroutine AnimateResources(Resource before, Resource added)
	{
		animationID++;
		return StartCoroutine(Animate(animationID, before, added));
	}

	IEnumerator Animate(int id, Resource before, Resource added)
	{
		isAnimating = true;
		changedWhileAnimating = false;
		Resource after = before + added;
		ShowResources(before);

		float t = 0;
		while (t < animateDuration)
		{
			if (id != animationID)
				yield break;
			t += Time.deltaTime;
			if (t > animateDuration)
				t = animateDuration;
			float k = t / animateDuration;
			gold.text = Mathf.FloorToInt(Mathf.Lerp(before.gold, after.gold, k) + 0.5f).ToString();
			stone.text = Mathf.FloorToInt(Mathf.Lerp(before.stone, after.stone, k) + 0.5f).ToString();
			yield return null;
		}

		isAnimating = false;
		if (changedWhileAnimating && ruler != null)
			ShowResources(ruler.TotalResources);
	}

	public void BlinkGold()
	{
		Blink(gold);
	}

	public void BlinkStone()
	{
		Blink(stone);
	}

	public void BlinkPopulation()
	{
		Blink(population);
	}

	public void BlinkCrown()
	{
		Blink(crown);
	}

	void Blink(UILabel label)
	{
		Coroutine running;
		if (blinks.TryGetValue(label, out running) && running != null)
			StopCoroutine(running);
		blinks[label] = StartCoroutine(PlayBlink(label));
	}

	IEnumerator PlayBlink(UILabel label)
	{
		Color normal = NormalColor(label);
		for (int i = 0; i < blinkCount; i++)
		{
			label.color = blinkColor;
			yield return new WaitForSeconds(blinkInterval);
			label.color = normal;
			yield return new WaitForSeconds(blinkInterval);
		}
		blinks.Remove(label);
	}

	Color NormalColor(UILabel label)
	{
		Color c;
		return normalColors.TryGetValue(label, out c) ? c : Color.white;
	}
}
