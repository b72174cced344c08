using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scout marks of the world map: an icon over each fortress that can be scouted while the
/// scout mode is on, and the scouting animation on the chosen fortress. WorldController shows the
/// scouted formation once the animation ends.
/// </summary>
public class ScoutAnimationController : MonoBehaviour
{
	/// <summary>
	/// The icon copied once per fortress, the first time that fortress needs one.
	/// </summary>
	public GameObject iconPrefab;
	/// <summary>
	/// Where an icon sits from its fortress; the negative z puts it in front of the map.
	/// </summary>
	public Vector3 iconOffset = new Vector3(0, 40, -100);
	public float popDuration = 0.25f;
	public float lookDuration = 0.8f;

	private Dictionary<Fortress, GameObject> icons = new Dictionary<Fortress, GameObject>();

	public void ShowIcon(Fortress f)
	{
		GameObject icon = GetIcon(f);
		icon.transform.localScale = Vector3.one;
		icon.SetActive(true);
	}

	public void HideIcon(Fortress f)
	{
		GameObject icon;
		if (icons.TryGetValue(f, out icon) && icon != null)
			icon.SetActive(false);
	}

	/// <summary>
	/// The icon pops up on the fortress and sweeps from side to side while the scout looks, then
	/// the fortress flashes.
	/// </summary>
	public Coroutine PlayScoutAnimation(Fortress f)
	{
		return StartCoroutine(PlayScout(f));
	}

	IEnumerator PlayScout(Fortress f)
	{
		GameObject icon = GetIcon(f);
		Transform tr = icon.transform;
		Vector3 basePos = f.transform.position + iconOffset;
		tr.position = basePos;
		icon.SetActive(true);

		AzureSoundManager2D.PlaySFX("SFX_Assign");
		float t = 0;
		while (t < popDuration)
		{
			t += Time.deltaTime;
			if (t > popDuration)
				t = popDuration;
			// Grows past its size and settles back: 0 -> 1.2 -> 1.
			float k = t / popDuration;
			float scale = k < 0.7f ? k / 0.7f * 1.2f : 1.2f - (k - 0.7f) / 0.3f * 0.2f;
			tr.localScale = Vector3.one * scale;
			yield return null;
		}

		t = 0;
		while (t < lookDuration)
		{
			t += Time.deltaTime;
			if (t > lookDuration)
				t = lookDuration;
			// One full sweep left and right, 10 units each way.
			tr.position = basePos + new Vector3(Mathf.Sin(t / lookDuration * (float)System.Math.PI * 2) * 10, 0, 0);
			yield return null;
		}
		tr.position = basePos;

		// The mark stays, as on the other fortresses, until the scout mode ends.
		yield return f.BlinkWhite(0.4f);
	}

	GameObject GetIcon(Fortress f)
	{
		GameObject icon;
		if (!icons.TryGetValue(f, out icon) || icon == null)
		{
			icon = Instantiate(iconPrefab);
			icon.name = iconPrefab.name + " " + f.name;
			icon.transform.parent = transform;
			icon.SetActive(false);
			icons[f] = icon;
		}
		icon.transform.position = f.transform.position + iconOffset;
		return icon;
	}
}
